// Stand-in for the engine's UI animation runtime: bounce easing.
namespace Ixtarex.Engine.UI.Animation.Easing
{
	public static class Bounce
	{
		public static float EaseOut(float t, float b, float c, float d)
		{
			float u = t / d;
			if (u < 1 / 2.75f) return c * (7.5625f * u * u) + b;
			if (u < 2 / 2.75f) { u -= 1.5f / 2.75f; return c * (7.5625f * u * u + 0.75f) + b; }
			if (u < 2.5f / 2.75f) { u -= 2.25f / 2.75f; return c * (7.5625f * u * u + 0.9375f) + b; }
			u -= 2.625f / 2.75f;
			return c * (7.5625f * u * u + 0.984375f) + b;
		}

		public static float EaseIn(float t, float b, float c, float d) => c - EaseOut(d - t, 0, c, d) + b;

		public static float EaseInOut(float t, float b, float c, float d) => t < d / 2 ? EaseIn(t * 2, 0, c, d) * 0.5f + b : EaseOut(t * 2 - d, 0, c, d) * 0.5f + c * 0.5f + b;
	}
}
