/*
 * Skill event data naming an object and a flag for whether it hit.
 */
using System;
using Ixtarex.Engine;

namespace Game
{
	internal class SteerableDashHitWallEventArgs : SkillEventArgs
	{
		public GameObject Object
		{
			get;
			set;
		}

		public bool Hit
		{
			get;
			set;
		}
	}
}
