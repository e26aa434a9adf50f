// Stand-in for the engine's level of detail: the device's quality level that objects are tagged for.
namespace Ixtarex.Engine
{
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
