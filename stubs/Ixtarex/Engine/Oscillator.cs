// Stand-in for the engine's math: an oscillation of the given frequency (per second) between -1
// and 1 that dies down linearly over its duration.

namespace Ixtarex.Engine
{
	public class Oscillator
	{
		readonly float frequency;
		readonly Time duration;

		public Oscillator(float frequency, Time duration)
		{
			this.frequency = frequency;
			this.duration = duration;
		}

		public float GetPositionAt(Time time)
		{
			float decay = duration.Seconds > 0 ? System.Math.Max(0f, 1f - time.Seconds / duration.Seconds) : 0f;
			return (float)System.Math.Sin(2 * System.Math.PI * frequency * time.Seconds) * decay;
		}
	}
}
