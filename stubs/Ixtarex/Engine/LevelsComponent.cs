// Stand-in for the engine's component of the game definition that lists the level files the game ships.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class LevelsComponent : Component
	{
		/// <summary>The level files' paths, as the game definition lists them.</summary>
		public List<string> Levels { get; } = new List<string>();
	}
}
