using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The rules of the level being played: its game mode, whether the fight (action phase) is on,
	/// and the gameplay defaults.
	/// </summary>
	[Component("Game Specific/Gameplay")]
	public class GameplayComponent : Component
	{
		/// <summary>
		/// The switch that lets the MOBA mode be offered on Android.
		/// </summary>
		public static bool EnableMoba { get; set; } = true;

		public GameMode GameMode { get; set; }

		public bool IsActionPhase { get; set; }

		public bool BalanceTestNoHud { get; set; }

		public float DefaultHitboxRadius { get; set; }

		/// <summary>
		/// The level's wave spawn descriptors, by index (the characters they spawn know them by it).
		/// </summary>
		internal List<WaveSpawnDescriptor> WaveSpawnDescriptors { get; } = new List<WaveSpawnDescriptor>();

		// The level has started once the level's gameplay component has.
		public bool LevelStarted => IsStarted;

		public bool IsMoba() => GameMode == GameMode.MOBA || GameMode == GameMode.MobaScenario;
	}
}
