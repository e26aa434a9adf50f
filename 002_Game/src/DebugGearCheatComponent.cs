using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The debug gear presets: each gear set is a template, and adding one gives the player a
	/// whole set of that gear, a piece for every gear slot, at the top star and rarity.
	/// </summary>
	[Component("Game Specific/Debug/Gear Cheat", false)]
	public class DebugGearCheatComponent : Component
	{
		/// <summary>
		/// The names of the gear sets that can be added (a new list on each read).
		/// </summary>
		public List<string> AvailableTemplates
		{
			get { return Enum.GetNames(typeof(GearSetData.Type)).ToList(); }
		}

		/// <summary>
		/// Adds a piece of the named gear set to the player's inventory for every gear slot; a
		/// name that is no gear set adds nothing.
		/// </summary>
		public void AddGearTemplate(string template)
		{
			PlayerProfileComponent profile = World.GetProfile();
			GearDataComponent gearData = World.GetGearDataComponent();
			if (profile == null || gearData == null || !Enum.TryParse(template, out GearSetData.Type gearSet))
				return;
			foreach (GearDataComponent.GearSlotData slot in gearData.GearSlots)
				profile.DebugAddGear(gearSet, slot.Id, GearInstance.MaxStar, Rarity.Type.Legendary);
		}
	}
}
