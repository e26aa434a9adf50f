using System;
using System.Collections.Generic;
using System.Linq;
using Game.Tracking;

namespace Game
{
	/// <summary>
	/// The player's research: the level of each building the player has unlocked. A building that
	/// no level of another unlocks is open from the start, at level 0; raising a building pays
	/// its next level's price and unlocks the buildings that level names.
	/// </summary>
	public partial class PlayerProfileComponent
	{
		public Dictionary<string, int> BuildingLevels { get; set; } = new Dictionary<string, int>();

		public void LevelUpBuilding(string buildingId, Action<ResearchLevelUpResponse> callback)
		{
			var response = new ResearchLevelUpResponse();
			response.SubStatus = LevelUpBuilding(buildingId);
			callback?.Invoke(response);
		}

		ResearchLevelUpResult LevelUpBuilding(string buildingId)
		{
			var research = World?.GetGlobalComponent<ResearchComponent>();
			Building building = null;
			if (research == null || buildingId == null || !research.Buildings.TryGetValue(buildingId, out building))
				return ResearchLevelUpResult.StillLocked;

			int level;
			if (!BuildingLevels.TryGetValue(buildingId, out level))
			{
				if (research.Buildings.Values.Any(b => b.Levels.Any(l => l.BuildingsToUnlock.Contains(buildingId))))
					return ResearchLevelUpResult.StillLocked;
				level = 0;
			}
			if (level + 1 >= building.Levels.Count)
				return ResearchLevelUpResult.Maxed;

			BuildingLevel next = building.Levels[level + 1];
			if (!HasEnoughCurrency(next.Currency, next.Cost))
				return ResearchLevelUpResult.NotEnoughCurrency;

			SpendCurrency(next.Currency, next.Cost, SpendAction.TRACKING_TODO, Screen.TRACKING_TODO);
			BuildingLevels[buildingId] = level + 1;
			foreach (var unlocked in next.BuildingsToUnlock.Where(id => !BuildingLevels.ContainsKey(id)))
			{
				BuildingLevels[unlocked] = 0;
			}
			return ResearchLevelUpResult.Success;
		}
	}
}
