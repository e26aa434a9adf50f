using System;
using System.Collections.Generic;
using Ixtarex.Templates;

namespace Game
{
	// The profile's members that its pieces 2, 4 to 8 and Heroes call: hero options for the
	// tracking, lent gear, resync of the profile's user, events' scheduled updates.
	public partial class PlayerProfileComponent
	{
		// A hero's lock, lending or avatar flags were set (the tracking hears of it).
		public event EventHandler<CharacterOptionsEventArgs> CharacterOptionsEvent;

		// Set for the profile's own user when its client asks for a resync during a match; the
		// next synchronization for that connection sends the profile and clears it.
		bool ForceSynchronizationForProfileUser;

		// When each time-limited event (by id) next needs its server-side update.
		[TemplateIgnore(true)]
		public Dictionary<string, DateTime> GameTimeLimitedEventsToUpdate { get; } = new Dictionary<string, DateTime>();

		// Gear that comes from another profile (a lent hero's) is tied to this world and gets its
		// main stat from its level and stars, as the profile's own gear does.
		void InitGear(GearInstance gear)
		{
			gear.aWorld = World;
			SetGearMainStat(gear);
		}
	}
}
