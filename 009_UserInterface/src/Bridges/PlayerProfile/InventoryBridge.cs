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
	}
}
