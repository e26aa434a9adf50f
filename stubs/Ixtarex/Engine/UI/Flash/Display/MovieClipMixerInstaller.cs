// Stand-in for the engine's Flash UI runtime: the switch that turns on the blending of movie
// clips' timelines (nothing is drawn here; it only keeps whether it was turned on).
namespace Ixtarex.Engine.UI.Flash.Display
{
	public static class MovieClipMixerInstaller
	{
		static bool activated;

		public static bool WasMixerActivated() => activated;

		public static void ActivateMixer()
		{
			activated = true;
		}
	}
}
