namespace Game
{
	/// <summary>
	/// What the HUD's skill buttons show of a skill: its id and icon, its cooldown's part still to
	/// run, its charges, its channeling and multicast delays, and whether it is used, queued or
	/// blocked.
	/// </summary>
	public partial class SkillComponent
	{
		public string SkillID { get; set; }

		public string IconPath { get; set; }

		// A skill that the player aims (the button is dragged to a direction).
		public bool IsDirectionalSkill { get; set; }

		// Blocked for now (silenced, stunned), else ready when its cooldown allows.
		public bool IsSkillBlocked { get; set; }

		// Waiting to start once the skill under way ends.
		public bool IsQueued { get; set; }

		public bool IsSkillInUse => SkillCurrentState == SkillState.SkillApplying;

		public float EffectiveCooldown => Cooldown;

		public float CooldownRemainingTimeRatio => SkillCurrentState == SkillState.SkillInCooldown && Cooldown > 0f ? cooldownTimer.Seconds / Cooldown : 0f;

		// The charges a skill holds at most, and those it holds now.
		public int ChargeCount { get; set; }

		public int CurrentChargeCount { get; set; }

		// The parts still to come of the skill's channeling and of the delay between its casts.
		public float ChannelingRemainingTimeRatio { get; set; }

		public float MulticastDelayRemainingTimeRatio { get; set; }
	}
}
