/*
 * Skill event data for an object that finished moving, with requested-position and interrupted
 * flags.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
	internal class TargetFinishedMovementEventArgs : SkillEventArgs
	{
		public GameObject Object
		{
			get;
			set;
		}

		public bool IsRequestedPosition
		{
			get;
			set;
		}

		public bool IsInterrupted
		{
			get;
			set;
		}
	}
}
