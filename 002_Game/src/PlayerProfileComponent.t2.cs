using System;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	// The profile's side of the clan: the season a member's score counts in, the reward of the
	// first join or creation, the contribution moved to the clan.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The end of the current arena season (the season clan scores count in); the first
		/// season's start before it began.
		/// </summary>
		public DateTime GetCurrentSeasonEndDate()
		{
			var schedule = EventSeasons[EventType.Arena];
			int index = GetCurrentEventIndex(EventType.Arena);
			return index < 0 ? schedule.First : schedule.First + TimeSpan.FromTicks(schedule.Length.Ticks * (index + 1));
		}
	}
}
