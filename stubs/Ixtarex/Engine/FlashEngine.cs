// Stand-in for the engine's Flash UI runtime: the runtime's single instance and its touch manager.
namespace Ixtarex.Engine
{
	public class FlashEngine
	{
		public static FlashEngine Instance { get; } = new FlashEngine();

		public TouchManager TouchManager { get; } = new TouchManager();
		public bool DLCMandatoryCompleted { get; set; }
	}
}
