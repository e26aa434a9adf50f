using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The rules of the level being played: its game mode, whether the fight (action phase) is on,
	/// and the gameplay defaults.
	/// </summary>
	[Component("Game Specific/Gameplay")]
	public partial class GameplayComponent : Component
	{
		/// <summary>
		/// The switch that lets the MOBA mode be offered on Android.
		/// </summary>
		public static bool EnableMoba { get; set; } = true;

		public GameMode GameMode { get; set; }

		public bool IsActionPhase { get; set; }

		public bool BalanceTestNoHud { get; set; }

		public float DefaultHitboxRadius { get; set; }

		public bool IsMoba() => GameMode == GameMode.MOBA || GameMode == GameMode.MobaScenario;
	}
}
