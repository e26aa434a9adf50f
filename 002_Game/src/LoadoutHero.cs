using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// One champion of a saved team, with the gear and outfit it wore when the team was saved.
	/// </summary>
	public class LoadoutHero
	{
		public HeroDef Hero { get; set; }

		public List<GearInstance> GearList { get; set; } = new List<GearInstance>();

		public OutfitDef Outfit { get; set; }
	}
}
