using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A saved team as an opponent meets it: its champions, each with its gear and outfit, and the
	/// index of the champion whose leader trait applies.
	/// </summary>
	public class LoadoutHeroCollection
	{
		public List<LoadoutHero> Champions { get; set; } = new List<LoadoutHero>();

		public int LeaderTraitIdx { get; set; }
	}
}
