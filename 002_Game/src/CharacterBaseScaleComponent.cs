using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The scale a character's object is given when it is created (1 is its modelled size).
	/// </summary>
	[Component("Character/Base Scale", false)]
	public class CharacterBaseScaleComponent : Component
	{
		public float BaseScale { get; set; } = 1f;
	}
}
