using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.Mission.VO
{
	/// <summary>
	/// What the missions of a scenario may drop, by kind: gear sets (and their slot icons),
	/// champions, critters, champion shards, and the ids of essences, stones, energies, currencies
	/// and gold.
	/// </summary>
	public class DropTableVO : VariableObject
	{
		public List<GearSetVO> GearSetList { get; set; } = new List<GearSetVO>();

		public List<string> GearIconList { get; set; } = new List<string>();

		public List<ChampionVO> ChampionList { get; set; } = new List<ChampionVO>();

		public List<ChampionVO> CritterList { get; set; } = new List<ChampionVO>();

		public List<ChampionVO> ChampionShardsList { get; set; } = new List<ChampionVO>();

		public List<string> EssenceList { get; set; } = new List<string>();

		public List<string> StoneList { get; set; } = new List<string>();

		public List<string> EnergyList { get; set; } = new List<string>();

		public List<string> CurrencyList { get; set; } = new List<string>();

		public List<string> GoldList { get; set; } = new List<string>();
	}
}
