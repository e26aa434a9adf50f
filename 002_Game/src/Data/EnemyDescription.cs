namespace Game.Data
{
	/// <summary>
	/// An enemy still alive when an automated test ended, as its result reports it.
	/// </summary>
	public class EnemyDescription
	{
		public string Name { get; set; }
	}
}
