/*
 * Buys an extra black-market slot and refreshes the black market for this profile. Buying charges
 * the cost entry indexed by the current slot count, so the length of the cost list caps the number
 * of slots. A successful buy fills the new slot with loot generated from the current definition
 * before posting. A refresh runs when the market has expired and the retry time has passed, or
 * when it is forced, which first charges RefreshCost.
 */
using Game.Tracking;
using Ixtarex.Engine;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		public async Task<BuyBlackMarketSlotResult> BuyBlackMarketSlotRequest(CancellationToken ct)
		{
			var invoke = this.RemoteRequest("BuyBlackMarketSlotRequest");
			if (invoke.ShouldInvoke)
			{
				return (BuyBlackMarketSlotResult)await invoke.InvokeAsync(ct);
			}

			var blackMarketComp = World.GetGlobalComponent<BlackMarketComponent>();
			BuyBlackMarketSlotResult result = BuyBlackMarketSlotResult.Success;

			// Without the black-market component nothing is charged or changed, yet the result
			// stays Success.
			if (blackMarketComp != null)
			{
				// Example: with three cost entries and NumSlots 3, no entry is left and MaxSlot is
				// returned; with NumSlots 2, entry 2 is charged.
				if (BlackMarket.NumSlots >= blackMarketComp.BlackMarketSlotUpgradeCost.Count)
				{
					result = BuyBlackMarketSlotResult.MaxSlot;
				}
				else if (!SpendCurrencies(blackMarketComp.BlackMarketSlotUpgradeCost[BlackMarket.NumSlots].Cost, SpendAction.UNLOCK, Screen.SHOP_BLACKMARKET))
				{
					result = BuyBlackMarketSlotResult.NotEnoughCurrency;
				}
				else
				{
					BlackMarket.NumSlots++;

					//generate new reward
					var cache = blackMarketComp.GetCurrentDefinition(this);
					var gameDb = World.GetGlobalComponent<GameDatabase>();
					var gearDataComp = World.GetGlobalComponent<GearDataComponent>();
					var loot = LootTableData.Generate(this, cache.LootTable, gameDb, gearDataComp, 0);

					if (loot != null)
					{
						loot.Source = (TrackingSource)IncomeSource.BLACK_MARKET;

						// A hero reward generated with an amount of 0 is raised to 1 before it is
						// stored in the slot.
						if (loot is HeroReward && loot.Amount == 0)
							loot.Amount = 1;

						BlackMarket.Slots.Add(new BlackMarketSlot { SellPrice = loot.SellPrice, Item = loot });
					}

					await this.PostTransaction(ct);
				}
			}

			return result;
		}

		public async Task<BlackMarketRefreshResult> TryAndRefreshBlackMarket(OpenBlackMarketArgs args, CancellationToken ct)
		{
			if ((IsBlackMarketExpired() && BlackMarket.NextSlotRefreshAttempt < GetServerTime()) || args.ForceRefresh)
			{
				var blackMarketComp = World.GetGlobalComponent<BlackMarketComponent>();
				if (blackMarketComp != null)
				{
					if (args.ForceRefresh)
					{
						if (!SpendCurrency(blackMarketComp.RefreshCost, SpendAction.REFRESH, 
							Screen.NOT_ENOUGH_RESOURCES))
						{
							return BlackMarketRefreshResult.NotEnoughCurrency;
						}
						else
						{
							OpenBlackMarket();
							await this.PostTransaction(ct, true);
							return BlackMarketRefreshResult.Success;
						}
					}

					OpenBlackMarket();
					await this.PostTransaction(ct, true);

					return BlackMarketRefreshResult.Success;

				}
				else
				{
					// With no black-market component, the next attempt is set five minutes after
					// the server time, which holds back unforced refreshes until then.
					BlackMarket.NextSlotRefreshAttempt = GetServerTime() + TimeSpan.FromMinutes(5);
					return BlackMarketRefreshResult.RefreshFailed;
				}
			}
			return BlackMarketRefreshResult.NotExpiredYet;
		}
	}
}
