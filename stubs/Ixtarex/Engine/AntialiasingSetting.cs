// Stand-in for the engine's render target antialiasing modes.
namespace Ixtarex.Engine
{
	public enum AntialiasingSetting
	{
		NoAntialiasing,
		MultisampleAntialiasingTwoSamples,
		MultisampleAntialiasingFourSamples,
		MultisampleAntialiasingEightSamples,
		MultisampleAntialiasingSixteenSamples,
	}
}
