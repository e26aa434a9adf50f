// Stand-in for the engine's UI animation runtime: quadratic easing (power 2).
namespace Ixtarex.Engine.UI.Animation.Easing
{
	public static class Quadratic
	{
		public static float EaseIn(float t, float b, float c, float d) => c * (float)System.Math.Pow(t / d, 2) + b;
		public static float EaseOut(float t, float b, float c, float d) => c * (1 - (float)System.Math.Pow(1 - t / d, 2)) + b;
		public static float EaseInOut(float t, float b, float c, float d)
		{
			float u = t / d * 2;
			return u < 1 ? c / 2 * (float)System.Math.Pow(u, 2) + b : c - c / 2 * (float)System.Math.Pow(2 - u, 2) + b;
		}
	}
}
