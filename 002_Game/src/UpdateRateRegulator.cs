using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Lets an update run once every Interval frames (every frame by default), with the time
	/// gathered since the last one that ran.
	/// </summary>
	public class UpdateRateRegulator
	{
		int frame;
		Time gathered;

		public int Interval { get; set; } = 1;

		public bool ShouldUpdate()
		{
			Time dt = Time.Zero;
			return ShouldUpdate(ref dt);
		}

		public bool ShouldUpdate(ref Time dt)
		{
			gathered += dt;
			if (++frame < Interval)
				return false;
			frame = 0;
			dt = gathered;
			gathered = Time.Zero;
			return true;
		}
	}
}
