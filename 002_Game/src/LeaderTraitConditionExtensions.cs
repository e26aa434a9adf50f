namespace Game
{
	/// <summary>
	/// A leader trait condition is either Any, an element the champion must have, or a game mode the fight must be.
	/// </summary>
	public static class LeaderTraitConditionExtensions
	{
		public static bool IsElementCondition(this LeaderTraitCondition condition)
		{
			return condition >= LeaderTraitCondition.Fire && condition <= LeaderTraitCondition.Light;
		}

		public static Element ToElement(this LeaderTraitCondition condition)
		{
			return (Element)System.Enum.Parse(typeof(Element), condition.ToString());
		}

		public static bool IsGameModeCondition(this LeaderTraitCondition condition)
		{
			return condition >= LeaderTraitCondition.Boss;
		}

		public static bool IsCorrespondingGameMode(this LeaderTraitCondition condition, GameMode gameMode)
		{
			return condition.ToString() == gameMode.ToString();
		}
	}
}
