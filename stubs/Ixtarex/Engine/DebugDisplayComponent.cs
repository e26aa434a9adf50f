// Stand-in for the engine's debug overlay: texts shown on screen for debugging (nothing is drawn).
namespace Ixtarex.Engine
{
	public class DebugDisplayComponent : Component
	{
		public static bool ShowDebugDisplayTexts { get; set; }
	}
}
