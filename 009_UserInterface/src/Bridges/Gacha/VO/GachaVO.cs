using System;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Gacha.VO
{
	/// <summary>
	/// A summon's cost (one or two currencies), the player's amount of the first, its chances and
	/// the champions of the week it offers.
	/// </summary>
	public class GachaVO : VariableObject
	{
		public string Id { get; set; }

		public string PrimaryCurrencyId { get; set; }

		public int PrimaryCurrencyQty { get; set; }

		public string SecondaryCurrencyId { get; set; }

		public int SecondaryCurrencyQty { get; set; }

		public int CurrencyAmount { get; set; }

		public int ChanceNum { get; set; }

		public List<List<ChampionVO>> WeeklyChampions { get; set; } = new List<List<ChampionVO>>();
	}
}
