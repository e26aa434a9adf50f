/*
 * Plain data for a gacha test: the gacha id, an int per string key, and a list of stat strings.
 */
using System.Collections.Generic;

namespace Game
{
	public class GachaTest
	{
		public string GachaId { get; set; }

		public Dictionary<string, int> HeroOccurences { get; set; } = new Dictionary<string, int>();

		public List<string> Stats { get; set; } = new List<string>();
	}
}
