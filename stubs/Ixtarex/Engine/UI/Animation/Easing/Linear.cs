// Stand-in for the engine's UI animation runtime: linear easing (t time, b start, c change, d duration).
namespace Ixtarex.Engine.UI.Animation.Easing
{
	public static class Linear
	{
		public static float EaseNone(float t, float b, float c, float d) => c * t / d + b;
	}
}
