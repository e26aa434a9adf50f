/*
 * Reports rewards the player has earned to analytics, both as per-batch income records and as one
 * DDNA "TRADE" transaction per call. TrackItemsEarned merges level rewards that share a
 * TrackingId, then fills six slots at a time and sends each full batch through TrackItemIncomes,
 * with a final send for the partial batch. TrackGearsEarned does the same for gear, without
 * merging and with six gear ids per TrackGearItemIncomes call. The two outfit methods pack every
 * reward id into one text field of a single income record. GetDiscountPercentage derives price and
 * bonus percentages from CRM offline data. Balances and event ids come from the shared profile
 * field.
 */
using System;
using System.Collections.Generic;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Currency = Game.Currency;
using Energy = Game.Energy;
using CurrencyType = Game.Currency.Type;
using Game.Tracking;

namespace Game
{
	public partial class GameTrackingComponent : TrackingComponent
	{
		/// <summary>
		/// Every element is cast to OutfitReward in the loop, so the list must hold only outfit
		/// rewards. The income source is fixed to TWTITCH_QUEST_WIN.
		/// </summary>
		private void TrackTwitchOutfitsEarned(List<object> twitch, IncomeSource transaction)
		{
			string auxElement = "";
			foreach (OutfitReward element in twitch)
			{
				// Each reward adds "Id_Element," with a trailing comma, so outfits (x, 1) and (y,
				// 2) give "x_1,y_2,".
				auxElement += element.Id + "_" + element.Element + ",";
			}
			// All amount, name and id slots stay zero or undefined; the earned outfits travel only
			// in the aux text argument.
			TrackItemIncomes(
					"",
					Game.Tracking.IncomeCriteria.undefined,
					IncomeSource.TWTITCH_QUEST_WIN,
					0,
					0,
					0,
					0,
					0,
					0,
					0,
					ItemName.undefined,
					ItemName.undefined,
					ItemName.undefined,
					ItemName.undefined,
					ItemName.undefined,
					ItemName.undefined,
					0,
					0,
					0,
					0,
					0,
					0,
					MissionName.undefined,
					MissionType.undefined,
					auxElement,
					"",
					"");
		}
		private void TrackCCOutfitsEarned(List<object> items, IncomeSource transaction)
		{
			string auxElement = "";
			foreach (object element in items)
			{
				// Mixed lists are accepted: outfits add "Id_Element,", currency rewards add "Id,",
				// and any other element type adds nothing.
				if (element is OutfitReward)
				{
					auxElement += ((OutfitReward) element).Id + "_" + ((OutfitReward) element).Element + ",";
				}
				else if (element is CurrencyReward)
				{
					auxElement += ((CurrencyReward) element).Id + ",";
				}
			}
			TrackItemIncomes(
					"",
					Game.Tracking.IncomeCriteria.undefined,
					IncomeSource.CC_OUTFITS,
					0,
					0,
					0,
					0,
					0,
					0,
					0,
					ItemName.undefined,
					ItemName.undefined,
					ItemName.undefined,
					ItemName.undefined,
					ItemName.undefined,
					ItemName.undefined,
					0,
					0,
					0,
					0,
					0,
					0,
					MissionName.undefined,
					MissionType.undefined,
					auxElement,
					"",
					"");
		}

		private void TrackItemsEarned(List<object> items, string transaction, string content, TrackingSource source, List<CurrencySpentArgs> spent)
		{
			// Holds the Step of the last reward that filled a slot, and is sent with every batch.
			int step = 0;
			// Counts grouped entries that need no sending; the final send happens only while
			// itemsGrouped.Count is greater than this.
			int countNoTrack = 0;
			IncomeCriteria incomeCriteria = IncomeCriteria.undefined;
			Product product = null;
			Product productRev = null;
			// If any constructor here throws, product or productRev stays null, which turns the
			// AddItem calls into no-ops and skips the closing transaction.
			try
			{
				new GameEvent("transaction");
				product = new Product();
				productRev = new Product();	
			}
			catch (Exception)
			{
				
			}
			
			// One entry per distinct TrackingId with the summed amount; items that are not
			// LevelRewardData are dropped here.
			List<object> itemsGrouped = new List<object>();
			for (int j = 0; j < items.Count; j++)
			{
				if (items[j] is LevelRewardData)
				{
					LevelRewardData reward = items[j] as LevelRewardData;
					TrackableItem currentTrackable = items[j] as TrackableItem;

					if (reward is HeroReward)
					{
						if (spent?.Count > 0)
						{
							// Only hero rewards set the criteria, from the bundle of the first
							// spent entry.
							incomeCriteria = FindItemCriteria(source.From, spent[0].BundleName);	
						}

						// incomeCriteria can only be COOP after FindItemCriteria ran, which needs
						// a non-empty spent list, so spent[0] is present here.
						if (incomeCriteria == IncomeCriteria.COOP && spent[0].Id == "MysteriousShard")
						{
							incomeCriteria = IncomeCriteria.BOSS_RSC;
						}
					}

					bool groupedItem = false;

					// A reward that is not a TrackableItem is appended once and never merged: with
					// an empty list the loop is skipped and it is added below, otherwise it is
					// added on the first pass.
					for (int k = 0; k < itemsGrouped.Count; k++)
					{
						if (currentTrackable != null)
						{
							TrackableItem toTrack = itemsGrouped[k] as TrackableItem;
							if (toTrack != null && toTrack.TrackingId == currentTrackable.TrackingId)
							{
								groupedItem = true;
								break;
							}
						}
						else
						{
							groupedItem = true;
							itemsGrouped.Add(reward);
							break;
						}
					}

					// The first reward with a given TrackingId absorbs later ones: amounts 5, 3
					// and 2 under one id leave that reward with Amount 10, and the two later
					// rewards are skipped by the check above. The Amount of the passed-in reward
					// object is overwritten.
					if (!groupedItem)
					{
						int total = reward.Amount;
						for (int k = j + 1; k < items.Count; k++)
						{
							if (items[k] is LevelRewardData)
							{
								LevelRewardData rewardGroup = items[k] as LevelRewardData;
								TrackableItem trackableToGroup = items[k] as TrackableItem;
								if (currentTrackable != null && trackableToGroup != null &&
								    currentTrackable.TrackingId == trackableToGroup.TrackingId)
								{
									total += rewardGroup.Amount;
								}
							}
						}

						reward.Amount = total;
						itemsGrouped.Add(reward);
					}
				}
			}
			// Six slots match the six amount, name and id parameters of TrackItemIncomes; grouped
			// entry i uses slot i % 6.
			int[] amounts = new int[6];
			int[] level = new int[6];
			int[] id = new int[6];
			ItemName[] trackNames = new ItemName[6];
			string[] auxElement = new string[]{"", "", "", "", "", ""};

			MissionName missionName = MissionName.undefined;
			MissionType missionType = MissionType.undefined;
			string tle = "";
			
			// items must hold at least one entry, since items[0] is read even when nothing was
			// grouped.
			if (items[0] is LevelRewardData)
			{
				findMission(source, out missionName, out missionType, out tle);
			}
			// Chest rewards that got COOP from a hero bundle send the active star-boost event as
			// tle.
			if (source == IncomeSource.C_CHEST || source == IncomeSource.P_CHEST)
			{
				if (incomeCriteria == IncomeCriteria.COOP)
				{
					tle = profile.GetCurrentTLEBoostActif(PlayerStats.Type.TOTAL_STARS_EARNED);
				}	
			}

			// This default comes after the check above, so a C_CHEST that only defaults to COOP
			// keeps the tle from findMission.
			if (source == IncomeSource.C_CHEST && incomeCriteria == IncomeCriteria.undefined)
			{
				incomeCriteria = IncomeCriteria.COOP;
			}

			if (source == IncomeSource.COOP)
			{
				// May give null; it becomes "" before each send.
				tle = profile?.GetActiveCOOPBossEvent()?.Id;
			}

			for (int i = 0; i < itemsGrouped.Count; i++)
			{
				// A full batch is sent when slot 0 is about to be reused: with 8 grouped entries,
				// entries 0 to 5 go out at i = 6, and entries 6 and 7 go out in the final send at
				// i = 7.
				if (i != 0 && (i % 6) == 0)
				{
					if (tle == null)
						tle = "";

					if (source == IncomeSource.CC_CHEST_OLD)
					{
						// The content value moves into the tle field and content is cleared.
						tle = content;
						content = "";
					}
					TrackItemIncomes(
						content,
						incomeCriteria,
						source,
						step,
						amounts[0],
						amounts[1],
						amounts[2],
						amounts[3],
						amounts[4],
						amounts[5],
						trackNames[0],
						trackNames[1],
						trackNames[2],
						trackNames[3],
						trackNames[4],
						trackNames[5],
						id[0],
						id[1],
						id[2],
						id[3],
						id[4],
						id[5],
						missionName, 
						missionType, 
						"", 
						tle, 
						transaction);
					// Fresh arrays keep values from the sent batch out of the next one.
					amounts = new int[6];
					level = new int[6];
					trackNames = new ItemName[6];
					auxElement = new string[] {"", "", "", "", "", ""};
					id = new int[6];
					// Every index before this flush counts as already sent, so the final flush
					// below fires only if something new was filled after this batch.
					countNoTrack = i;
				}

				if (itemsGrouped[i] is LevelRewardData)
				{
					LevelRewardData reward = (itemsGrouped[i] as LevelRewardData);

					// A single stone or shard reward is always reported, even if it is already
					// marked as tracked.
					if (items.Count == 1 && (reward.Id.ToUpper().Contains("STONE") || reward.Id.ToUpper().Contains("SHARD")))
					{
						reward.IsTracked = false;
					}

					// Rewards already tracked fill no slot, so their slot keeps zero and undefined
					// values.
					if (!reward.IsTracked)
					{
						bool isEventCurrency = false;
						step = reward.Step;
						bool isBoostApp = IsBoostApplicable(source.From);
						// GetAmount receives the profile and the boost flag, so the amount sent
						// may differ from reward.Amount.
						amounts[i % 6] = reward.GetAmount(profile, isBoostApp);
						level[i % 6] = reward.DisplayLevel;
						id[i % 6] = reward.DisplayStar;
						TrackableItem trackable = itemsGrouped[i] as TrackableItem;

						// For non-item rewards, the first matching id test picks the name, in the
						// order shown. Anything unmatched must be a TrackableCurrency, whose
						// ItemName is used. Level and id are zeroed for all of them.
						if (trackable == null)
						{
							TrackableCurrency trackableCurrency = itemsGrouped[i] as TrackableCurrency;
							if (reward.Id == "Shards")
								trackNames[i % 6] = ItemName.CommonShard;
							else if (reward is ShardReward)
							{
								trackNames[i % 6] = ItemName.CommonShard;
							}
							else if (reward.Id.ToUpper().Contains("EVENTCURRENCY"))
							{
								// Event currency keeps its raw id so that the product entry below
								// is named by it rather than by the TLE enum.
								trackNames[i % 6] = ItemName.TLE;
								auxElement[i % 6] = reward.Id;
								isEventCurrency = true;
							}
							else if (reward.Id.ToUpper().Contains("SNK") && reward is EnergyReward)
							{
								trackNames[i % 6] = ItemName.UserNotifiedEventCurrency;
							}
							else if (reward.Id.ToUpper().Contains("COWBOY"))
							{
								trackNames[i % 6] = ItemName.SnkVMNotification;
							}
							else if (reward.Id.ToUpper().Contains("FOX"))
							{
								trackNames[i % 6] = ItemName.FoxVMNotification;
							}
							else if (reward.Id.ToUpper().Contains("SPEEDSTONE"))
							{
								trackNames[i % 6] = ItemName.SPEEDSTONE;
							}
							else if (reward.Id.ToUpper().Contains("SPEEDSHARD"))
							{
								trackNames[i % 6] = ItemName.SPEEDSHARD;
							}
							else
							{
								trackNames[i % 6] = trackableCurrency.ItemName;
							}

							level[i%6] = 0;
							id[i%6] = 0;
						}
						else
						{
							trackNames[i % 6] = trackable.TrackingId;
						}

						if (trackNames[i % 6] == ItemName.EventBoss)
						{
							// A boss-event reward replaces tle with the boost event for bosses
							// won.
							tle = profile.GetCurrentTLEBoostActif(PlayerStats.Type.TOTAL_BOSSES_RSC_WON, false);
						}
						
						// Slot 0 can still be undefined here when the first entry of the batch was
						// already tracked; it is then reported as CastleBunch1To6.
						if (trackNames[0] == ItemName.undefined)
						{
							trackNames[0] = ItemName.CastleBunch1To6;
						}

						if (source.From == IncomeSource.COMPETITION || source.From == IncomeSource.PVP_TO_PVC)
						{
							// Competition and PVP rewards send their message id as tle and "0" as
							// content, overriding the earlier values.
							tle = reward.MessageCtId;
							content = "0";
						}

						if (reward is BoostReward)
						{
							level[i % 6] = 0;
							id[i % 6] = 0;
						}
							
						// Product entries are named by the enum text, or by the raw id for event
						// currency, with a category looked up from that same name.
						if (!isEventCurrency)
							product?.AddItem(trackNames[i%6].ToString(), GetCategoryItem(trackNames[i % 6].ToString()), amounts[i%6]);
						else
							product?.AddItem(auxElement[i % 6].ToString(), GetCategoryItem(auxElement[i % 6].ToString()), amounts[i%6]);
					
						if (reward.Source == IncomeSource.COMPLETE_DAILY_RUSH)
						{
							// Daily rush rewards take their mission data from the reward itself,
							// replacing the findMission result.
							GetMissionInfo(reward.DifficultyGroup, reward.LvlType, reward.Mission, out missionName, out missionType);
						}

						if (spent?.Count > 0 && spent[0].Action == SpendAction.SPRING_EVENT_SPECIAL_RESOURCE)
						{
							// Once switched, every later iteration increments countNoTrack below.
							// For a single reward, this makes countNoTrack 1, and 1 is not greater
							// than 1, so no income record is sent. The transaction is still
							// recorded under this source.
							source = IncomeSource.EVENT_TEAM_BATTLE;
						}
					}
					else
					{
						countNoTrack++;	
					}
						
				}

				if (source == IncomeSource.EVENT_TEAM_BATTLE)
				{
					countNoTrack++;
				}
				// Sends the last partial batch, or a full batch that ends exactly on the last
				// index.
				if (i == itemsGrouped.Count - 1 && itemsGrouped.Count > countNoTrack)
				{
					if (tle == null)
						tle = "";

					if (source == IncomeSource.CC_CHEST_OLD)
					{
						tle = content;
						content = "";
					}
					TrackItemIncomes(
						content,
						incomeCriteria,
						source,
						step,
						amounts[0],
						amounts[1],
						amounts[2],
						amounts[3],
						amounts[4],
						amounts[5],
						trackNames[0],
						trackNames[1],
						trackNames[2],
						trackNames[3],
						trackNames[4],
						trackNames[5],
						id[0],
						id[1],
						id[2],
						id[3],
						id[4],
						id[5],
						missionName,
						missionType,
						"",
						tle,
						transaction);
				}
			}
			// The excluded sources skip only the transaction; the income records above were
			// already sent.
			if (product != null && productRev != null && source != IncomeSource.EVENT_UNLOCK && 
			    source != IncomeSource.COMPLETE_DAILY_RUSH && source != IncomeSource.ONBOARDING && 
			    source != IncomeSource.GAMEPLAY && source != IncomeSource.PLAYER_BUILD &&
			    source != IncomeSource.PREGAME_GEM_PURCHASE)
			{
				// Named after source.From, with the received items in product and the second
				// product left empty.
				Transaction transa = new Transaction(source.From.ToString(), "TRADE", product, productRev);
				transa.AddParam("missionName", missionName.ToString());
				transa.AddParam("mission_Type", missionType.ToString());
				transa.AddParam("tle_Event_ID", tle);
				transa.AddParam("stepId", step);
				transa.AddParam("income_criteria", incomeCriteria.ToString());
				transa.AddParam("productID", content);
				transa.AddParam("transactionID", transaction);
				// Balances are read from the profile at the moment the event is built.
				transa.AddParam("userLevel", profile.GetPlayerLevel());
				transa.AddParam("userXP", profile.GetPlayerExpToCurrentLevel());
				transa.AddParam("commonDiscBalance", profile.GetCurrencyAmount("CommonDiscs"));
				transa.AddParam("energyBalance", profile.GetEnergyAmount(Energy.Type.Energy.ToString()));
				transa.AddParam("gemBalance", profile.GetCurrencyAmount(CurrencyType.Hard.ToString()));
				transa.AddParam("goldBalance", profile.GetCurrencyAmount(CurrencyType.Soft.ToString()));
				transa.AddParam("guildCoinBalance", profile.GetCurrencyAmount("GuildCoins"));
				transa.AddParam("pvpCoinBalance", profile.GetCurrencyAmount(CurrencyType.Pvp.ToString()));
				transa.AddParam("pvpEnergyBalance", profile.GetEnergyAmount(Energy.Type.EnergyPVP.ToString()));
				transa.AddParam("rareDiscBalance", profile.GetCurrencyAmount("RareDiscs"));
				transa.AddParam("rareShardBalance", profile.GetCurrencyAmount("RareShard"));
				// When DDNA.Instance is null, nothing is recorded.
				DDNA.Instance?.RecordEvent(transa);
				
			}

		}

		/// <summary>
		/// Each gear takes its own slot with no merging. Every LevelRewardData entry must also be a
		/// GearTrackableItem, because its TrackingId is read without a null check.
		/// </summary>
		private void TrackGearsEarned(List<object> gears, TrackingSource source)
		{
			int step = 0;
			bool alreadyTracked = false;
			
			MissionName missionName = MissionName.undefined;
			MissionType missionType = MissionType.undefined;
			string tle = "";
			string productId = "";
			string[] auxElement = new string[]{"", "", "", "", "", ""};
			int[] level = new int[6];

			// For non-COOP sources this tle is overwritten by findMission whenever the first gear
			// is LevelRewardData.
			if (source.From != IncomeSource.COOP)
			{
				tle = profile.GetCurrentTLEBoostActif(PlayerStats.Type.TOTAL_STARS_EARNED);
			}
			else
			{
				tle = profile?.GetActiveCOOPBossEvent()?.Id;
			}

			Product product = null;
			Product productRev = null;
			try
			{
				new GameEvent("transaction");
				product = new Product();
				productRev = new Product();	
			}
			catch (Exception)
			{
				
			}
			
			// gears must be non-empty, as gears[0] is read.
			if (gears[0] is LevelRewardData && source.From != IncomeSource.COOP)
			{
				findMission(source, out missionName, out missionType, out tle);
			}

			for (int i = 0; i < gears.Count; i++)
			{
				// Sends gears 0 to 5 when the seventh gear arrives; with 7 gears, gear 6 then
				// fills slot 0 and goes out in the final send.
				if (i != 0 && (i % 6) == 0)
				{
					if (tle == null)
						tle = "";

					if (source == IncomeSource.CC_CHEST_OLD)
					{
						tle = productId;
						productId = "";
					}
					
					TrackGearItemIncomes(
						productId,
						auxElement[0],
						auxElement[1],
						auxElement[2],
						auxElement[3],
						auxElement[4],
						auxElement[5],
						source.From,
						missionName, 
						missionType, 
						tle);
					auxElement = new string[] {"", "", "", "", "", ""};
					level = new int[6];
					// Reset to false whenever a slot is filled and at the end of each pass, so it
					// only blocks the final send when a batch was sent on the last pass and that
					// entry filled no slot.
					alreadyTracked = true;
				}

				if (gears[i] is LevelRewardData)
				{
					LevelRewardData reward = (gears[i] as LevelRewardData);
					step = reward.Step;
					level[i % 6] = reward.DisplayLevel;
					if (reward.MessageCtId != null)
					{
						// The last non-null message id seen becomes the productId sent with every
						// later batch.
						productId = reward.MessageCtId;
					}

					GearTrackableItem gear = (gears[i] as GearTrackableItem);
					auxElement[i % 6] = gear.TrackingId;
					alreadyTracked = false;
					
					// Each gear is added to the product as one unit under category "GEAR".
					product?.AddItem(gear.TrackingId, "GEAR", 1);

					if (reward.Source == IncomeSource.COMPLETE_DAILY_RUSH)
					{
						GetMissionInfo(reward.DifficultyGroup, reward.LvlType, reward.Mission, out missionName, out missionType);
					}
				}

				if (i == gears.Count - 1 && !alreadyTracked)
				{
					if (tle == null)
						tle = "";

					if (source == IncomeSource.CC_CHEST_OLD)
					{
						tle = productId;
						productId = "";
					}
					TrackGearItemIncomes(
						productId, 
						auxElement[0],
						auxElement[1],
						auxElement[2],
						auxElement[3],
						auxElement[4],
						auxElement[5],
						source.From,
						missionName, 
						missionType, 
						tle);
				}

				alreadyTracked = false;
			}
			// Same exclusions as for items; this transaction carries no criteria, product or
			// transaction id parameters.
			if (product != null && productRev != null && source != IncomeSource.EVENT_UNLOCK && source != IncomeSource.COMPLETE_DAILY_RUSH && source != IncomeSource.ONBOARDING && source != IncomeSource.GAMEPLAY && source != IncomeSource.PLAYER_BUILD && source != IncomeSource.PREGAME_GEM_PURCHASE)
			{
				Transaction transa = new Transaction(source.From.ToString(), "TRADE", product, productRev);
				transa.AddParam("missionName", missionName.ToString());
				transa.AddParam("mission_Type", missionType.ToString());
				transa.AddParam("tle_Event_ID", tle);
				transa.AddParam("stepId", step);
				transa.AddParam("userLevel", profile.GetPlayerLevel());
				transa.AddParam("userXP", profile.GetPlayerExpToCurrentLevel());
				transa.AddParam("commonDiscBalance", profile.GetCurrencyAmount("CommonDiscs"));
				transa.AddParam("energyBalance", profile.GetEnergyAmount(Energy.Type.Energy.ToString()));
				transa.AddParam("gemBalance", profile.GetCurrencyAmount(CurrencyType.Hard.ToString()));
				transa.AddParam("goldBalance", profile.GetCurrencyAmount(CurrencyType.Soft.ToString()));
				transa.AddParam("guildCoinBalance", profile.GetCurrencyAmount("GuildCoins"));
				transa.AddParam("pvpCoinBalance", profile.GetCurrencyAmount(CurrencyType.Pvp.ToString()));
				transa.AddParam("pvpEnergyBalance", profile.GetEnergyAmount(Energy.Type.EnergyPVP.ToString()));
				transa.AddParam("rareDiscBalance", profile.GetCurrencyAmount("RareDiscs"));
				transa.AddParam("rareShardBalance", profile.GetCurrencyAmount("RareShard"));
				DDNA.Instance?.RecordEvent(transa);
			}
		}

		/// <summary>
		/// Returns the offer quantity as the bonus amount and gives both percentages through the
		/// out parameters, truncated by the int casts. Without a CRM component, or with zero
		/// replaced values, all three stay 0.
		/// </summary>
		private int GetDiscountPercentage(string item, out int priceDiscount, out int bonusDiscount)
		{
			priceDiscount = 0;
			bonusDiscount = 0;
			int bonusAmount = 0;
			GameCrmComponent crmComponent = World.GetGlobalComponent<GameCrmComponent>();
			if (crmComponent != null)
			{
				float price = crmComponent.GetOfflinePrice(item);
				float replacedPrice = crmComponent.GetOfflineReplacedPrice(item) ?? 0.0f;
				if (replacedPrice > 0)
				{
					// A replaced price of 10 and a price of 8 give (10 - 8) / 10 * 100 = 20.
					priceDiscount = (int)((replacedPrice - price) / replacedPrice * 100);
				}

				float quantity = crmComponent.GetOfflineQuantity(item);
				float replacedQuantity = crmComponent.GetOfflineReplacedQuantity(item);

				if (replacedQuantity > 0)
				{
					// A quantity of 120 against a replaced quantity of 100 gives a bonus of 20 and
					// returns 120.
					bonusDiscount = (int)((quantity - replacedQuantity) / replacedQuantity * 100);
					bonusAmount = (int)quantity;
				}
			}
			return bonusAmount;
		}
	}
}
