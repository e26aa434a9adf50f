using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The device's quality level that objects are tagged for; MasterLevel is the level the graphics settings chose.
	/// </summary>
	public class TagLODComponent : Component
	{
		public enum DeviceLevel
		{
			LowEnd,
			MidEnd,
			HighEnd,
			Desktop,
		}

		public static DeviceLevel MasterLevel { get; set; } = DeviceLevel.Desktop;
	}
}
