// Stand-in for the engine's UI animation runtime: circular easing.
namespace Ixtarex.Engine.UI.Animation.Easing
{
	public static class Circular
	{
		public static float EaseIn(float t, float b, float c, float d) => -c * ((float)System.Math.Sqrt(1 - (t / d) * (t / d)) - 1) + b;
		public static float EaseOut(float t, float b, float c, float d) => c * (float)System.Math.Sqrt(1 - (t / d - 1) * (t / d - 1)) + b;
		public static float EaseInOut(float t, float b, float c, float d)
		{
			float u = t / d * 2;
			return u < 1 ? -c / 2 * ((float)System.Math.Sqrt(1 - u * u) - 1) + b : c / 2 * ((float)System.Math.Sqrt(1 - (u - 2) * (u - 2)) + 1) + b;
		}
	}
}
