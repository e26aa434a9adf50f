using System.Collections.Generic;
using System.Linq;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The champions' shards the player holds, by hero id (a hero's shards are kept among the
		/// currencies under its id); heroes with none are left out.
		/// </summary>
		public Dictionary<string, int> GetOwnedShards()
		{
			return (Currencies ?? new Dictionary<string, int>())
				.Where(x => x.Value > 0 && IsShard(x.Key))
				.ToDictionary(x => x.Key, x => x.Value);
		}

		/// <summary>
		/// Whether the fusion can be asked for with these heroes (the fusion screen checks before
		/// it sends the request): the same checks the profile makes when it fuses.
		/// </summary>
		public FusionResultStatus ValidateFusion(FusionCombinationData fusion, List<int> materialUniqueIds)
		{
			return ValidateFusion(fusion, materialUniqueIds, new List<HeroDef>());
		}
	}
}
