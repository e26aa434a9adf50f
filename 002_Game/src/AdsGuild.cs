using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// One row of the social hub's guild ads: the hints shown and the reward given.
	/// </summary>
	public class AdsGuild
	{
		public List<string> Description { get; set; } = new List<string>();

		public string Reward { get; set; }

		public int Amount { get; set; }
	}
}
