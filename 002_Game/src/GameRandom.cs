/*
 * Wraps System.Random to give integer, float, sign and unit-direction draws, either seeded for
 * repeatable sequences or unseeded through the shared NonDeterministic instance.
 */
using System;
using Ixtarex.Engine;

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

		/// <summary>
		/// maxValue is exclusive, so Next(0, 3) yields 0, 1 or 2.
		/// </summary>
		public int Next(int minValue, int maxValue) => random.Next(minValue, maxValue);

		/// <summary>
		/// NextDouble stays below 1, so the result lies in [min, max) and never equals max.
		/// </summary>
		public float NextFloatInRange(float min, float max) => min + (float)random.NextDouble() * (max - min);

		/// <summary>
		/// 1 or -1, as likely.
		/// </summary>
		public float NextSign => random.Next(2) == 0 ? -1f : 1f;

		/// <summary>
		/// A direction of length 1, any way round.
		/// </summary>
		public Vector2 NextUnitVector2
		{
			get
			{
				double angle = random.NextDouble() * 2 * System.Math.PI;
				return new Vector2((float)System.Math.Cos(angle), (float)System.Math.Sin(angle));
			}
		}
	}
}
