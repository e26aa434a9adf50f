namespace Game
{
	/// <summary>
	/// What an attack order aims at: here a single targetable.
	/// </summary>
	public class Target
	{
		private readonly ITargetable single;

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
