// Stand-in for the engine's UI animation runtime: elastic easing (period 0.3 of the duration).
namespace Ixtarex.Engine.UI.Animation.Easing
{
	public static class Elastic
	{
		public static float EaseIn(float t, float b, float c, float d)
		{
			if (t <= 0) return b;
			float u = t / d;
			if (u >= 1) return b + c;
			float p = d * 0.3f, s = p / 4;
			u -= 1;
			return -(c * (float)System.Math.Pow(2, 10 * u) * (float)System.Math.Sin((u * d - s) * (2 * System.Math.PI) / p)) + b;
		}

		public static float EaseOut(float t, float b, float c, float d)
		{
			if (t <= 0) return b;
			float u = t / d;
			if (u >= 1) return b + c;
			float p = d * 0.3f, s = p / 4;
			return c * (float)System.Math.Pow(2, -10 * u) * (float)System.Math.Sin((u * d - s) * (2 * System.Math.PI) / p) + c + b;
		}

		public static float EaseInOut(float t, float b, float c, float d) => t < d / 2 ? EaseIn(t * 2, 0, c, d) * 0.5f + b : EaseOut(t * 2 - d, 0, c, d) * 0.5f + c * 0.5f + b;
	}
}
