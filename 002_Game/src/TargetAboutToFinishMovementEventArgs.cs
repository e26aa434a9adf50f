/*
 * Skill event data for an object nearing the end of a movement, with interrupted and
 * requested-position flags.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
	internal class TargetAboutToFinishMovementEventArgs : SkillEventArgs
	{
		public GameObject Object
		{
			get;
			set;
		}

		public bool Interrupted
		{
			get;
			set;
		}

		public bool IsRequestedPosition
		{
			get;
			set;
		}
	}
}
