namespace Game
{
	/// <summary>
	/// A change to one stat: a flat amount and a percentage.
	/// </summary>
	public class StatValue
	{
		public Stats.Type Type { get; set; }

		public float Flat { get; set; }

		public float Percent { get; set; }
	}
}
