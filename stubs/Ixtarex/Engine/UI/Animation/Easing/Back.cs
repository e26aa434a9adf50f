// Stand-in for the engine's UI animation runtime: easing that overshoots a little.
namespace Ixtarex.Engine.UI.Animation.Easing
{
	public static class Back
	{
		private const float S = 1.70158f;

		public static float EaseIn(float t, float b, float c, float d) { t /= d; return c * t * t * ((S + 1) * t - S) + b; }
		public static float EaseOut(float t, float b, float c, float d) { t = t / d - 1; return c * (t * t * ((S + 1) * t + S) + 1) + b; }
		public static float EaseInOut(float t, float b, float c, float d) => t < d / 2 ? EaseIn(t * 2, b, c / 2, d) : EaseOut(t * 2 - d, b + c / 2, c / 2, d);
	}
}
