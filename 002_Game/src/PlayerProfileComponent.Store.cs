using System;
using System.Collections.Generic;
using System.Linq;
using Game.Tracking;
using Ixtarex.Engine;

namespace Game
{
	// The profile's black market, its ad capping, the champions bought with their shards and the
	// online side of the constant update.
	public partial class PlayerProfileComponent
	{
		public BlackMarketData BlackMarket { get; set; } = new BlackMarketData();

		// The server times at which the player was rewarded for an ad, by the ad's pointcut.
		public Dictionary<string, List<DateTime>> AdsCapping { get; set; } = new Dictionary<string, List<DateTime>>();

		// The offers run until the next server day.
		public bool IsBlackMarketExpired()
		{
			return GetServerTime() >= BlackMarket.ExpirationDate;
		}

		/// <summary>
		/// New offers on every bought slot, rolled from the loot table of the player's level.
		/// </summary>
		public void OpenBlackMarket()
		{
			var definition = World.GetGlobalComponent<BlackMarketComponent>()?.GetCurrentDefinition(this);
			if (definition == null)
			{
				return;
			}
			var gameDb = World.GetGlobalComponent<GameDatabase>();
			var gearDataComp = World.GetGlobalComponent<GearDataComponent>();
			BlackMarket.Slots.Clear();
			for (int i = 0; i < BlackMarket.NumSlots; i++)
			{
				var loot = LootTableData.Generate(this, definition.LootTable, gameDb, gearDataComp, i);
				if (loot == null)
				{
					continue;
				}
				loot.Source = IncomeSource.BLACK_MARKET;
				if (loot is HeroReward && loot.Amount == 0)
				{
					loot.Amount = 1;
				}
				BlackMarket.Slots.Add(new BlackMarketSlot { SellPrice = loot.SellPrice, Item = loot });
			}
			BlackMarket.ExpirationDate = GetServerTime().Date.AddDays(1);
		}

		// An ad's reward was given: it counts against the ad's caps.
		public void IncreaseCappingServer(string pointcut)
		{
			if (!AdsCapping.TryGetValue(pointcut, out var times))
			{
				AdsCapping[pointcut] = times = new List<DateTime>();
			}
			times.Add(GetServerTime());
		}

		/// <summary>
		/// Whether the ads of a location reached a cap: the CRM's actions at that location limit
		/// it to at most Max within each Interval.
		/// </summary>
		public bool IsCapped(string location)
		{
			var crmConfig = World.GetGlobalComponent<GameCrmComponent>()?.CrmConfig;
			if (crmConfig == null || !AdsCapping.TryGetValue(location, out var times))
			{
				return false;
			}
			var now = GetServerTime();
			return crmConfig.PointCutActions
				.Where(action => action.Conditions.Any(x => x.Name == location))
				.SelectMany(action => action.Limits)
				.Any(limit => times.Count(x => now - x < limit.Interval) >= limit.Max);
		}

		// The online side of the constant update: a CRM refresh that a save put off during a game
		// runs once the player is back in the main menu.
		void OnUpdateOnline()
		{
			if (NeedToRefreshCRM && World.GetGlobalComponent<GameSynchronizationComponent>()?.IsInMainMenu() == true)
			{
				Ixtarex.Util.MoreAsync.FireAndForgetTask(RefreshCrm(World.CancellationToken));
			}
		}

		// Summons a champion with its shards: the gacha paid with them is rolled.
		public void BuyShardChampion(string championId, Action<GachaUserInterfaceRequestResponse> callback)
		{
			var gacha = VisibleGachas.FirstOrDefault(x => x.Payments != null && x.Payments.Any(p => p.PrimaryCurrencyId == championId));
			int paymentIdx = gacha == null ? 0 : gacha.Payments.FindIndex(p => p.PrimaryCurrencyId == championId);
			StartGacha(gacha?.Id, paymentIdx, callback);
		}
	}
}
