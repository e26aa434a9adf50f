using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	// The guild war hub's view of the profile's guild war record: whether the record it shows is
	// outdated, whether an automatic matchup may start, and the early end of a matchup.
	public partial class PlayerProfileComponent
	{
		// Per level type: whether rushing a level asks for a confirmation first (it does until
		// turned off).
		private readonly Dictionary<LevelType, bool> rushConfirmation = new Dictionary<LevelType, bool>();

		public bool IsRushConfirmationActive(LevelType levelType)
		{
			return !rushConfirmation.TryGetValue(levelType, out bool active) || active;
		}

		public void SetRushConfirmationActive(LevelType levelType, bool active)
		{
			rushConfirmation[levelType] = active;
		}
	}
}
