namespace Game
{
	public partial class HeroDef
	{
		// The hero's stats as the game database works them out: out of combat with its gear, outfit
		// and clan bonus, and in a MOBA match at its start and at its full growth, without and with
		// its outfit.
		public Stats.MainStats BaseStats { get; } = new Stats.MainStats();

		public Stats.MainStats PreCombatStats { get; } = new Stats.MainStats();

		public Stats.MainStats MOBAStartBaseStats { get; } = new Stats.MainStats();

		public Stats.MainStats MOBAStartBonusStats { get; } = new Stats.MainStats();

		public Stats.MainStats MOBAFinalBaseStats { get; } = new Stats.MainStats();

		public Stats.MainStats MOBAFinalBonusStats { get; } = new Stats.MainStats();
	}
}
