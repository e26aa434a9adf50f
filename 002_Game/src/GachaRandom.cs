namespace Game
{
	/// <summary>
	/// The random draws of rewards (gacha, loot, power ups), apart from the game's other draws.
	/// </summary>
	public class GachaRandom : GameRandom
	{
		public static new readonly GachaRandom NonDeterministic = new GachaRandom();

		public bool NextBool => Next(0, 2) == 1;

		// In [0, 1).
		public float NextFloat => NextFloatInRange(0f, 1f);
	}
}
