using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Makes its object visible to the given factions for a while (e.g. a character that used a skill on a
	/// target from inside a bush is revealed to the target's faction); BushComponent adds it and refreshes it.
	/// </summary>
	[Component("MOBA/Temporary Visibility Provider", false)]
	class TemporaryVisibilityProviderComponent : Component, IVisibilityListProvider
	{
		readonly List<FactionComponent> factionsToGiveVisibility = new List<FactionComponent>();
		float revealStart, revealEnd;

		/// <summary>
		/// Replaces the factions and the window: the reveal starts after delay seconds and lasts duration.
		/// </summary>
		public void SetFactionsToGiveVisibility(IEnumerable<FactionComponent> factions, float delay, Time duration)
		{
			factionsToGiveVisibility.Clear();
			factionsToGiveVisibility.AddRange(factions);
			revealStart = World.TotalTime.Seconds + delay;
			revealEnd = revealStart + duration.Seconds;
		}

		public IEnumerable<IFactionVisible> GetVisibilityListForFaction(FactionComponent faction)
		{
			float now = World.TotalTime.Seconds;
			IFactionVisible factionVisibleObject = GameObject.Components.OfType<IFactionVisible>().FirstOrDefault();
			if (factionVisibleObject != null && now >= revealStart && now <= revealEnd && factionsToGiveVisibility.Contains(faction))
			{
				return new[] { factionVisibleObject };
			}
			return Enumerable.Empty<IFactionVisible>();
		}
	}
}
