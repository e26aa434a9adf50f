// Stand-in for the engine runtime's math helpers (Ixtarex.Engine.GameMath; the files name it from Ixtarex.Engine).
namespace Ixtarex.Engine
{
	public static class GameMath
	{
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => Clamp(value, 0f, 1f);
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Abs(float a) => a < 0 ? -a : a;
		public static int Abs(int a) => a < 0 ? -a : a;
		public static Angle Abs(Angle a) => a.Radians < 0 ? -a : a;
		public static float Sign(float a) => a < 0 ? -1f : a > 0 ? 1f : 0f;
		public static float Lerp(float a, float b, float t) => a + (b - a) * t;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
		public static float LerpClamped(float a, float b, float t) => Lerp(a, b, Clamp01(t));
		public static float SmootherStep(float t) => t * t * t * (t * (t * 6 - 15) + 10);
		public static float Sin(Angle a) => (float)System.Math.Sin(a.Radians);
		public static float Cos(Angle a) => (float)System.Math.Cos(a.Radians);
		public static Angle Acos(float a) => Angle.FromRadians((float)System.Math.Acos(a));
		public static float Sqrt(float a) => (float)System.Math.Sqrt(a);
		public static float Pow(float a, float b) => (float)System.Math.Pow(a, b);
		public static float Log(float a, float newBase) => (float)System.Math.Log(a, newBase);
		public static float Floor(float a) => (float)System.Math.Floor(a);
		public static float Round(float a) => (float)System.Math.Round(a);
		public static int FloorInt(float a) => (int)System.Math.Floor(a);
		public static int CeilInt(float a) => (int)System.Math.Ceiling(a);
		public static int RoundInt(float a) => (int)System.Math.Round(a);

		// The value rounded to the given number of significant digits (none or fewer gives 0).
		public static float RoundToSignificant(float value, int digits)
		{
			if (value == 0f || float.IsNaN(value) || float.IsInfinity(value))
				return value;
			if (digits <= 0)
				return 0f;
			double scale = System.Math.Pow(10, digits - (int)System.Math.Floor(System.Math.Log10(System.Math.Abs(value))) - 1);
			return (float)(System.Math.Round(value * scale) / scale);
		}
		public static bool FPEqual(float a, float b) => Abs(a - b) < 1e-5f;

		// Critically damped spring toward target; the change per call is capped at maxSpeed * smoothTime.
		public static float SmoothDamp(float current, float target, ref float velocity, Time smoothTime, Time deltaTime, float maxSpeed)
		{
			float time = System.Math.Max(0.0001f, smoothTime.Seconds);
			float dt = deltaTime.Seconds;
			float omega = 2f / time;
			float x = omega * dt;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float maxChange = maxSpeed * time;
			float change = Clamp(current - target, -maxChange, maxChange);
			float goal = current - change;
			float temp = (velocity + omega * change) * dt;
			velocity = (velocity - omega * temp) * exp;
			float result = goal + (change + temp) * exp;
			if ((target - current > 0f) == (result > target))
			{
				result = target;
				velocity = dt > 0f ? (result - target) / dt : 0f;
			}
			return result;
		}

		public static Vector2 SmoothDamp(Vector2 current, Vector2 target, ref Vector2 velocity, Time smoothTime, Time deltaTime, float maxSpeed)
		{
			float vx = velocity.X, vy = velocity.Y;
			var result = new Vector2(SmoothDamp(current.X, target.X, ref vx, smoothTime, deltaTime, maxSpeed), SmoothDamp(current.Y, target.Y, ref vy, smoothTime, deltaTime, maxSpeed));
			velocity = new Vector2(vx, vy);
			return result;
		}
	}
}
