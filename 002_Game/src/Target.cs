using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// What an attack order aims at: a single targetable, or a place.
	/// </summary>
	public class Target
	{
		private readonly ITargetable single;

		/// <summary>
		/// The place aimed at (when there is no single target), the margin around it and when it
		/// was worked out (in the world's seconds).
		/// </summary>
		public Vector3 targetPos;

		public float offset;

		public float calcTime;

		public Target(ITargetable targetable)
		{
			single = targetable;
		}

		public bool IsSingleTarget()
		{
			return single != null;
		}

		public ITargetable GetSingleTarget()
		{
			return single;
		}
	}
}
