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
		/// A champion the player may not own, at a (zero-based) star and level.
		/// </summary>
		public ChampionVO GetPreviewChampion(string heroId, int star, int level)
		{
			HeroData data = GameDataBase.GetHeroData(heroId);
			return data == null ? null : new ChampionVO(data, GameDataBase.MakeHeroDef(heroId, star, level), Root);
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

		/// <summary>
		/// A piece by its unique id, when the filter shows it (any filter: null).
		/// </summary>
		public GearVO GetGearFromUniqueID(int uniqueId, GearFilter filter)
		{
			GearInstance gear = Profile?.GetGear(uniqueId);
			return gear == null || !Matches(gear, filter) ? null : new GearVO(gear);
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
			GearPowerUpUserInterfaceRequestResponse response = await Profile.PowerUpGearRequest(Stage.World.CancellationToken, gearUID, null);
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
				skills[(int)position.Key] = new SkillVO(instance, skill, champion.UniqueID, element: champion.Element);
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

		public int GetChampionMaxInventory()
		{
			return Profile?.MaxHeroes ?? 0;
		}

		public int GetGearCapacity()
		{
			return GetGearMaxInventory();
		}

		/// <summary>
		/// Where a piece stands in the filtered, sorted list; -1 when the filter hides it.
		/// </summary>
		public int GetGearIndexByUniqueID(int gearUID, GearFilter filter)
		{
			return GetSortedGear(filter).FindIndex(x => x.Instance == gearUID);
		}

		public string GetGearSetTypeDescription(GearSetData.Type type)
		{
			return LocalizationManager.FromStringID("gear.gear_set_" + type);
		}

		/// <summary>
		/// The piece a champion wears in a (zero-based) slot; null when the slot is empty.
		/// </summary>
		public GearVO GetEquippedGear(int heroUID, int slotIndex)
		{
			HeroDef hero = Profile?.GetHero(heroUID);
			if (hero == null || slotIndex < 0 || slotIndex >= hero.GearUIDs.Count || hero.GearUIDs[slotIndex] < 0)
				return null;
			return GetGearFromUniqueID(hero.GearUIDs[slotIndex]);
		}

		public GearVO GetEquippedGear(ChampionVO champion, int slotIndex)
		{
			return champion == null ? null : GetEquippedGear(champion.UniqueID, slotIndex);
		}

		/// <summary>
		/// What taking a piece off a champion costs (the gear table's unequip prices by star).
		/// </summary>
		public KeyValuePair<string, int> GetGearUnequipCost(GearVO gear)
		{
			return gear == null || GearData == null ? new KeyValuePair<string, int>(Currency.Type.Soft.ToString(), 0)
				: GearData.GetUnequipPrice(gear.Star, Profile);
		}

		public KeyValuePair<string, int> GetGearUnequipCost(int gearUID)
		{
			return GetGearUnequipCost(GetGearFromUniqueID(gearUID));
		}

		public void EquipGear(int gearUID, int heroUID, Action<UserInterfaceRequestResponse> callback)
		{
			Profile.EquipGear(gearUID, heroUID, callback);
		}

		/// <summary>
		/// Takes a piece off a champion, paying its unequip price.
		/// </summary>
		public void UnequipGear(int gearUID, int heroUID, Action<UserInterfaceRequestResponseUnequipGearStatus> callback)
		{
			Profile.UnequipGear(gearUID, heroUID, false, callback);
		}

		/// <summary>
		/// The set effects a champion's gear turns on (an effect once per full set of its pieces).
		/// </summary>
		public List<GearSetEffect> GetChampionActiveGearSetEffects(int heroUID)
		{
			return Profile?.GetChampionActivatedGearSetEffects(heroUID).Values.SelectMany(x => x).ToList() ?? new List<GearSetEffect>();
		}

		/// <summary>
		/// Whether a piece on no champion fits one of the champion's empty slots.
		/// </summary>
		public bool HasAvailableGears(ChampionVO champion)
		{
			HeroDef hero = champion == null ? null : Profile?.GetHero(champion.UniqueID);
			if (hero == null)
				return false;
			var empty = Enumerable.Range(0, hero.GearUIDs.Count).Where(x => hero.GearUIDs[x] < 0).ToList();
			return Profile.Gear.Any(x => x.IsUnassigned() && empty.Contains(x.SlotIndex));
		}

		/// <summary>
		/// Opening a slot clears the new marks of the pieces that fit it.
		/// </summary>
		public void ClearNewGearInfos(int slotIndex)
		{
			foreach (GearInstance gear in Profile?.Gear ?? new List<GearInstance>())
			{
				if (gear.SlotIndex == slotIndex)
					gear.IsNew = false;
			}
		}

		public bool HasAnyNewChampions()
		{
			return Profile?.Heroes.Any(x => x.IsNew) ?? false;
		}

		/// <summary>
		/// Leaving the inventory clears the new marks of the champions.
		/// </summary>
		public void RemoveAllNewTags()
		{
			foreach (HeroDef hero in Profile?.Heroes ?? new List<HeroDef>())
				hero.IsNew = false;
		}

		public bool HasAnyCoopAvailableChampion(Difficulty difficulty)
		{
			return Profile?.HasAnyCoopAvailableChampion(difficulty) ?? false;
		}

		/// <summary>
		/// The champion the awakening makes of this one (itself when it cannot awaken).
		/// </summary>
		public ChampionVO GetAwakenedChampion(int heroUID)
		{
			HeroDef hero = Profile?.GetHero(heroUID) == null ? null : Profile.GetAwakenedHeroDef(heroUID);
			return hero == null ? null : CreateChampionVO(null, hero);
		}

		public ChampionVO GetAwakenedChampion(ChampionVO champion)
		{
			return champion == null ? null : GetAwakenedChampion(champion.UniqueID);
		}

		/// <summary>
		/// An awakened champion as it was before its awakening.
		/// </summary>
		public ChampionVO GetUnawakenedChampion(ChampionVO champion)
		{
			HeroDef hero = champion == null || Profile?.GetHero(champion.UniqueID) == null ? null : Profile.GetUnawakenedHeroDef(champion.UniqueID);
			return hero == null ? null : CreateChampionVO(null, hero);
		}

		/// <summary>
		/// One of the bonuses awakening gives a champion (by its unawakened id), the first by
		/// default; null past the last.
		/// </summary>
		public AwakeningBonusDisplayInfo GetAwakeningBonus(string unawakenedHeroId, int index = 0)
		{
			return GameDataBase.GetAwakeningBonusDisplayInfo(unawakenedHeroId).ElementAtOrDefault(index);
		}

		private Dictionary<string, int> GetAwakeningMaterials(string heroId)
		{
			return Profile?.GetHeroAwakeningEssence(heroId) ?? new Dictionary<string, int>();
		}

		public int GetAwakeningMaterialCount(string heroId)
		{
			return GetAwakeningMaterials(heroId).Count;
		}

		/// <summary>
		/// An essence awakening takes, and how many of it.
		/// </summary>
		public KeyValuePair<string, int> GetAwakeningMaterial(string heroId, int index)
		{
			return GetAwakeningMaterials(heroId).ElementAtOrDefault(index);
		}

		public bool GetAwakeningHasEnoughMaterials(string heroId)
		{
			return Profile != null && GetAwakeningMaterials(heroId).All(x => Profile.HasEnoughCurrency(x.Key, x.Value));
		}

		public bool HasEnoughAwakenMaterials(ChampionVO champion)
		{
			return champion != null && champion.CanBeAwakened && GetAwakeningHasEnoughMaterials(champion.HeroID);
		}

		public void Awaken(int heroUID, Action<AwakeningUserInterfaceRequestResponse> callback)
		{
			Profile.AwakenHero(heroUID, callback);
		}

		// The owned champions that could feed another one: not it, not locked.
		private IEnumerable<HeroDef> GetMaterials(ChampionVO champion)
		{
			return (Profile?.Heroes ?? new List<HeroDef>()).Where(x => x.UniqueID != champion.UniqueID && !x.IsLocked);
		}

		/// <summary>
		/// Whether a champion below its last level has another champion to power up with.
		/// </summary>
		public bool HasEnoughPowerUpMaterials(ChampionVO champion)
		{
			return champion != null && champion.UniqueID >= 0 && champion.CanBePoweredUp && champion.Level < champion.MaxLevel && GetMaterials(champion).Any();
		}

		/// <summary>
		/// Whether a champion at its last level can evolve: the evolution table's currency for its
		/// star and enough other champions of each star it asks for.
		/// </summary>
		public bool HasEnoughEvolutionMaterials(ChampionVO champion)
		{
			if (champion == null || champion.UniqueID < 0 || champion.IsMaxEvolution || champion.Level < champion.MaxLevel || Meta == null)
				return false;
			EvolutionCostData cost = Meta.GetEvolutionCostByStar(champion.DisplayStar);
			if (cost == null || !Profile.HasEnoughCurrency(cost.CurrencyId, cost.CurrencyQty))
				return false;
			List<HeroDef> materials = GetMaterials(champion).ToList();
			return cost.GetEvolutionRequirements().All(x => materials.Count(h => h.DisplayStar == x.Key) >= x.Value);
		}

		/// <summary>
		/// The champions that could feed this one, as the inventory shows them.
		/// </summary>
		public List<ChampionVO> GetPowerUpMaterials(ChampionVO champion)
		{
			return champion == null ? new List<ChampionVO>() : GetMaterials(champion).Select(x => CreateChampionVO(null, x)).ToList();
		}

		/// <summary>
		/// What feeding these champions to another costs in soft currency: each one's power-up table.
		/// </summary>
		public int GetPowerUpCost(IEnumerable<ChampionVO> materials)
		{
			return Profile == null ? 0 : materials.Sum(x => Profile.GetPowerUpXP(Profile.GetHero(x.UniqueID))?.Cost ?? 0);
		}

		public void PowerUp(int heroUID, List<int> materialUIDs, Action<PowerUpUserInterfaceRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(Profile.PowerUpHeroTask(Stage.World.CancellationToken, heroUID, materialUIDs, callback));
		}

		/// <summary>
		/// What evolving a champion costs: the evolution table's row for its star, null when none.
		/// </summary>
		public EvolutionCostData GetEvolutionCost(ChampionVO champion)
		{
			return champion == null || Meta == null ? null : Meta.GetEvolutionCostByStar(champion.DisplayStar);
		}

		/// <summary>
		/// The champions an evolution takes: for each star the evolution table asks for, the first
		/// that many other champions of that star.
		/// </summary>
		public List<ChampionVO> GetEvolutionMaterials(ChampionVO champion)
		{
			EvolutionCostData cost = GetEvolutionCost(champion);
			if (cost == null)
				return new List<ChampionVO>();
			List<HeroDef> materials = GetMaterials(champion).ToList();
			return cost.GetEvolutionRequirements().SelectMany(x => materials.Where(h => h.DisplayStar == x.Key).Take(x.Value)).Select(x => CreateChampionVO(null, x)).ToList();
		}

		public void Evolve(int heroUID, List<int> materialUIDs, Action<EvolutionUserInterfaceRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(Profile.EvolveHeroAsync(Stage.World.CancellationToken, heroUID, materialUIDs, callback));
		}

		public bool IsChampionUpgradable(ChampionVO champion)
		{
			return HasEnoughPowerUpMaterials(champion) || HasEnoughEvolutionMaterials(champion) || HasEnoughAwakenMaterials(champion);
		}

		public bool HasAnyUpgradable()
		{
			return GetInventory().Any(IsChampionUpgradable);
		}

		/// <summary>
		/// Sets a champion's lock, its use as the player's representative and its lending.
		/// </summary>
		public void UpdateChampionOptions(int heroUID, bool isLocked, bool isRep, bool isLending, Action<SetHeroPropertiesResponse> callback)
		{
			MoreAsync.FireAndForgetTask(UpdateChampionOptionsTask(heroUID, isLocked, isRep, isLending, callback));
		}

		private async Task UpdateChampionOptionsTask(int heroUID, bool isLocked, bool isRep, bool isLending, Action<SetHeroPropertiesResponse> callback)
		{
			SetHeroPropertiesResponse response = await Profile.SetHeroPropertiesRequest(Stage.World.CancellationToken, heroUID, isLocked, isRep, isLending);
			callback?.Invoke(response);
		}

		/// <summary>
		/// A mission's boss fights with other skills than its data's: the champion shows those.
		/// </summary>
		public void OverrideChampionSkills(ChampionVO champion, List<SkillData> skills)
		{
			if (champion != null)
				champion.SkillOverride = skills.Select(x => new SkillVO(null, x, champion.UniqueID, element: champion.Element)).ToList();
		}

		/// <summary>
		/// Every champion of the design data (owned or not) that the filter passes (its star: the
		/// champions of that tier, their first star; -1 all; obtained: ever had, as the profile's
		/// collection keeps it), as each is at its first star, with the date it was first had.
		/// </summary>
		public List<ChampionVO> GetAllChampions(ChampionFilter filter)
		{
			return GameDataBase.Heroes.Where(x => filter == null || ((filter.ShowHidden || !x.DebugHero)
					&& (filter.Star < 0 || x.ZeroBasedMinStar == filter.Star)
					&& (filter.Elements == null || filter.Elements.Contains(x.Element))
					&& (filter.Awakened == null || x.Awakened == filter.Awakened)
					&& (filter.HasBeenObtained == null || (GetObtained(x) != DateTime.MinValue) == filter.HasBeenObtained)))
				.Select(x =>
				{
					ChampionVO champion = GetPreviewChampion(x.HeroID);
					if (champion != null)
						champion.Obtained = GetObtained(x);
					return champion;
				}).Where(x => x != null).ToList();
		}

		// When the player first had a champion (its awakened form counted apart); MinValue: never.
		private DateTime GetObtained(HeroData hero)
		{
			string key = hero.Awakened ? GameDataBase.GetUnawakenedHeroId(hero.HeroID) ?? hero.HeroID : hero.HeroID;
			HeroCollectionInfo info = null;
			if (Profile == null || !Profile.HeroCollection.TryGetValue(key, out info))
				return DateTime.MinValue;
			DateTime obtained = hero.Awakened ? info.ObtainedAwakened : info.Obtained;
			return obtained.Date == DateTime.MinValue ? DateTime.MinValue : obtained;
		}

		// The debug lists: every champion of the data, of an element (tab 0: all; then the
		// elements in order) and awakened or not (tab 0: all, 1: awakened, 2: unawakened).
		private List<HeroData> DebugGetAllChampions(int elementIndex, int awakenIndex)
		{
			return GameDataBase.Heroes.Where(x => (elementIndex <= 0 || (int)x.Element == elementIndex - 1)
				&& (awakenIndex <= 0 || x.Awakened == (awakenIndex == 1))).ToList();
		}

		public int DebugGetAllChampionCount(int elementIndex, int awakenIndex)
		{
			return DebugGetAllChampions(elementIndex, awakenIndex).Count;
		}

		public ChampionVO DebugGetChampionFromAllList(int index, int elementIndex, int awakenIndex)
		{
			HeroData data = DebugGetAllChampions(elementIndex, awakenIndex).ElementAtOrDefault(index);
			return data == null ? null : GetPreviewChampion(data.HeroID);
		}

		/// <summary>
		/// A piece as the gear table would make it, at a level, with a main stat and sub stats
		/// when given (else drawn); not added to the inventory.
		/// </summary>
		public GearVO DebugGenerateFakeGear(GearSetData.Type gearSet, int slot, Rarity.Type rarity, int star, int level, GearStatsType? mainStats, List<GearStatsType> subStats)
		{
			GearInstance gear = GearData?.GenerateGear(gearSet, mainStats ?? GearStatsType.Random, slot, Math.Max(0, star), rarity, false);
			if (gear == null)
				return new GearVO(slot, rarity, gearSet, Math.Max(0, star));
			gear.Level = level;
			gear.MainStats = new MainStats(gear.MainStats.Type, GearData.GetMainStatsValue(gear.MainStats.Type, level, gear.Star));
			if (subStats != null && subStats.Count > 0)
				gear.SubStats = subStats.Select(x => new SubStats(x, GearData.GetSubStatIncrement(x, gear.Star), true)).ToList();
			return new GearVO(gear);
		}

		public void DebugAddCustomGear(GearSetData.Type gearSet, int slot, Rarity.Type rarity, int star, int? level, MainStats mainStats, List<SubStats> subStats, Action<UserInterfaceRequestResponse> callback)
		{
			Profile.DebugAddCustomGear(gearSet, slot, star, rarity, level, mainStats, subStats, callback);
		}

		public void DebugAddRandomGears(int quantity, Action<UserInterfaceRequestResponse> callback)
		{
			Profile.DebugAddRandomGears(quantity, callback);
		}

		/// <summary>
		/// Raises a champion to its last level (the profile's debug hero action).
		/// </summary>
		public void DebugChampionMaxLevelRequest(ChampionVO champion, Action<bool> callback)
		{
			Profile.Debug_HeroAction(champion.UniqueID, DebugHeroAction.MaxLevel, callback);
		}

		/// <summary>
		/// Forgets what this device keeps of the player: every key of the UI's local storage.
		/// </summary>
		public void DebugResetLocalProfile()
		{
			foreach (var field in typeof(LocalStorageManager).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
			{
				if (field.FieldType == typeof(string))
					LocalStorageManager.Remove((string)field.GetValue(null));
			}
			LocalStorageManager.Save();
		}
	}
}
