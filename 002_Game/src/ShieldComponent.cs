using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A character's shields: the health points they still hold and the most they held, which the
	/// HUD adds to the character's health bar.
	/// </summary>
	[Component("Gameplay/Shield")]
	public class ShieldComponent : Component
	{
		public float ShieldsHPAmount { get; set; }

		public float ShieldsHPMax { get; set; }
	}
}
