using System;

namespace Game
{
	/// <summary>
	/// A skill has applied (its cooldown starts).
	/// </summary>
	public class SkillFinishedEventArgs : EventArgs
	{
		public SkillComponent Skill { get; set; }
	}
}
