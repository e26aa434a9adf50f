/*
 * Movement request naming the object to launch upward, plus the inherited Success flag.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	internal class LaunchUpwardRequestEventArgs : MovementRequestEventArgs
	{
		public GameObject Object
		{
			get;
			set;
		}
	}
}
