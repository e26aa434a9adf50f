using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		// The rounds of the champion event played in the current mission; a guild war battle
		// starts with none.
		public int? ChampionEventCompletedRounds { get; set; }

		// A developer's fresh start (the debug setting): the saved properties take a new profile's
		// values and the stored section is overwritten with them.
		public async Task ResetProfile(CancellationToken ct)
		{
			GameProfileSection.Populate(GameProfileSection.ToJson(new PlayerProfileComponent()), this);
			if (GameProfileSection == null)
				return;
			GameProfileSection.FromGameObject(GameObject);
			await GameProfileSection.Save(false, ct);
		}

		// A team is valid when it names each hero once and only heroes of this profile.
		bool CheckLoadout(List<int> loadout)
		{
			return loadout != null
				&& loadout.Where(LoadoutTeamOnly).Distinct().Count() == loadout.Count(LoadoutTeamOnly)
				&& loadout.Where(LoadoutTeamOnly).All(x => GetHero(x) != null);
		}
	}
}
