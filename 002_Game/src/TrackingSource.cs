namespace Game
{
	/// <summary>
	/// Where a reward came from, as the tracking counts it: an income source, converted to and from
	/// the income source that rewards keep.
	/// </summary>
	public struct TrackingSource
	{
		public Tracking.IncomeSource From { get; set; }

		public static implicit operator Tracking.IncomeSource(TrackingSource source)
		{
			return source.From;
		}

		public static implicit operator TrackingSource(Tracking.IncomeSource from)
		{
			return new TrackingSource { From = from };
		}

		public static bool operator ==(TrackingSource a, TrackingSource b)
		{
			return a.From == b.From;
		}

		public static bool operator !=(TrackingSource a, TrackingSource b)
		{
			return a.From != b.From;
		}

		public override bool Equals(object obj)
		{
			return obj is TrackingSource other && other.From == From;
		}

		public override int GetHashCode()
		{
			return From.GetHashCode();
		}
	}
}
