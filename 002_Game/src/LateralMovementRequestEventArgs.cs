/*
 * Movement request to move one object sideways to a target end position; Success is inherited from
 * MovementRequestEventArgs.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	internal class LateralMovementRequestEventArgs : MovementRequestEventArgs
	{
		public GameObject Object
		{
			get;
			set;
		}

		public Vector3 EndPosition
		{
			get;
			set;
		}
	}
}
