// Stand-in for the engine's fast random number generator: a non-negative int from a fresh seed.
using System;

namespace Ixtarex.Engine
{
	public class FastRandom
	{
		private readonly Random random = new Random();

		public int NextInt()
		{
			return random.Next();
		}
	}
}
