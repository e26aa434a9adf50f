using Game;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.PlayerProfile
{
	/// <summary>
	/// The player's champions and gear as the screens show them: the champions the profile owns,
	/// filtered (stars, level, elements, exceptions) and sorted (stars, then level, descending
	/// unless the filter says otherwise), the selected champion, and the gear's sale and power-up.
	/// </summary>
	public class InventoryBridge : Bridge
	{
		public enum OwnedStatus
		{
			OWNED,
		}

		/// <summary>
		/// The unique id of the champion the inventory screens show, -1 when none.
		/// </summary>
		public int SelectedChampionID { get; set; } = UNASSIGNED_INVENTORY_ID;

		public GameDatabase GameDataBase => Stage.World.GetGameDatabase();

		public InventoryBridge(RootManager root) : base(root)
		{
		}

		public void ClearSelectedIndexes()
		{
			SelectedChampionID = UNASSIGNED_INVENTORY_ID;
		}

		public ChampionVO CreateChampionVO(HeroData heroData, HeroDef heroDef, bool isLending = false)
		{
			if (heroDef == null && heroData == null)
				return null;
			return new ChampionVO(heroData ?? GameDataBase.GetHeroData(heroDef.HeroID), heroDef, Root);
		}

		/// <summary>
		/// A champion the player may not own, as its data describes it at its first star.
		/// </summary>
		public ChampionVO GetPreviewChampion(string heroId)
		{
			HeroData data = GameDataBase.GetHeroData(heroId);
			return data == null ? null : new ChampionVO(data, null, Root);
		}

		/// <summary>
		/// The owned champions that pass the filter (all of them without one), unsorted.
		/// </summary>
		public List<HeroDef> GetUnsortedInventoryDef(ChampionFilter filter = null)
		{
			IEnumerable<HeroDef> heroes = Profile?.Heroes ?? new List<HeroDef>();
			if (filter == null)
				return heroes.ToList();
			return heroes.Where(x => Matches(x, filter)).ToList();
		}

		private bool Matches(HeroDef hero, ChampionFilter filter)
		{
			HeroData data = GameDataBase.GetHeroData(hero.HeroID);
			return hero.Star >= filter.StarMin && hero.Star <= filter.StarMax
				&& hero.Level >= filter.LevelMin
				&& (filter.Elements == null || data == null || filter.Elements.Contains(data.Element))
				&& (filter.Family == null || data?.Family == filter.Family)
				&& hero.UniqueID != filter.ExceptionId
				&& (filter.ExceptionIds == null || !filter.ExceptionIds.Contains(hero.UniqueID))
				&& (filter.ShowLocked || !hero.IsLocked);
		}

		private List<HeroDef> GetSortedInventoryDef(ChampionFilter filter)
		{
			List<HeroDef> heroes = GetUnsortedInventoryDef(filter);
			IOrderedEnumerable<HeroDef> sorted = filter == null || filter.SortDescending
				? heroes.OrderByDescending(x => x.Star).ThenByDescending(x => x.Level)
				: heroes.OrderBy(x => x.Star).ThenBy(x => x.Level);
			return sorted.ToList();
		}

		public List<ChampionVO> GetInventory(ChampionFilter filter = null)
		{
			return GetSortedInventoryDef(filter).Select(x => CreateChampionVO(null, x)).ToList();
		}

		public int GetChampionInventoryCount(ChampionFilter filter = null)
		{
			return GetUnsortedInventoryDef(filter).Count;
		}

		public ChampionVO GetChampionFromSortedList(int index, ChampionFilter filter = null)
		{
			HeroDef hero = GetSortedInventoryDef(filter).ElementAtOrDefault(index);
			return hero == null ? null : CreateChampionVO(null, hero);
		}

		public ChampionVO GetChampionFromUniqueID(int uniqueId)
		{
			HeroDef hero = Profile?.GetHero(uniqueId);
			return hero == null ? null : CreateChampionVO(null, hero);
		}

		public int GetChampionBattleRating(int uniqueId)
		{
			return Profile?.GetChampionBattleRating(uniqueId) ?? 0;
		}

		/// <summary>
		/// The game data of a champion's strength tag (whether and from which quality the screens
		/// name it).
		/// </summary>
		public StrengthData GetStrengthData(string tag)
		{
			return GameDataBase.GetStrengthData(tag);
		}

		public GearVO GetGearFromUniqueID(int uniqueId)
		{
			GearInstance gear = Profile?.GetGear(uniqueId);
			return gear == null ? null : new GearVO(gear);
		}

		public void SellGear(int gearUID, Action<UserInterfaceRequestResponse> callback)
		{
			Profile.SellGear(gearUID, callback);
		}

		public void PowerUpGear(int gearUID, Action<GearPowerUpUserInterfaceRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(PowerUpGearTask(gearUID, callback));
		}

		private async Task PowerUpGearTask(int gearUID, Action<GearPowerUpUserInterfaceRequestResponse> callback)
		{
			GearPowerUpUserInterfaceRequestResponse response = await Profile.PowerUpGearRequest(Stage.World.CancellationToken, gearUID, new List<int>());
			callback?.Invoke(response);
		}

		// The champion's definition: the owned one, else one made at its star and level.
		private HeroDef GetChampionDef(ChampionVO champion)
		{
			HeroDef owned = champion.UniqueID >= 0 ? Profile?.GetHero(champion.UniqueID) : null;
			return owned ?? GameDataBase.MakeHeroDef(champion.HeroID, champion.Star, champion.Level);
		}

		/// <summary>
		/// Gives a champion made without its definition the stats of its definition.
		/// </summary>
		public void FillChampionStats(ChampionVO champion)
		{
			if (champion?.HeroID == null || GameDataBase.GetHeroData(champion.HeroID) == null)
				return;
			HeroDef def = GetChampionDef(champion);
			champion.BaseStats = def.BaseStats.Copy();
			champion.PreCombatStats = def.PreCombatStats.Copy();
			champion.MOBAStartBaseStats = def.MOBAStartBaseStats.Copy();
			champion.MOBAStartBonusStats = def.MOBAStartBonusStats.Copy();
			champion.MOBAFinalBaseStats = def.MOBAFinalBaseStats.Copy();
			champion.MOBAFinalBonusStats = def.MOBAFinalBonusStats.Copy();
		}

		/// <summary>
		/// Gives a champion its skills, by HUD position (the first skill the data gives each), at
		/// the levels its definition reached; the valid ones are the named skills.
		/// </summary>
		public void FillChampionSkillVO(ChampionVO champion)
		{
			HeroData data = champion?.HeroID == null ? null : GameDataBase.GetHeroData(champion.HeroID);
			if (data == null)
				return;
			HeroDef def = GetChampionDef(champion);
			var skills = new Dictionary<int, SkillVO>();
			foreach (var position in data.Skills)
			{
				SkillData skill = position.Value.Values.FirstOrDefault();
				if (skill == null)
					continue;
				SkillInstance instance;
				def.Skillups.TryGetValue(skill.SkillID, out instance);
				skills[(int)position.Key] = new SkillVO(instance, skill, champion.UniqueID);
			}
			champion.Skills = skills;
			champion.ValidSkills = skills.Values.Where(x => !string.IsNullOrEmpty(x.SkillID) && x.SkillID != INVALID_SKILLID).ToList();
		}

		/// <summary>
		/// A piece of gear the player may not own, as a set's slot gives it at a star and rarity
		/// (with a main stat when one is named).
		/// </summary>
		public GearVO GetPreviewGear(GearSetData.Type gearSet, int slot, int star, Rarity.Type rarity, GearStatsType mainStats)
		{
			GearInstance gear = Stage.World.GetGlobalComponent<GearDataComponent>()?.GenerateGear(gearSet, mainStats, slot, star, rarity, false);
			return gear == null ? new GearVO(slot, rarity, gearSet, star) : new GearVO(gear);
		}

		public GearVO GetPreviewGear(GearSetData.Type gearSet, int slot, int star, Rarity.Type rarity)
		{
			return new GearVO(slot, rarity, gearSet, star);
		}

		public GearVO GetPreviewGear(GearReward reward)
		{
			return GetPreviewGear(reward.GearSet, reward.SlotIndex, reward.Star, reward.Rarity, reward.MainStatsType);
		}
	}
}
