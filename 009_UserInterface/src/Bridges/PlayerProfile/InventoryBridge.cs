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

		private GearDataComponent GearData => Stage.World.GetGlobalComponent<GearDataComponent>();

		private MetaComponent Meta => Stage.World.GetGlobalComponent<MetaComponent>();

		private static bool Matches(GearInstance gear, GearFilter filter)
		{
			return filter == null
				|| ((filter.IsEquipped == null || gear.Equipped == filter.IsEquipped)
				&& gear.Star >= filter.StarMin && gear.Level >= filter.LevelMin
				&& (filter.SlotIndexes == null || filter.SlotIndexes.Count == 0 || filter.SlotIndexes.Contains(gear.SlotIndex))
				&& (filter.GearSetType == GearSetData.Type.NONE || gear.GearSetType == filter.GearSetType)
				&& (filter.ExceptionIds == null || !filter.ExceptionIds.Contains(gear.Instance))
				&& (filter.ShowLocked || !gear.Locked));
		}

		/// <summary>
		/// The player's gear that passes the filter (all of it for null), strongest first: star,
		/// then level, then the newest.
		/// </summary>
		private List<GearInstance> GetSortedGear(GearFilter filter)
		{
			return (Profile?.Gear ?? new List<GearInstance>()).Where(x => Matches(x, filter))
				.OrderByDescending(x => x.Star).ThenByDescending(x => x.Level).ThenByDescending(x => x.Instance).ToList();
		}

		public int GetGearCount(GearFilter filter = null)
		{
			return GetSortedGear(filter).Count;
		}

		/// <summary>
		/// How many of the filtered pieces fill the gear inventory (pieces on no champion), the
		/// count the inventory's limit applies to.
		/// </summary>
		public int GetGearInventoryCount(GearFilter filter)
		{
			return GetSortedGear(filter).Count(x => x.IsUnassigned());
		}

		public int GetGearMaxInventory()
		{
			return Profile?.MaxGear ?? 0;
		}

		public GearVO GetGearFromSortedList(int index, GearFilter filter = null)
		{
			GearInstance gear = GetSortedGear(filter).ElementAtOrDefault(index);
			return gear == null ? null : new GearVO(gear);
		}

		/// <summary>
		/// The player's gear in the order it was obtained, on a champion or not (null: both), of
		/// at least a star (int.MinValue or -1: any).
		/// </summary>
		public List<GearVO> GetRawGearList(bool? isEquipped, int starMin)
		{
			return (Profile?.Gear ?? new List<GearInstance>()).Where(x => (isEquipped == null || x.Equipped == isEquipped) && x.Star >= starMin)
				.Select(x => new GearVO(x)).ToList();
		}

		/// <summary>
		/// A piece of the raw list (index -1: the last obtained).
		/// </summary>
		public GearVO GetGearFromRawList(int index, int starMin)
		{
			List<GearVO> gear = GetRawGearList(null, starMin);
			return index == -1 ? gear.LastOrDefault() : gear.ElementAtOrDefault(index);
		}

		/// <summary>
		/// What selling a piece gives: a currency and an amount (the gear table's sell prices).
		/// </summary>
		public KeyValuePair<string, int> GetGearSellPrice(GearVO gear)
		{
			return gear == null || GearData == null ? new KeyValuePair<string, int>(Currency.Type.Soft.ToString(), 0)
				: GearData.GetSellPrices(gear.GearSetType, gear.RarityType, gear.DisplayStar, gear.SlotIndex + 1);
		}

		public KeyValuePair<string, int> GetGearSellPrice(int gearUID)
		{
			return GetGearSellPrice(GetGearFromUniqueID(gearUID));
		}

		/// <summary>
		/// The selection kept by the sell screen once its filter changed: the selected pieces the
		/// filter still shows (pieces on a champion are never sold), and what they sell for.
		/// </summary>
		public List<int> GetFilteredGearSellIDs(GearFilter filter, List<int> selectedIds, out int totalValue)
		{
			List<int> kept = GetSortedGear(filter).Where(x => x.IsUnassigned() && selectedIds != null && selectedIds.Contains(x.Instance)).Select(x => x.Instance).ToList();
			totalValue = kept.Sum(x => GetGearSellPrice(x).Value);
			return kept;
		}

		/// <summary>
		/// What a gear stat is, read from its name ("Attack_Percent"): the champion stat it raises
		/// (Stats.Type.Count when none is named so) and whether it counts in percent or flat points.
		/// </summary>
		public GearStatsDefinition GetGearStatsDefinition(GearStatsType type)
		{
			string[] parts = type.ToString().Split('_');
			Stats.Type gameStat;
			if (!Enum.TryParse(parts[0], out gameStat))
				gameStat = Stats.Type.Count;
			return new GearStatsDefinition
			{
				Type = type,
				GameStatsType = gameStat,
				FormatType = parts.Length > 1 && parts[1] == "Percent" ? StatsFormatType.Percent : StatsFormatType.Flat,
			};
		}

		/// <summary>
		/// A gear stat's value as the screens print it: "5%" for a percent stat, "5" for flat points.
		/// </summary>
		public string GetGearFormattedValue(GearStats stat)
		{
			if (stat == null)
				return "";
			return GetGearStatsDefinition(stat.Type).FormatType == StatsFormatType.Percent
				? Math.Round(stat.Value, 1) + "%" : Math.Round(stat.Value).ToString();
		}

		/// <summary>
		/// A champion stat's value as the power-up result prints it (whole points).
		/// </summary>
		public static string GetFormattedStatValue(Stats.Type type, float value)
		{
			return Math.Round(value).ToString();
		}

		public int GetLevelForXP(int star, int xp, bool saga)
		{
			return Meta?.GetLevelForXP(star, xp, saga) ?? 0;
		}

		public int GetXPForLevel(int star, int level, bool saga)
		{
			return Meta?.GetXPForLevel(star, level, saga) ?? 0;
		}

		/// <summary>
		/// The soft currency one power-up costs for a piece of a star at a (one-based) level.
		/// </summary>
		public int GetgearPowerUpCost(int star, int displayLevel)
		{
			return Meta?.GetGearPowerUpCostValueOld(star, displayLevel - 1) ?? 0;
		}

		/// <summary>
		/// How many sub stats the levels up to this one unlock (the gear table's new sub stats by level).
		/// </summary>
		public int GetNumSubStatsByLevel(int level)
		{
			return GearData?.LevelSubStats.Where(x => x.Level <= level).Sum(x => x.NumNewSubStats) ?? 0;
		}

		/// <summary>
		/// The piece one power-up further: its level and main stat at the next level. hasStatChanged:
		/// the next level adds or grows a sub stat; isSubStatsUnlocked: it adds one. Null for an
		/// unknown piece; the piece itself at its last level.
		/// </summary>
		public GearVO PreviewPowerUpGear(int gearUID, out bool hasStatChanged, out bool isSubStatsUnlocked)
		{
			hasStatChanged = false;
			isSubStatsUnlocked = false;
			GearInstance gear = Profile?.GetGear(gearUID);
			if (gear == null)
				return null;
			var preview = new GearVO(gear);
			if (gear.IsMaxLevel() || GearData == null)
				return preview;
			int level = gear.Level + 1;
			preview.Level = level;
			preview.DisplayLevel = level + 1;
			preview.MainStats = new MainStats(gear.MainStats.Type, GearData.GetMainStatsValue(gear.MainStats.Type, level, gear.Star));
			LevelSubStatsData data = GearData.LevelSubStats.FirstOrDefault(x => x.Level == level);
			isSubStatsUnlocked = data != null && data.NumNewSubStats > 0;
			hasStatChanged = data != null && (isSubStatsUnlocked || gear.SubStats.Any(x => x.Upgradable));
			return preview;
		}

		/// <summary>
		/// Asks the server for the champion a friend lends; the answer (the lent champion) goes to callback.
		/// </summary>
		public void GetChampionLendingTask(string friendFedId, Action<PlayerProfileComponent.ChampionLendingResponse> callback)
		{
			MoreAsync.FireAndForgetTask(GetChampionLendingTaskAsync(friendFedId, callback));
		}

		private async Task GetChampionLendingTaskAsync(string friendFedId, Action<PlayerProfileComponent.ChampionLendingResponse> callback)
		{
			PlayerProfileComponent.ChampionLendingResponse response = await Profile.GetChampionLendingResponseTask(Stage.World.CancellationToken, friendFedId);
			callback?.Invoke(response);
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
		/// the levels its definition reached (the given one, as a friend's lent champion's; else the
		/// player's); the valid ones are the named skills.
		/// </summary>
		public void FillChampionSkillVO(ChampionVO champion, HeroDef def = null)
		{
			HeroData data = champion?.HeroID == null ? null : GameDataBase.GetHeroData(champion.HeroID);
			if (data == null)
				return;
			def = def ?? GetChampionDef(champion);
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
