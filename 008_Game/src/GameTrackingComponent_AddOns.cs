/*
 * Turns the game's spend and earn records into analytics events. TrackOtherSpent walks each spend
 * record except pack and offer purchases. It resolves an item name, currencies, amounts and a
 * screen through a long chain of fallbacks and overrides, then hands one TrackEventSpentArgs per
 * record to TrackSpentCurrency. TrackEarnedData merges earned rewards and shop items, groups them
 * by transaction id, content id and source, and sorts each group into currencies, items, gear and
 * two outfit lists for separate trackers. TrackCurrenciesEarned totals a group's currencies, reads
 * balances from the profile and reports the income, for some sources also as a DeltaDNA
 * transaction. Several steps write back into shared state: a spend record's Location and
 * BundleName, the static CurrentScreen, rewards' IsTracked flags and removeSavedMission.
 */
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface;

namespace Game
{
	public partial class GameTrackingComponent : TrackingComponent
	{
		/// <summary>
		/// The foreach casts every element of data to CurrencySpentArgs, so the list must hold only
		/// that type. trData supplies the earned rewards whose IsTracked flags may be set. Records
		/// with a Buy_Pack or Buy_Offer action are skipped and produce no event.
		/// </summary>
		private void TrackOtherSpent(List<object> data, TrackingData trData)
		{
			foreach (CurrencySpentArgs spent in data)
			{
				if (spent.Action != Tracking.SpendAction.Buy_Pack && spent.Action != Tracking.SpendAction.Buy_Offer)
				{
					Tracking.ItemName itemName = Tracking.ItemName.undefined;
					Tracking.ItemName packName = Tracking.ItemName.undefined;
					int itemAmount = spent.Quantity;
					// Level is stored zero-based and reported one higher, so a Level of 2 is sent
					// as 3. A bought reward or an upgrade string can replace this value below.
					int itemLevel = spent.Level + 1;
					Tracking.Currency currencyId = Tracking.Currency.undefined;
					int quantity = 0;
					bool markEarnedAsTracked = false;
					string contentId = "";
					string gearId = "";
					string outfitId = "";
					Tracking.ItemName secondCurrency;
					int secondCurrencyQuantity;
					string ddnaName;
					// When the record lists bought rewards, only the first one supplies the item
					// name, amount, level and content id.
					if (spent.Bought?.Count > 0)
					{
						LevelRewardData levelRewardData = (from c in spent.Bought
						select c).FirstOrDefault();
						itemName = GetItemName(levelRewardData);
						itemAmount = levelRewardData.Amount;
						itemLevel = levelRewardData.DisplayLevel;
						contentId = (levelRewardData?.MessageCtId ?? string.Empty);
						// An experience reward with display level 0 is reported at the player's
						// current level instead.
						if (levelRewardData.Id == Currency.Type.Exp.ToString() && itemLevel == 0)
						{
							itemLevel = profile.GetPlayerLevel();
						}
						// If GetItemName cannot name an energy reward, the reward's own ItemName
						// is used.
						if (levelRewardData is EnergyReward && itemName == Tracking.ItemName.undefined)
						{
							itemName = ((EnergyReward)levelRewardData).ItemName;
						}
					}
					else
					{
						// For upgrades, BundleName must hold "gearId:level" with an integer after
						// the colon. For example, "sword:4" gives gearId "sword" and level 4.
						// BundleName is then cleared, so the name and bundle checks that follow do
						// not match on it.
						if (spent.Action == Tracking.SpendAction.UPGRADE)
						{
							itemAmount = 1;
							string[] gearAndLevel = spent.BundleName.Split(new char[]
							{
								':'
							});
							gearId = gearAndLevel[0];
							itemLevel = Convert.ToInt32(gearAndLevel[1]);
							spent.BundleName = "";
						}
					}
					// This is a fallback chain for the item name. It tries the spent item, then
					// the bundle name parsed directly as an ItemName member, then GetItemName on
					// the bundle, then the literal "EnergyPVP" bundle. Each step runs only while
					// the name is still undefined.
					if (itemName == Tracking.ItemName.undefined)
					{
						itemName = GetItemName(spent.Item);
					}
					if (itemName == Tracking.ItemName.undefined)
					{
						Enum.TryParse<Tracking.ItemName>(spent.BundleName, out itemName);
					}
					if (itemName == Tracking.ItemName.undefined)
					{
						itemName = GetItemName(spent.BundleName);
					}
					if (itemName == Tracking.ItemName.undefined && spent.BundleName == "EnergyPVP")
					{
						itemName = Tracking.ItemName.Energy_PVP;
					}
					// GetCurrencyPaid maps the spend's id and quantity to a tracking currency and
					// an amount through its out parameters.
					GetCurrencyPaid(spent.Id, spent.Quantity, out currencyId, out quantity);
					bool hasSecondCurrency = spent.SecondCurrency != Tracking.ItemName.undefined;
					secondCurrency = (hasSecondCurrency ? spent.SecondCurrency : Tracking.ItemName.undefined);
					secondCurrencyQuantity = (hasSecondCurrency ? spent.QuantitySecondCurrency : 0);
					// When no primary currency was found and a second currency carries the same
					// quantity, the primary quantity is zeroed so the amount is not reported
					// twice.
					if (currencyId == Tracking.Currency.undefined && secondCurrency != Tracking.ItemName.undefined && quantity == secondCurrencyQuantity)
					{
						quantity = 0;
					}
					ddnaName = "";
					// An event currency spend moves to the second-currency slot. Its amount
					// becomes secondCurrencyQuantity, the raw id is kept as the DDNA name, and the
					// primary quantity drops to 0.
					if (spent.Id.ToUpper().Contains("EVENTCURRENCY"))
					{
						secondCurrency = Tracking.ItemName.Event_Currency;
						secondCurrencyQuantity = quantity;
						ddnaName = spent.Id;
						quantity = 0;
					}
					// A spend paid with essence produces an event only on the essence upgrade and
					// fusion screens. Anywhere else the record ends here without a call to
					// TrackSpentCurrency.
					if (!IsEssence(secondCurrency) || spent.Location == Tracking.Screen.Essence_Upgrade || spent.Location == Tracking.Screen.Essence_Fusion)
					{
						// For bought rewards, a bundle that GetItemName resolves to the starter or
						// special pack reports the pack itself with amount 1. Otherwise the first
						// bought reward decides the item.
						if (spent.Bought?.Count > 0)
						{
							bool isPack = false;
							packName = GetItemName(spent.BundleName);
							if (packName == Tracking.ItemName.Starter_Pack)
							{
								isPack = true;
							}
							else if (packName == Tracking.ItemName.Special_Pack)
							{
								isPack = true;
							}
							// These two shop-inventory bundles report Shop_Inventory, but a
							// currency or shard reward in the non-pack branch below overwrites it.
							if (spent.BundleName.ToUpper() == "SPECIALSHOPINVENTORY" || spent.BundleName.ToUpper() == "GUILDSHOPINVENTORY")
							{
								itemName = Tracking.ItemName.Shop_Inventory;
							}
							if (!isPack)
							{
								LevelRewardData boughtReward = (from c in spent.Bought
								select c).FirstOrDefault();
								// Disc and PVP energy currencies map to fixed item names. Any
								// other currency uses the reward's own ItemName and triggers the
								// IsTracked marking further down.
								if (boughtReward is CurrencyReward)
								{
									if (((CurrencyReward)boughtReward).CurrencyId == Tracking.Currency.Common_Disc)
									{
										itemName = Tracking.ItemName.Common_Disc;
									}
									else
									{
										if (((CurrencyReward)boughtReward).CurrencyId == Tracking.Currency.Rare_Disc)
										{
											itemName = Tracking.ItemName.Rare_Disc;
										}
										else
										{
											if (((CurrencyReward)boughtReward).CurrencyId == Tracking.Currency.Epic_Disc)
											{
												itemName = Tracking.ItemName.Epic_Disc;
											}
											else
											{
												if (((CurrencyReward)boughtReward).CurrencyId == Tracking.Currency.Energy_PVP)
												{
													itemName = Tracking.ItemName.Energy_PVP;
												}
												else
												{
													itemName = ((CurrencyReward)boughtReward).ItemName;
													markEarnedAsTracked = true;
												}
											}
										}
									}
								}
								if (boughtReward is ShardReward)
								{
									itemName = Tracking.ItemName.Shards;
								}
								// A bought reward sets the amount from the reward and always
								// reports level 0.
								itemAmount = boughtReward.Amount;
								itemLevel = 0;
							}
							else
							{
								itemName = packName;
								itemAmount = 1;
								itemLevel = 0;
							}
						}
						// An unlock names the champion by prefixing "CHAMPIONS_" to the
						// upper-cased bundle name. When no member matches, TryParse overwrites
						// itemName with the enum's default value, discarding any earlier name.
						if (spent.Action == Tracking.SpendAction.UNLOCK)
						{
							Enum.TryParse<Tracking.ItemName>("CHAMPIONS_" + spent.BundleName.ToUpper(), out itemName);
						}
						if (itemName == Tracking.ItemName.undefined && spent.Action == Tracking.SpendAction.Open_Chest)
						{
							itemName = Tracking.ItemName.Chest;
						}
						// A refill outside the level rewards screen counts as one energy refill.
						// Timer skips and inventory buys likewise report a single item.
						if (itemName == Tracking.ItemName.undefined && spent.Action == Tracking.SpendAction.REFILL && spent.Location != Tracking.Screen.Level_Rewards)
						{
							itemName = Tracking.ItemName.Energy_Refill;
							itemAmount = 1;
							itemLevel = 0;
						}
						if (spent.Action == Tracking.SpendAction.Skip_Timer)
						{
							itemAmount = 1;
							itemLevel = 0;
						}
						if (spent.Action == Tracking.SpendAction.BUY && spent.Location == Tracking.Screen.Inventory)
						{
							itemAmount = 1;
						}
						// A free ticket payment clears the item, level, quantity and amount, so
						// the event carries only the ticket as the second currency.
						if (secondCurrency == Tracking.ItemName.Free_Ticket)
						{
							itemName = Tracking.ItemName.undefined;
							itemLevel = 0;
							quantity = 0;
							itemAmount = 0;
						}
						// A spend whose screen is already level rewards never reports an item,
						// amount or level.
						if (spent.Location == Tracking.Screen.Level_Rewards)
						{
							itemName = Tracking.ItemName.undefined;
							itemAmount = 0;
							itemLevel = 0;
						}
						// Sets IsTracked on every earned currency reward in trData whose item name
						// equals the resolved one. An undefined name marks nothing.
						if (markEarnedAsTracked)
						{
							foreach (LevelRewardData earned in trData.Earned)
							{
								CurrencyReward currencyReward = earned as CurrencyReward;
								if (currencyReward != null && currencyReward.ItemName == itemName && itemName != Tracking.ItemName.undefined)
								{
									currencyReward.IsTracked = true;
								}
							}
						}
						int discount = 0;
						int itemAmountDiscount = 0;
						// GetDiscountPercentage also returns the price discount and the discounted
						// item amount through out parameters. A positive percentage replaces
						// itemAmount.
						int discountPercentage = GetDiscountPercentage(spent.BundleName, out discount, out itemAmountDiscount);
						if (discountPercentage > 0)
						{
							itemAmount = discountPercentage;
						}
						// A token payment made on any screen whose name contains SHOP is
						// relabelled as the token shop, both on the record and in the static
						// CurrentScreen.
						if (currencyId == Tracking.Currency.Tokens)
						{
							if (spent.Location.ToString().ToUpper().Contains("SHOP"))
							{
								spent.Location = Tracking.Screen.Token_Shop;
								GameTrackingComponent.CurrentScreen = Tracking.Screen.Token_Shop;
							}
						}
						// A token bundle is named by its text: COWBOY gives the cowboy token, and
						// anything else the fox token.
						if (currencyId == Tracking.Currency.Tokens && spent.BundleName.ToUpper().Contains("TOKEN"))
						{
							spent.Location = Tracking.Screen.Token_Shop;
							GameTrackingComponent.CurrentScreen = Tracking.Screen.Token_Shop;
							if (spent.BundleName.ToUpper().Contains("COWBOY"))
							{
								itemName = Tracking.ItemName.Token_Cowboy;
							}
							else
							{
								itemName = Tracking.ItemName.Token_Fox;
							}
						}
						// Paying with a cowboy or fox-ninja token id moves the amount to the
						// second-currency slot and clears the primary currency, so the token is
						// reported as an item. It also sets the token shop screen.
						if (spent.Id.ToUpper().Contains("COWBOYTOKEN"))
						{
							secondCurrency = Tracking.ItemName.Token_Cowboy;
							secondCurrencyQuantity = quantity;
							currencyId = Tracking.Currency.undefined;
							quantity = 0;
							spent.Location = Tracking.Screen.Token_Shop;
							GameTrackingComponent.CurrentScreen = Tracking.Screen.Token_Shop;
						}
						else
						{
							if (spent.Id.ToUpper().Contains("FOXNINJATOKEN"))
							{
								secondCurrency = Tracking.ItemName.Token_Fox;
								secondCurrencyQuantity = quantity;
								currencyId = Tracking.Currency.undefined;
								quantity = 0;
								spent.Location = Tracking.Screen.Token_Shop;
								GameTrackingComponent.CurrentScreen = Tracking.Screen.Token_Shop;
							}
							else
							{
								// The three event currencies put the spend on the event shop
								// screen.
								if (currencyId == Tracking.Currency.Event_Currency_A)
								{
									spent.Location = Tracking.Screen.EVENT_SHOP;
								}
								else
								{
									if (currencyId == Tracking.Currency.Event_Currency_B)
									{
										spent.Location = Tracking.Screen.EVENT_SHOP;
									}
									else
									{
										if (currencyId == Tracking.Currency.Event_Currency_C)
										{
											spent.Location = Tracking.Screen.EVENT_SHOP;
										}
										else
										{
											// A bundle containing both ROW and LEVEL is moved to
											// the level rewards screen. This runs after the
											// level-rewards clearing above, so such a spend keeps
											// its item name and amount.
											if (spent.BundleName.ToUpper().Contains("ROW") && spent.BundleName.ToUpper().Contains("LEVEL"))
											{
												spent.Location = Tracking.Screen.Level_Rewards;
											}
										}
									}
								}
							}
						}
						// A chest whose first bought reward id contains EVENT is reported on the
						// Event screen. It becomes an event gacha with amount 1 when the bundle
						// mentions GACHA, and event currency otherwise. The null-conditional chain
						// yields null when Bought is null or empty, which counts as not an event
						// chest.
						if (itemName == Tracking.ItemName.Chest)
						{
							bool? isEventChest = spent.Bought?.FirstOrDefault()?.Id?.ToUpper().Contains("EVENT");
							if (isEventChest == true)
							{
								if (spent.BundleName.ToUpper().Contains("GACHA"))
								{
									itemName = Tracking.ItemName.Event_Gacha;
									itemAmount = 1;
								}
								else
								{
									itemName = Tracking.ItemName.Event_Currency;
								}
								spent.Location = Tracking.Screen.Event;
							}
						}
						// Speed stones and speed shards are reported as one unit of a second
						// currency with no primary currency, whatever quantity was paid.
						if (spent.Id.ToUpper() == "SPEEDSTONE")
						{
							currencyId = Tracking.Currency.undefined;
							quantity = 0;
							secondCurrency = Tracking.ItemName.SPEEDSTONE;
							secondCurrencyQuantity = 1;
						}
						else
						{
							if (spent.Id.ToUpper() == "SPEEDSHARD")
							{
								currencyId = Tracking.Currency.undefined;
								quantity = 0;
								secondCurrency = Tracking.ItemName.SPEEDSHARD;
								secondCurrencyQuantity = 1;
							}
						}
						// On this path the mission fields, TLE id, joker and KeepStats are fixed
						// to undefined, empty, 0 or NA. IsPiedestal reflects the component's
						// isPiedestalClicked flag at call time.
						GameTrackingComponent.TrackEventSpentArgs trackEventSpentArgs = new GameTrackingComponent.TrackEventSpentArgs();
						trackEventSpentArgs.Location = spent.Location;
						trackEventSpentArgs.Action = spent.Action;
						trackEventSpentArgs.CurrencyAmount = quantity;
						trackEventSpentArgs.CurrencyID = currencyId;
						trackEventSpentArgs.Item = itemName;
						trackEventSpentArgs.PackName = packName;
						trackEventSpentArgs.ItemAmount = itemAmount;
						trackEventSpentArgs.ItemLevel = itemLevel;
						trackEventSpentArgs.ItemAmountDiscount = itemAmountDiscount;
						trackEventSpentArgs.PriceDiscount = discount;
						trackEventSpentArgs.QuantitySecondCurrency = secondCurrencyQuantity;
						trackEventSpentArgs.SecondCurrency = secondCurrency;
						trackEventSpentArgs.MissionType = Tracking.MissionType.undefined;
						trackEventSpentArgs.MissionName = Tracking.MissionName.undefined;
						trackEventSpentArgs.GearID = gearId;
						trackEventSpentArgs.TleID = "";
						trackEventSpentArgs.IsPiedestal = (isPiedestalClicked ? 1 : 0);
						trackEventSpentArgs.OutfitID = outfitId;
						trackEventSpentArgs.joker = 0;
						trackEventSpentArgs.KeepStats = Tracking.YesNo.NA;
						trackEventSpentArgs.ContentID = contentId;
						trackEventSpentArgs.DDNAName = ddnaName;
						TrackSpentCurrency(trackEventSpentArgs);
					}
				}
			}
		}

		/// <summary>
		/// Earned rewards are queued before shop items, then bucketed three levels deep by
		/// transaction id, content id and tracking source. A ShopItem gets empty ids but keeps its
		/// own source. Any other non-reward entry gets empty ids and the default TrackingSource.
		/// </summary>
		private void TrackEarnedData(TrackingData data)
		{
			Dictionary<string, Dictionary<string, Dictionary<TrackingSource, List<object>>>> groups = new Dictionary<string, Dictionary<string, Dictionary<TrackingSource, List<object>>>>();
			List<object> rewards = new List<object>();
			foreach (object earned in data.Earned)
			{
				rewards.Add(earned);
			}
			foreach (object shopItem in data.EarnedShop)
			{
				rewards.Add(shopItem);
			}
			foreach (object entry in rewards)
			{
				TrackingSource trackingSource = default(TrackingSource);
				string transactionId = "";
				string contentId = "";
				if (entry is LevelRewardData)
				{
					trackingSource = ((LevelRewardData)entry).Source;
					// A COOP reward while coopPlayed is false ends the whole method at once. No
					// bucket from this call is tracked, including entries already grouped.
					if (trackingSource == (TrackingSource)Tracking.IncomeSource.COOP && !coopPlayed)
					{
						return;
					}
					transactionId = ((LevelRewardData)entry).MessageTrId;
					contentId = ((LevelRewardData)entry).MessageCtId;
					// Null ids are turned into empty strings because both ids become Dictionary
					// keys, and Dictionary rejects null keys.
					if (transactionId == null)
					{
						transactionId = "";
					}
					if (contentId == null)
					{
						contentId = "";
					}
				}
				else
				{
					if (entry is ShopItem)
					{
						trackingSource = ((ShopItem)entry).Source;
					}
				}
				if (!groups.ContainsKey(transactionId))
				{
					groups.Add(transactionId, new Dictionary<string, Dictionary<TrackingSource, List<object>>>());
				}
				if (!groups[transactionId].ContainsKey(contentId))
				{
					groups[transactionId].Add(contentId, new Dictionary<TrackingSource, List<object>>());
				}
				if (!groups[transactionId][contentId].ContainsKey(trackingSource))
				{
					groups[transactionId][contentId].Add(trackingSource, new List<object>());
				}
				groups[transactionId][contentId][trackingSource].Add(entry);
			}
			// Each bucket's rewards are split by type and id into five lists. Each non-empty list
			// goes to its own tracker with the bucket's transaction, content and source.
			foreach (string transaction in groups.Keys)
			{
				foreach (string content in groups[transaction].Keys)
				{
					foreach (TrackingSource source in groups[transaction][content].Keys)
					{
						List<object> currencies = new List<object>();
						List<object> items = new List<object>();
						List<object> gears = new List<object>();
						List<object> creatorOutfits = new List<object>();
						List<object> twitchOutfits = new List<object>();
						foreach (object entry in groups[transaction][content][source])
						{
							// Among trackable currencies, energy with SNK in its id counts as an
							// item and experience counts as a currency. Currency reward ids are
							// checked against the markers in order, and the first match wins. Any
							// listed marker sends the reward to items, OUTFIT alone sends it to
							// creator outfits, and the rest become currencies. For example,
							// "OutfitCurrencyX" matches OUTFITCURRENCY first and becomes an item.
							if (entry is TrackableCurrency)
							{
								if (entry is EnergyReward)
								{
									if (((EnergyReward)entry).Id.ToUpper().Contains("SNK"))
									{
										items.Add(entry);
									}
									else
									{
										currencies.Add(entry);
									}
								}
								else
								{
									if (((LevelRewardData)entry).Id == Currency.Type.Exp.ToString())
									{
										currencies.Add(entry);
									}
									else
									{
										if (entry is CurrencyReward)
										{
											if (((CurrencyReward)entry).Id.ToUpper().Contains("STONE"))
											{
												items.Add(entry);
											}
											else
											{
												if (((CurrencyReward)entry).Id.ToUpper().Contains("SHARD"))
												{
													items.Add(entry);
												}
												else
												{
													if (((CurrencyReward)entry).Id.ToUpper().Contains("ESSENCE"))
													{
														items.Add(entry);
													}
													else
													{
														if (((CurrencyReward)entry).Id.ToUpper().Contains("HEALTHPOTION"))
														{
															items.Add(entry);
														}
														else
														{
															if (((CurrencyReward)entry).Id.ToUpper().Contains("OUTFITCURRENCY"))
															{
																items.Add(entry);
															}
															else
															{
																if (((CurrencyReward)entry).Id.ToUpper().Contains("CHAOS"))
																{
																	items.Add(entry);
																}
																else
																{
																	if (((CurrencyReward)entry).Id.ToUpper().Contains("EVENTCURRENCY"))
																	{
																		items.Add(entry);
																	}
																	else
																	{
																		if (((CurrencyReward)entry).Id.ToUpper().Contains("SNK"))
																		{
																			items.Add(entry);
																		}
																		else
																		{
																			if (((CurrencyReward)entry).Id.ToUpper().Contains("COWBOY"))
																			{
																				items.Add(entry);
																			}
																			else
																			{
																				if (((CurrencyReward)entry).Id.ToUpper().Contains("FOX"))
																				{
																					items.Add(entry);
																				}
																				else
																				{
																					if (((CurrencyReward)entry).Id.ToUpper().Contains("OUTFIT"))
																					{
																						creatorOutfits.Add(entry);
																					}
																					else
																					{
																						currencies.Add(entry);
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
										else
										{
											// A trackable currency that is a ShardReward goes to
											// items. A trackable currency matching none of the
											// cases above lands in no list.
											if (entry is ShardReward)
											{
												items.Add(entry);
											}
										}
									}
								}
							}
							else
							{
								// Non-currency entries are checked in turn: trackable items, gear,
								// hero experience (counted as a currency), then content-creator
								// outfits. Any remaining entry is cast to OutfitReward, so it must
								// be one, and is kept only when its id contains TWITCH.
								if (entry is TrackableItem)
								{
									items.Add(entry);
								}
								else
								{
									if (entry is GearTrackableItem)
									{
										gears.Add(entry);
									}
									else
									{
										if (entry is HeroExpReward)
										{
											currencies.Add(entry);
										}
										else
										{
											if (entry is OutfitReward && ((LevelRewardData)entry).Source == Tracking.IncomeSource.Content_Creator)
											{
												creatorOutfits.Add((OutfitReward)entry);
											}
											else
											{
												if (((OutfitReward)entry).Id.ToUpper().Contains("TWITCH"))
												{
													twitchOutfits.Add((OutfitReward)entry);
												}
											}
										}
									}
								}
							}
						}
						// Only the items tracker also receives the spend list, and the two outfit
						// trackers receive the source converted to an IncomeSource.
						if (currencies.Count > 0)
						{
							TrackCurrenciesEarned(currencies, transaction, content, source);
						}
						if (items.Count > 0)
						{
							TrackItemsEarned(items, transaction, content, source, data.Spent);
						}
						if (gears.Count > 0)
						{
							TrackGearsEarned(gears, source);
						}
						if (creatorOutfits.Count > 0)
						{
							TrackCCOutfitsEarned(creatorOutfits, (Tracking.IncomeSource)source);
						}
						if (twitchOutfits.Count > 0)
						{
							TrackTwitchOutfitsEarned(twitchOutfits, (Tracking.IncomeSource)source);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns true only for tower, raid and mission sources. This flag is passed to GetAmount
		/// for each reward and gates the TLE boost lookup in TrackCurrenciesEarned.
		/// </summary>
		private bool IsBoostApplicable(Tracking.IncomeSource source)
		{
			bool result = false;
			if (source == Tracking.IncomeSource.Tower_Chest || source == Tracking.IncomeSource.Tower_Reward || source == Tracking.IncomeSource.Tower_Floor || source == Tracking.IncomeSource.Raid_Reward || source == Tracking.IncomeSource.Mission_Chest || source == Tracking.IncomeSource.Mission_Reward || source == Tracking.IncomeSource.Mission_Win || source == Tracking.IncomeSource.Mission_Replay)
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Sums every reward in one bucket into per-currency totals, then reports them in a single
		/// income event. source and content are local copies that this method rewrites as it goes.
		/// </summary>
		private void TrackCurrenciesEarned(List<object> currencies, string transaction, string content, TrackingSource source)
		{
			int hardEarned = 0;
			int softEarned = 0;
			int pvpEarned = 0;
			int pvpEnergy = 0;
			int guildPointEnergy = 0;
			int step = 0;
			int xp = 0;
			int heroXp = 0;
			int rareDisk = 0;
			int rareShard = 0;
			int tokenCowboy = 0;
			int tokenFox = 0;
			int scissor = 0;
			bool isBoostApplicable = false;
			string tleEventId = "0";
			Tracking.MissionName missionName = Tracking.MissionName.undefined;
			Tracking.MissionType missionType = Tracking.MissionType.undefined;
			foreach (object reward in currencies)
			{
				// The flag depends only on source, so the value from the last pass is the one used
				// for the boost lookup after the loop.
				isBoostApplicable = IsBoostApplicable((Tracking.IncomeSource)source);
				if (reward is EnergyReward)
				{
					// An energy id containing PVP adds to guildPointEnergy, and the exact id
					// ENERGY adds to pvpEnergy. Other energy ids add nothing but still set step.
					if (((EnergyReward)reward).Id.ToUpper().Contains("PVP"))
					{
						guildPointEnergy += ((EnergyReward)reward).GetAmount(profile, isBoostApplicable);
					}
					else
					{
						if (((EnergyReward)reward).Id.ToUpper() == "ENERGY")
						{
							pvpEnergy += ((EnergyReward)reward).GetAmount(profile, isBoostApplicable);
						}
					}
					// step keeps the value from the last energy or currency reward; it is not a
					// sum.
					step = ((EnergyReward)reward).Step;
				}
				else
				{
					if (((LevelRewardData)reward).Id == Currency.Type.Exp.ToString())
					{
						xp += ((LevelRewardData)reward).GetAmount(profile, isBoostApplicable);
					}
					else
					{
						if (reward is HeroExpReward)
						{
							heroXp += ((HeroExpReward)reward).GetAmount(profile, isBoostApplicable);
						}
						else
						{
							if (reward is CurrencyReward)
							{
								// Soft, hard and PVP ids are compared case-insensitively, while
								// the remaining ids must match exactly and unmatched ids add
								// nothing. GuildCurrency accumulates into rareDisk and
								// RareMillenium into rareShard.
								if (((CurrencyReward)reward).Id.ToUpper() == "SOFT")
								{
									softEarned += ((CurrencyReward)reward).GetAmount(profile, isBoostApplicable);
								}
								else
								{
									if (((CurrencyReward)reward).Id.ToUpper() == "HARD")
									{
										hardEarned += ((CurrencyReward)reward).GetAmount(profile, isBoostApplicable);
									}
									else
									{
										if (((CurrencyReward)reward).Id.ToUpper() == "PVP")
										{
											pvpEarned += ((CurrencyReward)reward).GetAmount(profile, isBoostApplicable);
										}
										else
										{
											if (((CurrencyReward)reward).Id == "GuildCurrency")
											{
												rareDisk += ((CurrencyReward)reward).GetAmount(profile, isBoostApplicable);
											}
											else
											{
												if (((CurrencyReward)reward).Id == "RareMillenium")
												{
													rareShard += ((CurrencyReward)reward).GetAmount(profile, isBoostApplicable);
												}
												else
												{
													if (((CurrencyReward)reward).Id == "TokenCowboy")
													{
														tokenCowboy += ((CurrencyReward)reward).GetAmount(profile, isBoostApplicable);
													}
													else
													{
														if (((CurrencyReward)reward).Id == "TokenFox")
														{
															tokenFox += ((CurrencyReward)reward).GetAmount(profile, isBoostApplicable);
														}
														else
														{
															if (((CurrencyReward)reward).Id == "Scissor")
															{
																scissor += ((CurrencyReward)reward).GetAmount(profile, isBoostApplicable);
															}
														}
													}
												}
											}
										}
									}
								}
								// A generic Reward source becomes Currency_Reward as soon as a
								// currency reward is seen. This affects the mission lookup and the
								// reported source for the rest of the bucket.
								if (source.From == Tracking.IncomeSource.Reward)
								{
									source = (TrackingSource)Tracking.IncomeSource.Currency_Reward;
								}
								step = ((CurrencyReward)reward).Step;
							}
						}
					}
				}
				// findMission resets the name, type and tleEventId on every pass, so the last
				// reward's lookup wins. A mission reward with no saved mission name falls back to
				// GetMissionInfo, using the reward's difficulty group, level type and mission.
				if (reward is LevelRewardData)
				{
					this.findMission(source, out missionName, out missionType, out tleEventId);
					if (source == (TrackingSource)Tracking.IncomeSource.Mission_Reward && missionName == Tracking.MissionName.undefined)
					{
						missionType = Tracking.MissionType.Campaign;
						GetMissionInfo(((LevelRewardData)reward).DifficultyGroup, ((LevelRewardData)reward).LvlType, ((LevelRewardData)reward).Mission, out missionName, out missionType);
					}
				}
				// For TLE rewards and milestones, the event id comes from the reward's content id
				// and content is cleared. The continue skips the COOP check for that reward.
				if (source.From == Tracking.IncomeSource.Tle_Reward || source.From == Tracking.IncomeSource.Tle_Milestone)
				{
					if (reward is LevelRewardData)
					{
						tleEventId = ((LevelRewardData)reward).MessageCtId;
						content = "";
						continue;
					}
				}
				// For COOP income, the event id is the active COOP boss event's id. It is null
				// when there is no profile or event, and null becomes an empty string below.
				if (source.From == Tracking.IncomeSource.COOP)
				{
					tleEventId = profile?.GetActiveCOOPBossEvent()?.Id;
				}
			}
			// Player and hero experience are reported as one total.
			int xpEarned = xp + heroXp;
			// Hard currency earned through a purchase is not reported as income.
			if (source.From == Tracking.IncomeSource.Purchase)
			{
				hardEarned = 0;
			}
			// Nothing is sent when every total is zero or less, so a bucket of only unrecognised
			// ids ends here.
			if (hardEarned <= 0 && softEarned <= 0 && pvpEnergy <= 0 && pvpEarned <= 0 && guildPointEnergy <= 0 && xpEarned <= 0 && rareDisk <= 0 && rareShard <= 0 && tokenCowboy <= 0 && tokenFox <= 0 && scissor <= 0)
			{
				return;
			}
			// A purchase that yielded guild currency is reported as Guild_Purchase. Because
			// Purchase is excluded from the transaction below and Guild_Purchase is not, this also
			// lets it reach the DeltaDNA event.
			if (source == (TrackingSource)Tracking.IncomeSource.Purchase && rareDisk > 0)
			{
				source = (TrackingSource)Tracking.IncomeSource.Guild_Purchase;
			}
			string currentTLEBoostActif = "";
			// An event id of "0" means no TLE event was found. Only then are the PVP or XP boost names used;
			// the soft currency boost wins regardless.
			if (isBoostApplicable)
			{
				if (softEarned > 0)
				{
					currentTLEBoostActif = profile.GetCurrentTLEBoostActif(PlayerStats.Type.SoftCurrencyBoost, false);
				}
				else
				{
					if (pvpEarned > 0 && tleEventId == "0")
					{
						currentTLEBoostActif = profile.GetCurrentTLEBoostActif(PlayerStats.Type.PvpBoost, false);
					}
					else
					{
						if (xpEarned > 0 && tleEventId == "0")
						{
							currentTLEBoostActif = profile.GetCurrentTLEBoostActif(PlayerStats.Type.XPBoost, false);
						}
					}
				}
			}
			// A found boost name replaces the event id.
			if (currentTLEBoostActif != "")
			{
				tleEventId = currentTLEBoostActif;
			}
			if (tleEventId == null)
			{
				tleEventId = "";
			}
			// Inbox income carries its content id in the event id slot and sends an empty content.
			if (source == (TrackingSource)Tracking.IncomeSource.Inbox)
			{
				tleEventId = content;
				content = "";
			}
			// Balances are read from the profile at call time and sent alongside the earned
			// amounts. Some keys are literal strings, while others come from the Currency and
			// Energy enums.
			int commonDiscBalance = profile.GetCurrencyAmount("CommonDisc");
			int hardBalance = profile.GetCurrencyAmount(Currency.Type.Hard.ToString());
			int rareDiscBalance = profile.GetCurrencyAmount("RareDisc");
			int rareShardBalance = profile.GetCurrencyAmount("RareShard");
			int softBalance = profile.GetCurrencyAmount(Currency.Type.Soft.ToString());
			int energyBalance = profile.GetEnergyAmount(Energy.Type.Energy.ToString());
			int pvpBalance = profile.GetCurrencyAmount(Currency.Type.Pvp.ToString());
			int pvpEnergyBalance = profile.GetEnergyAmount(Energy.Type.EnergyPVP.ToString());
			int guildCurrencyBalance = profile.GetCurrencyAmount("GuildCurrency");
			int rareMilleniumBalance = profile.GetCurrencyAmount("RareMillenium");
			int tokenCowboyBalance = profile.GetCurrencyAmount("TokenCowboy");
			int tokenFoxBalance = profile.GetCurrencyAmount("TokenFox");
			int scissorBalance = profile.GetCurrencyAmount("Scissor");
			// The double boost flag reflects whether an ad reward multiplier is active right now.
			Tracking.YesNo doubleBoostActive = (profile.IsAdRewardMultiplierActive() ? Tracking.YesNo.YES : Tracking.YesNo.NO);
			// All 33 arguments must follow TrackCurrencyIncomes' parameter order. Most are ints,
			// so swapping two would still compile but report the wrong values.
			TrackCurrencyIncomes(doubleBoostActive, content, commonDiscBalance, "", hardBalance, hardEarned, (Tracking.IncomeSource)source, step, missionName, missionType, rareDiscBalance, rareShardBalance, softBalance, softEarned, energyBalance, pvpEnergy, pvpBalance, pvpEarned, pvpEnergyBalance, guildPointEnergy, guildCurrencyBalance, rareDisk, rareMilleniumBalance, rareShard, tokenCowboyBalance, tokenCowboy, tokenFoxBalance, tokenFox, scissorBalance, scissor, tleEventId, transaction, xpEarned);
			// Purchase, mission and raid income is reported only through TrackCurrencyIncomes.
			// Every other source also sends a DeltaDNA TRADE transaction with an empty spent
			// product.
			if (source != (TrackingSource)Tracking.IncomeSource.Purchase && source != (TrackingSource)Tracking.IncomeSource.Mission_Reward && source != (TrackingSource)Tracking.IncomeSource.Mission_Chest && source != (TrackingSource)Tracking.IncomeSource.Mission_Win && source != (TrackingSource)Tracking.IncomeSource.Mission_Replay && source != (TrackingSource)Tracking.IncomeSource.Raid_Reward)
			{
				try
				{
					Product productsReceived = new Product();
					Product productsSpent = new Product();
					// Only six totals become virtual currency products, all of type PREMIUM, and
					// soft currency is sent under the name GOLD. Rare shard, token and scissor
					// totals are absent from this transaction.
					if (hardEarned > 0)
					{
						productsReceived.AddVirtualCurrency("HARD", "PREMIUM", hardEarned);
					}
					if (softEarned > 0)
					{
						productsReceived.AddVirtualCurrency("GOLD", "PREMIUM", softEarned);
					}
					if (pvpEnergy > 0)
					{
						productsReceived.AddVirtualCurrency("ENERGY", "PREMIUM", pvpEnergy);
					}
					if (pvpEarned > 0)
					{
						productsReceived.AddVirtualCurrency("PVP", "PREMIUM", pvpEarned);
					}
					if (guildPointEnergy > 0)
					{
						productsReceived.AddVirtualCurrency("ENERGY_PVP", "PREMIUM", guildPointEnergy);
					}
					if (rareDisk > 0)
					{
						productsReceived.AddVirtualCurrency("GUILD_CURRENCY", "PREMIUM", rareDisk);
					}
					// The transaction is named after the income source. Its parameters carry
					// experience, mission, event id, step, transaction id, player level and
					// experience, and balances.
					Transaction ddnaTransaction = new Transaction(source.From.ToString(), "TRADE", productsReceived, productsSpent);
					ddnaTransaction.AddParam("xp_earned", xpEarned);
					ddnaTransaction.AddParam("missionName", missionName.ToString());
					ddnaTransaction.AddParam("mission_Type", missionType.ToString());
					ddnaTransaction.AddParam("tle_Event_ID", tleEventId);
					ddnaTransaction.AddParam("stepId", step);
					ddnaTransaction.AddParam("transactionID", transaction);
					ddnaTransaction.AddParam("userLevel", this.profile.GetPlayerLevel());
					ddnaTransaction.AddParam("userXP", this.profile.GetPlayerExpToCurrentLevel());
					ddnaTransaction.AddParam("commonDiscBalance", commonDiscBalance);
					ddnaTransaction.AddParam("energyBalance", energyBalance);
					ddnaTransaction.AddParam("gemBalance", hardBalance);
					ddnaTransaction.AddParam("goldBalance", softBalance);
					ddnaTransaction.AddParam("guildCoinBalance", guildCurrencyBalance);
					ddnaTransaction.AddParam("pvpCoinBalance", pvpBalance);
					ddnaTransaction.AddParam("pvpEnergyBalance", pvpEnergyBalance);
					ddnaTransaction.AddParam("rareDiscBalance", rareDiscBalance);
					ddnaTransaction.AddParam("rareShardBalance", rareShardBalance);
					// Nothing is recorded when DDNA.Instance is null. Any exception thrown while
					// building or recording the transaction is caught and ignored, so the method
					// still returns normally.
					DDNA.Instance?.RecordEvent(ddnaTransaction);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Fills the mission name, type and TLE id from World.LocalStorage entries LastMissionName,
		/// LastMissionType and LastTLEEvent, but only for mission, tower floor and raid sources.
		/// Other sources get undefined values and an empty id. A saved name that is not an enum
		/// member leaves TryParse's default value. A null LocalStorage yields empty strings. Any
		/// match also sets removeSavedMission.
		/// </summary>
		private void findMission(TrackingSource source, out Tracking.MissionName mName, out Tracking.MissionType mType, out string mTleID)
		{
			mName = Tracking.MissionName.undefined;
			mType = Tracking.MissionType.undefined;
			mTleID = "";
			if (source.From == Tracking.IncomeSource.Mission_Chest || source.From == Tracking.IncomeSource.Mission_Reward || source.From == Tracking.IncomeSource.Mission_Win || source.From == Tracking.IncomeSource.Tower_Floor || source.From == Tracking.IncomeSource.Mission_Replay || source.From == Tracking.IncomeSource.Raid_Reward)
			{
				Enum.TryParse<Tracking.MissionName>(base.World.LocalStorage?.Get<string>("LastMissionName", "") ?? "", out mName);
				Enum.TryParse<Tracking.MissionType>(base.World.LocalStorage?.Get<string>("LastMissionType", "") ?? "", out mType);
				mTleID = (base.World.LocalStorage?.Get<string>("LastTLEEvent", "") ?? "");
				removeSavedMission = true;
			}
		}
	}
}
