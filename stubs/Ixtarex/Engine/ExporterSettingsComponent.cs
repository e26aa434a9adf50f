// Stand-in for the engine's settings exporter: the kinds and ids of the settings files it writes.
namespace Ixtarex.Engine
{
	public class ExporterSettingsComponent : Component
	{
		public enum FileType
		{
			None,
			Json,
		}

		public enum FileId
		{
			None,
			Engine,
			Graphics,
			Online,
			Debug,
		}
	}
}
