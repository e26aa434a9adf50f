/*
 * Bundles the hero definition, its gear list and a leader-trait flag describing one arena spawn.
 */
using System.Collections.Generic;

namespace Game
{
	public class ArenaSpawnInfo
	{
		public List<GearInstance> GearList { get; set; } = new List<GearInstance>();
		public HeroDef HeroDef { get; set; }
		public bool IsLeaderTrait { get; set; }

		public ArenaSpawnInfo()
		{
			
		}

		public ArenaSpawnInfo(HeroDef heroDef, List<GearInstance> gearList, bool isLeaderTrait)
		{
			HeroDef = heroDef;
			// Stores the caller's list reference itself, so passing null replaces the default
			// empty list.
			GearList = gearList;
			IsLeaderTrait = isLeaderTrait;
		}
	}
}
