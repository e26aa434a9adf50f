/*
 * Event data carrying only a final position; unlike the other classes here, it does not derive
 * from SkillEventArgs.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
	internal class TeleportFinalPositionEventArgs : EventArgs
	{
		public Vector3 FinalPosition
		{
			get;
			set;
		}
	}
}
