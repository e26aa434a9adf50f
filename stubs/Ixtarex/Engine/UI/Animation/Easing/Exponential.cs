// Stand-in for the engine's UI animation runtime: exponential easing.
namespace Ixtarex.Engine.UI.Animation.Easing
{
	public static class Exponential
	{
		public static float EaseIn(float t, float b, float c, float d) => t == 0 ? b : c * (float)System.Math.Pow(2, 10 * (t / d - 1)) + b;
		public static float EaseOut(float t, float b, float c, float d) => t == d ? b + c : c * (1 - (float)System.Math.Pow(2, -10 * t / d)) + b;
		public static float EaseInOut(float t, float b, float c, float d) => t < d / 2 ? EaseIn(t * 2, b, c / 2, d) : EaseOut(t * 2 - d, b + c / 2, c / 2, d);
	}
}
