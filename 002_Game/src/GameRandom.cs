using System;

namespace Game
{
	public class GameRandom
	{
		public static readonly GameRandom NonDeterministic = new GameRandom();

		readonly Random random;

		public GameRandom()
		{
			random = new Random();
		}

		public GameRandom(int seed)
		{
			random = new Random(seed);
		}

		public int Next(int minValue, int maxValue) => random.Next(minValue, maxValue);

		public float NextFloatInRange(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}
}
