namespace Game
{
	/// <summary>
	/// The character classes a champion can have (the others mark guild, ally or power-up
	/// characters, or none).
	/// </summary>
	public static class CharClassExtensions
	{
		public static readonly CharacterComponent.CharClass[] ChampionsClasses =
		{
			CharacterComponent.CharClass.TANK,
			CharacterComponent.CharClass.MAGE,
			CharacterComponent.CharClass.RANGED,
			CharacterComponent.CharClass.ASSASSIN,
			CharacterComponent.CharClass.MELEE,
			CharacterComponent.CharClass.SUPPORT,
		};
	}
}
