using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A skill's meter: it fills up, and each full fill is kept until used; the HUD glows the
	/// skill's button once enough fills are there.
	/// </summary>
	[Component("Gameplay/Meter")]
	public class MeterComponent : Component
	{
		public int CurrentNumberOfFills { get; set; }
	}
}
