using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Mission
{
	/// <summary>
	/// The current mission (GameplayBridge's level) as the team selection, adventure map and
	/// result screens read it: the mission, the ones before and after it, a difficulty's data,
	/// whether one is open or may be claimed as cleared, its rewards and enemy team, and the
	/// elements that fare best against that team.
	/// </summary>
	public class MissionBridge : Bridge
	{
		public MissionBridge(RootManager root) : base(root)
		{
		}

		private MissionComponent Missions => Stage.World.GetGlobalComponent<MissionComponent>();

		private MissionVO GetMission(string scenarioId, string missionId)
		{
			int index;
			if (!int.TryParse(missionId, out index) || index < 1)
				return null;
			return Root.GetBridge<GameplayBridge>().GetScenario(GameplayBridge.LevelType, scenarioId).Missions.ElementAtOrDefault(index - 1);
		}

		public MissionVO GetMission()
		{
			return GetMission(GameplayBridge.ScenarioID, GameplayBridge.MissionID);
		}

		/// <summary>
		/// The mission before the current one in its scenario; null for the first.
		/// </summary>
		public MissionVO GetPrevMission()
		{
			int index;
			return int.TryParse(GameplayBridge.MissionID, out index) ? GetMission(GameplayBridge.ScenarioID, (index - 1).ToString()) : null;
		}

		/// <summary>
		/// The mission after the current one: the next of its scenario, else the first of the
		/// next scenario; null after the last.
		/// </summary>
		public MissionVO GetNextMission()
		{
			int mission, scenario;
			if (!int.TryParse(GameplayBridge.MissionID, out mission) || !int.TryParse(GameplayBridge.ScenarioID, out scenario))
				return null;
			return GetMission(GameplayBridge.ScenarioID, (mission + 1).ToString()) ?? GetMission((scenario + 1).ToString(), "1");
		}

		public DifficultyVO GetDifficulty(MissionVO mission, Difficulty difficulty)
		{
			return mission?.Difficulties.FirstOrDefault(x => x.Level == difficulty);
		}

		public bool CheckScenarioMissionUnlock(string scenarioId, string missionId, Difficulty difficulty)
		{
			return Profile?.IsMissionUnlocked(GameplayBridge.LevelType, scenarioId, missionId, difficulty) ?? false;
		}

		/// <summary>
		/// A story mission played once that is open and not cleared yet, at a difficulty it has:
		/// the player may claim it as cleared.
		/// </summary>
		public bool IsMissionClaimable(string scenarioId, string missionId, Difficulty difficulty)
		{
			LevelData level = Missions?.GetLevelData(LevelType.Mission, scenarioId, missionId);
			return level != null && !level.IsRepeatable && level.Difficulties.Any(x => x.Level == difficulty)
				&& Profile != null && Profile.IsMissionUnlocked(LevelType.Mission, scenarioId, missionId, difficulty)
				&& !Profile.IsMissionCompleted(LevelType.Mission, scenarioId, missionId, difficulty);
		}

		/// <summary>
		/// A champion's advertisement: its character as the narrative tables define it (3D asset,
		/// place, scale, turn); null when the tables have no character under this hero id.
		/// </summary>
		public DialogVO GetAdvertisementDialogFromHeroID(string heroId)
		{
			DialogComponent.Character character = null;
			if (heroId == null || Stage.World.GetGlobalComponent<DialogComponent>()?.CharacterDefinitions?.TryGetValue(heroId, out character) != true || character == null)
				return null;
			return new DialogVO { AssetPath = character.ImagePath, PositionX = character.PositionX, PositionY = character.PositionY, Scale = character.Scale, RotationY = character.RotationY, AdsCharacter = heroId };
		}

		private LevelDifficultyData GetCurrentDifficultyData()
		{
			return Missions?.GetLevelData(GameplayBridge.LevelType, GameplayBridge.ScenarioID, GameplayBridge.MissionID)?.Difficulties.FirstOrDefault(x => x.Level == GameplayBridge.Difficulty);
		}

		/// <summary>
		/// What the current mission's loot tables may give: each row's reward at its most (with
		/// the player's boosts when the bonus is allowed).
		/// </summary>
		public List<LevelRewardData> GetRewards(bool isBonusAllowed = false)
		{
			LevelDifficultyData difficulty = GetCurrentDifficultyData();
			if (difficulty == null || Profile == null)
				return new List<LevelRewardData>();
			return difficulty.LootTables.SelectMany(x => x.LootTableDataList)
				.Select(x => Profile.GetReward(new KeyValuePair<string, int>(x.Id, x.MaxAmount), Game.Tracking.IncomeSource.INCOME_SOURCE_MISSION_END))
				.Select(x =>
				{
					if (isBonusAllowed)
						x.Amount = x.GetAmount(Profile, true);
					return x;
				}).ToList();
		}

		/// <summary>
		/// The enemy team of the current mission at its difficulty.
		/// </summary>
		public List<LevelLoadoutData> GetMissionLoadout()
		{
			return GetCurrentDifficultyData()?.Loadouts ?? new List<LevelLoadoutData>();
		}

		public List<Element> GetUniqueElements(List<ChampionVO> champions)
		{
			return champions?.Select(x => x.Element).Distinct().ToList() ?? new List<Element>();
		}

		/// <summary>
		/// The element that fares best against the enemies' elements, alone; none when no
		/// element gains.
		/// </summary>
		public List<Element> GetRecommendedElements(List<Element> enemies)
		{
			Element best = ElementalScalerComponent.FindBestElement(enemies ?? new List<Element>());
			return best == Element.Count ? new List<Element>() : new List<Element> { best };
		}

		public Element GetRecommendedElement(Element enemy)
		{
			return ElementalScalerComponent.FindBestElement(new List<Element> { enemy });
		}

		// "unassigned" stands for the current level's scenario and mission.
		private static string GetMissionKey(string scenarioId, string missionId)
		{
			return GameplayBridge.LevelType + "_" + (scenarioId == UNASSIGNED_ID ? GameplayBridge.ScenarioID : scenarioId)
				+ "_" + (missionId == UNASSIGNED_ID ? GameplayBridge.MissionID : missionId);
		}

		/// <summary>
		/// Whether the player has not yet seen a mission's story dialogs.
		/// </summary>
		public bool HasNewDialog(string scenarioId, string missionId)
		{
			return !LocalStorageManager.GetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_NARRATIVE, new List<string>()).Contains(GetMissionKey(scenarioId, missionId));
		}

		/// <summary>
		/// Records that the player saw a mission's story dialogs.
		/// </summary>
		public void UpdateDialogFlag(string scenarioId, string missionId)
		{
			List<string> seen = LocalStorageManager.GetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_NARRATIVE, new List<string>());
			string key = GetMissionKey(scenarioId, missionId);
			if (seen.Contains(key))
				return;
			seen.Add(key);
			LocalStorageManager.SetData(LocalStorageManager.KEY_SOLO_EXPOSED_NARRATIVE, seen);
			LocalStorageManager.Save();
		}

		/// <summary>
		/// A mission's story dialog at its start or end: the narrative tables' table named
		/// "Dialog_" with the mode, scenario, mission and trigger (invented name); empty when the
		/// tables have none.
		/// </summary>
		public List<DialogComponent.Dialog> GetMissionDialogs(string scenarioId, string missionId, DialogComponent.DialogTrigger trigger)
		{
			DialogComponent dialogs = Stage.World.GetGlobalComponent<DialogComponent>();
			if (dialogs == null)
				return new List<DialogComponent.Dialog>();
			try
			{
				return dialogs.LoadDialog("Dialog_" + GetMissionKey(scenarioId, missionId) + "_" + trigger);
			}
			catch (NullReferenceException)
			{
				// LoadDialog reads no list for a table the narrative tables lack.
				return new List<DialogComponent.Dialog>();
			}
		}
	}
}
