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
		private void TrackOtherSpent(List<object> data, TrackingData trData)
		{
			foreach (object obj in data)
			{
				// Pack and offer purchases are skipped here, so no entry is reported twice.
				if (((CurrencySpentArgs)obj).Action != Tracking.SpendAction.Buy_Pack && ((CurrencySpentArgs)obj).Action != Tracking.SpendAction.Buy_Offer)
				{
					Tracking.ItemName itemName = Tracking.ItemName.undefined;
					Tracking.ItemName itemName2 = Tracking.ItemName.undefined;
					int num = ((CurrencySpentArgs)obj).Quantity;
					// The stored level is zero-based and is reported one-based, e.g. Level 4 is
					// sent as 5. A reward's DisplayLevel below replaces it as it stands.
					int num2 = ((CurrencySpentArgs)obj).Level + 1;
					Tracking.Currency currencyId = Tracking.Currency.undefined;
					int quantity = 0;
					bool flag = false;
					string text = "";
					string text2 = "";
					string text3 = "";
					Tracking.ItemName itemName3;
					int num3;
					string empty;
					if (((CurrencySpentArgs)obj).Bought?.Count > 0)
					{
						// Only the first bought reward describes the spend; any further entries in
						// Bought are ignored.
						LevelRewardData levelRewardData = (from c in ((CurrencySpentArgs)obj).Bought
						select c).FirstOrDefault();
						itemName = GetItemName(levelRewardData);
						num = levelRewardData.Amount;
						num2 = levelRewardData.DisplayLevel;
						text = (levelRewardData?.MessageCtId ?? string.Empty);
						// Experience rewards with no display level fall back to the player's
						// current level.
						if (levelRewardData.Id == Currency.Type.Exp.ToString() && num2 == 0)
						{
							num2 = profile.GetPlayerLevel();
						}
						if (levelRewardData is EnergyReward && itemName == Tracking.ItemName.undefined)
						{
							itemName = ((EnergyReward)levelRewardData).ItemName;
						}
					}
					else
					{
						if (((CurrencySpentArgs)obj).Action == Tracking.SpendAction.UPGRADE)
						{
							num = 1;
							// For gear upgrades BundleName holds "gearId:level", e.g. "sword:3"
							// gives gear id "sword" and level 3. A name without a colon, or a
							// non-numeric level, throws here. The name is then cleared so the item
							// lookups below see an empty string.
							string[] array = ((CurrencySpentArgs)obj).BundleName.Split(new char[]
							{
								':'
							});
							text2 = array[0];
							num2 = Convert.ToInt32(array[1]);
							((CurrencySpentArgs)obj).BundleName = "";
						}
					}
					// Item name fallbacks, tried in order until one succeeds: the spent item, the
					// bundle name parsed as an enum member, the bundle name lookup, then the PVP
					// energy literal.
					if (itemName == Tracking.ItemName.undefined)
					{
						itemName = GetItemName(((CurrencySpentArgs)obj).Item);
					}
					if (itemName == Tracking.ItemName.undefined)
					{
						Enum.TryParse<Tracking.ItemName>(((CurrencySpentArgs)obj).BundleName, out itemName);
					}
					if (itemName == Tracking.ItemName.undefined)
					{
						itemName = GetItemName(((CurrencySpentArgs)obj).BundleName);
					}
					if (itemName == Tracking.ItemName.undefined && ((CurrencySpentArgs)obj).BundleName == "EnergyPVP")
					{
						itemName = Tracking.ItemName.Energy_PVP;
					}
					GetCurrencyPaid(((CurrencySpentArgs)obj).Id, ((CurrencySpentArgs)obj).Quantity, out currencyId, out quantity);
					bool flag2 = ((CurrencySpentArgs)obj).SecondCurrency != 0;
					itemName3 = (Tracking.ItemName)(flag2 ? ((int)((CurrencySpentArgs)obj).SecondCurrency) : 0);
					num3 = (flag2 ? ((CurrencySpentArgs)obj).QuantitySecondCurrency : 0);
					// When the only price is a second currency and the primary amount equals it,
					// the primary amount is zeroed so the same cost is not reported twice.
					if (currencyId == Tracking.Currency.undefined && itemName3 != Tracking.ItemName.undefined && quantity == num3)
					{
						quantity = 0;
					}
					empty = "";
					// Event currencies are reported as the second currency, with the raw id kept
					// as the DDNA name; the primary amount moves into the second quantity and is
					// cleared, so the order of these three assignments matters.
					if (((CurrencySpentArgs)obj).Id.ToUpper().Contains("EVENTCURRENCY"))
					{
						itemName3 = Tracking.ItemName.Event_Currency;
						num3 = quantity;
						empty = ((CurrencySpentArgs)obj).Id;
						quantity = 0;
					}
					// Essence spends are tracked only from the essence upgrade and fusion screens;
					// on any other screen the whole entry is skipped.
					if (!IsEssence(itemName3) || ((CurrencySpentArgs)obj).Location == Tracking.Screen.Essence_Upgrade || ((CurrencySpentArgs)obj).Location == Tracking.Screen.Essence_Fusion)
					{
						if (((CurrencySpentArgs)obj).Bought?.Count > 0)
						{
							bool flag3 = false;
							itemName2 = GetItemName(((CurrencySpentArgs)obj).BundleName);
							// Starter and special packs are reported as the pack itself with
							// amount 1, instead of as the first reward inside them.
							if (itemName2 == Tracking.ItemName.Starter_Pack)
							{
								flag3 = true;
							}
							else if (itemName2 == Tracking.ItemName.Special_Pack)
							{
								flag3 = true;
							}
							// Shop inventory bundles override the item name, but a non-pack reward
							// below may still replace it.
							if (((CurrencySpentArgs)obj).BundleName.ToUpper() == "SPECIALSHOPINVENTORY" || ((CurrencySpentArgs)obj).BundleName.ToUpper() == "GUILDSHOPINVENTORY")
							{
								itemName = Tracking.ItemName.Shop_Inventory;
							}
							if (!flag3)
							{
								LevelRewardData levelRewardData2 = (from c in ((CurrencySpentArgs)obj).Bought
								select c).FirstOrDefault();
								if (levelRewardData2 is CurrencyReward)
								{
									if (((CurrencyReward)levelRewardData2).CurrencyId == Tracking.Currency.Common_Disc)
									{
										itemName = Tracking.ItemName.Common_Disc;
									}
									else
									{
										if (((CurrencyReward)levelRewardData2).CurrencyId == Tracking.Currency.Rare_Disc)
										{
											itemName = Tracking.ItemName.Rare_Disc;
										}
										else
										{
											if (((CurrencyReward)levelRewardData2).CurrencyId == Tracking.Currency.Epic_Disc)
											{
												itemName = Tracking.ItemName.Epic_Disc;
											}
											else
											{
												if (((CurrencyReward)levelRewardData2).CurrencyId == Tracking.Currency.Energy_PVP)
												{
													itemName = Tracking.ItemName.Energy_PVP;
												}
												else
												{
													// Only currency rewards outside the disc and PVP
													// energy cases set the flag that marks matching
													// earned rewards as tracked further down.
													itemName = ((CurrencyReward)levelRewardData2).ItemName;
													flag = true;
												}
											}
										}
									}
								}
								if (levelRewardData2 is ShardReward)
								{
									itemName = Tracking.ItemName.Shards;
								}
								num = levelRewardData2.Amount;
								num2 = 0;
							}
							else
							{
								itemName = itemName2;
								num = 1;
								num2 = 0;
							}
						}
						if (((CurrencySpentArgs)obj).Action == Tracking.SpendAction.UNLOCK)
						{
							// Champion unlocks take their item from "CHAMPIONS_" plus the bundle
							// name. A failed parse sets the item to None, so this overrides any
							// name found earlier.
							Enum.TryParse<Tracking.ItemName>("CHAMPIONS_" + ((CurrencySpentArgs)obj).BundleName.ToUpper(), out itemName);
						}
						if (itemName == Tracking.ItemName.undefined && ((CurrencySpentArgs)obj).Action == Tracking.SpendAction.Open_Chest)
						{
							itemName = Tracking.ItemName.Chest;
						}
						if (itemName == Tracking.ItemName.undefined && ((CurrencySpentArgs)obj).Action == Tracking.SpendAction.REFILL && ((CurrencySpentArgs)obj).Location != Tracking.Screen.Level_Rewards)
						{
							itemName = Tracking.ItemName.Energy_Refill;
							num = 1;
							num2 = 0;
						}
						if (((CurrencySpentArgs)obj).Action == Tracking.SpendAction.Skip_Timer)
						{
							num = 1;
							num2 = 0;
						}
						if (((CurrencySpentArgs)obj).Action == Tracking.SpendAction.BUY && ((CurrencySpentArgs)obj).Location == Tracking.Screen.Inventory)
						{
							num = 1;
						}
						// Free tickets report no item, level, amount or primary currency, only the
						// ticket as second currency.
						if (itemName3 == Tracking.ItemName.Free_Ticket)
						{
							itemName = Tracking.ItemName.undefined;
							num2 = 0;
							quantity = 0;
							num = 0;
						}
						// Level reward spends are sent with no item, amount or level.
						if (((CurrencySpentArgs)obj).Location == Tracking.Screen.Level_Rewards)
						{
							itemName = Tracking.ItemName.undefined;
							num = 0;
							num2 = 0;
						}
						// Earned currency rewards matching the spent item are flagged as already
						// tracked, so the earned pass does not report them a second time.
						if (flag)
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
						int num5 = 0;
						// A positive discount percentage is sent in the item amount field in place
						// of the quantity.
						int discountPercentage = GetDiscountPercentage(((CurrencySpentArgs)obj).BundleName, out discount, out num5);
						if (discountPercentage > 0)
						{
							num = discountPercentage;
						}
						// Token spends move both this entry and the shared current screen to the
						// token shop, because later events read CurrentScreen.
						if (currencyId == Tracking.Currency.Tokens)
						{
							if (((CurrencySpentArgs)obj).Location.ToString().ToUpper().Contains("SHOP"))
							{
								((CurrencySpentArgs)obj).Location = Tracking.Screen.Token_Shop;
								GameTrackingComponent.CurrentScreen = Tracking.Screen.Token_Shop;
							}
						}
						if (currencyId == Tracking.Currency.Tokens && ((CurrencySpentArgs)obj).BundleName.ToUpper().Contains("TOKEN"))
						{
							((CurrencySpentArgs)obj).Location = Tracking.Screen.Token_Shop;
							GameTrackingComponent.CurrentScreen = Tracking.Screen.Token_Shop;
							if (((CurrencySpentArgs)obj).BundleName.ToUpper().Contains("COWBOY"))
							{
								itemName = Tracking.ItemName.Token_Cowboy;
							}
							else
							{
								itemName = Tracking.ItemName.Token_Fox;
							}
						}
						// Token ids turn the paid amount into a second-currency spend, the same
						// way event currency does above.
						if (((CurrencySpentArgs)obj).Id.ToUpper().Contains("COWBOYTOKEN"))
						{
							itemName3 = Tracking.ItemName.Token_Cowboy;
							num3 = quantity;
							currencyId = Tracking.Currency.undefined;
							quantity = 0;
							((CurrencySpentArgs)obj).Location = Tracking.Screen.Token_Shop;
							GameTrackingComponent.CurrentScreen = Tracking.Screen.Token_Shop;
						}
						else
						{
							if (((CurrencySpentArgs)obj).Id.ToUpper().Contains("FOXNINJATOKEN"))
							{
								itemName3 = Tracking.ItemName.Token_Fox;
								num3 = quantity;
								currencyId = Tracking.Currency.undefined;
								quantity = 0;
								((CurrencySpentArgs)obj).Location = Tracking.Screen.Token_Shop;
								GameTrackingComponent.CurrentScreen = Tracking.Screen.Token_Shop;
							}
							else
							{
								if (currencyId == Tracking.Currency.Event_Currency_A)
								{
									((CurrencySpentArgs)obj).Location = Tracking.Screen.EVENT_SHOP;
								}
								else
								{
									if (currencyId == Tracking.Currency.Event_Currency_B)
									{
										((CurrencySpentArgs)obj).Location = Tracking.Screen.EVENT_SHOP;
									}
									else
									{
										if (currencyId == Tracking.Currency.Event_Currency_C)
										{
											((CurrencySpentArgs)obj).Location = Tracking.Screen.EVENT_SHOP;
										}
										else
										{
											if (((CurrencySpentArgs)obj).BundleName.ToUpper().Contains("ROW") && ((CurrencySpentArgs)obj).BundleName.ToUpper().Contains("LEVEL"))
											{
												((CurrencySpentArgs)obj).Location = Tracking.Screen.Level_Rewards;
											}
										}
									}
								}
							}
						}
						if (itemName == Tracking.ItemName.Chest)
						{
							// Chests are counted as event chests only when the first bought
							// reward's id contains "EVENT"; a missing Bought list or id yields
							// null, which is not true.
							bool? flag4 = ((CurrencySpentArgs)obj).Bought?.FirstOrDefault()?.Id?.ToUpper().Contains("EVENT");
							if (flag4 == true)
							{
								if (((CurrencySpentArgs)obj).BundleName.ToUpper().Contains("GACHA"))
								{
									itemName = Tracking.ItemName.Event_Gacha;
									num = 1;
								}
								else
								{
									itemName = Tracking.ItemName.Event_Currency;
								}
								((CurrencySpentArgs)obj).Location = Tracking.Screen.Event;
							}
						}
						// Speed stones and shards always report a second quantity of 1, whatever
						// was paid.
						if (((CurrencySpentArgs)obj).Id.ToUpper() == "SPEEDSTONE")
						{
							currencyId = Tracking.Currency.undefined;
							quantity = 0;
							itemName3 = Tracking.ItemName.SPEEDSTONE;
							num3 = 1;
						}
						else
						{
							if (((CurrencySpentArgs)obj).Id.ToUpper() == "SPEEDSHARD")
							{
								currencyId = Tracking.Currency.undefined;
								quantity = 0;
								itemName3 = Tracking.ItemName.SPEEDSHARD;
								num3 = 1;
							}
						}
						GameTrackingComponent.TrackEventSpentArgs trackEventSpentArgs = new GameTrackingComponent.TrackEventSpentArgs();
						trackEventSpentArgs.Location = ((CurrencySpentArgs)obj).Location;
						trackEventSpentArgs.Action = ((CurrencySpentArgs)obj).Action;
						trackEventSpentArgs.CurrencyAmount = quantity;
						trackEventSpentArgs.CurrencyID = currencyId;
						trackEventSpentArgs.Item = itemName;
						trackEventSpentArgs.PackName = itemName2;
						trackEventSpentArgs.ItemAmount = num;
						trackEventSpentArgs.ItemLevel = num2;
						trackEventSpentArgs.ItemAmountDiscount = num5;
						trackEventSpentArgs.PriceDiscount = discount;
						trackEventSpentArgs.QuantitySecondCurrency = num3;
						trackEventSpentArgs.SecondCurrency = itemName3;
						trackEventSpentArgs.MissionType = Tracking.MissionType.undefined;
						trackEventSpentArgs.MissionName = Tracking.MissionName.undefined;
						trackEventSpentArgs.GearID = text2;
						trackEventSpentArgs.TleID = "";
						// The pedestal flag is sent as 0 or 1.
						trackEventSpentArgs.IsPiedestal = (isPiedestalClicked ? 1 : 0);
						trackEventSpentArgs.OutfitID = text3;
						trackEventSpentArgs.joker = 0;
						trackEventSpentArgs.KeepStats = Tracking.YesNo.NA;
						trackEventSpentArgs.ContentID = text;
						trackEventSpentArgs.DDNAName = empty;
						GameTrackingComponent.TrackEventSpentArgs args = trackEventSpentArgs;
						TrackSpentCurrency(args);
					}
				}
			}
		}

		/// <summary>
		/// Groups earned rewards and shop items by transaction id, then content id, then source,
		/// and sends one event set per group. A null message id is grouped under the empty string.
		/// </summary>
		private void TrackEarnedData(TrackingData data)
		{
			Dictionary<string, Dictionary<string, Dictionary<TrackingSource, List<object>>>> dictionary = new Dictionary<string, Dictionary<string, Dictionary<TrackingSource, List<object>>>>();
			List<object> list = new List<object>();
			foreach (object item in data.Earned)
			{
				list.Add(item);
			}
			foreach (object item2 in data.EarnedShop)
			{
				list.Add(item2);
			}
			foreach (object obj in list)
			{
				// Shop items carry no message ids, so they always fall into the empty transaction
				// and content group.
				TrackingSource trackingSource = default(TrackingSource);
				string text = "";
				string text2 = "";
				if (obj is LevelRewardData)
				{
					trackingSource = ((LevelRewardData)obj).Source;
					if (trackingSource == (TrackingSource)Tracking.IncomeSource.COOP && !coopPlayed)
					{
						// This returns from the whole method, not just this item: one Coop reward
						// while no coop game was played drops the entire batch, including items
						// already grouped.
						return;
					}
					text = ((LevelRewardData)obj).MessageTrId;
					text2 = ((LevelRewardData)obj).MessageCtId;
					if (text == null)
					{
						text = "";
					}
					if (text2 == null)
					{
						text2 = "";
					}
				}
				else
				{
					if (obj is ShopItem)
					{
						trackingSource = ((ShopItem)obj).Source;
					}
				}
				if (!dictionary.ContainsKey(text))
				{
					dictionary.Add(text, new Dictionary<string, Dictionary<TrackingSource, List<object>>>());
				}
				if (!dictionary[text].ContainsKey(text2))
				{
					dictionary[text].Add(text2, new Dictionary<TrackingSource, List<object>>());
				}
				if (!dictionary[text][text2].ContainsKey(trackingSource))
				{
					dictionary[text][text2].Add(trackingSource, new List<object>());
				}
				dictionary[text][text2][trackingSource].Add(obj);
			}
			foreach (string current in dictionary.Keys)
			{
				foreach (string current2 in dictionary[current].Keys)
				{
					foreach (TrackingSource current3 in dictionary[current][current2].Keys)
					{
						List<object> list2 = new List<object>();
						List<object> list3 = new List<object>();
						List<object> list4 = new List<object>();
						List<object> list5 = new List<object>();
						List<object> list6 = new List<object>();
						foreach (object current4 in dictionary[current][current2][current3])
						{
							// Rewards are sorted into currencies, items, gear, content creator
							// outfits and Twitch outfits. Within currency rewards the id checks
							// run in order, so an id containing "OUTFITCURRENCY" counts as an item
							// before the plainer "OUTFIT" test is reached. Ids that match nothing
							// count as currencies.
							if (current4 is TrackableCurrency)
							{
								if (current4 is EnergyReward)
								{
									if (((EnergyReward)current4).Id.ToUpper().Contains("SNK"))
									{
										list3.Add(current4);
									}
									else
									{
										list2.Add(current4);
									}
								}
								else
								{
									if (((LevelRewardData)current4).Id == Currency.Type.Exp.ToString())
									{
										list2.Add(current4);
									}
									else
									{
										if (current4 is CurrencyReward)
										{
											if (((CurrencyReward)current4).Id.ToUpper().Contains("STONE"))
											{
												list3.Add(current4);
											}
											else
											{
												if (((CurrencyReward)current4).Id.ToUpper().Contains("SHARD"))
												{
													list3.Add(current4);
												}
												else
												{
													if (((CurrencyReward)current4).Id.ToUpper().Contains("ESSENCE"))
													{
														list3.Add(current4);
													}
													else
													{
														if (((CurrencyReward)current4).Id.ToUpper().Contains("HEALTHPOTION"))
														{
															list3.Add(current4);
														}
														else
														{
															if (((CurrencyReward)current4).Id.ToUpper().Contains("OUTFITCURRENCY"))
															{
																list3.Add(current4);
															}
															else
															{
																if (((CurrencyReward)current4).Id.ToUpper().Contains("CHAOS"))
																{
																	list3.Add(current4);
																}
																else
																{
																	if (((CurrencyReward)current4).Id.ToUpper().Contains("EVENTCURRENCY"))
																	{
																		list3.Add(current4);
																	}
																	else
																	{
																		if (((CurrencyReward)current4).Id.ToUpper().Contains("SNK"))
																		{
																			list3.Add(current4);
																		}
																		else
																		{
																			if (((CurrencyReward)current4).Id.ToUpper().Contains("COWBOY"))
																			{
																				list3.Add(current4);
																			}
																			else
																			{
																				if (((CurrencyReward)current4).Id.ToUpper().Contains("FOX"))
																				{
																					list3.Add(current4);
																				}
																				else
																				{
																					if (((CurrencyReward)current4).Id.ToUpper().Contains("OUTFIT"))
																					{
																						list5.Add(current4);
																					}
																					else
																					{
																						list2.Add(current4);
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
											if (current4 is ShardReward)
											{
												list3.Add(current4);
											}
										}
									}
								}
							}
							else
							{
								if (current4 is TrackableItem)
								{
									list3.Add(current4);
								}
								else
								{
									if (current4 is GearTrackableItem)
									{
										list4.Add(current4);
									}
									else
									{
										if (current4 is HeroExpReward)
										{
											list2.Add(current4);
										}
										else
										{
											if (current4 is OutfitReward && ((LevelRewardData)current4).Source == Tracking.IncomeSource.Content_Creator)
											{
												list5.Add((OutfitReward)current4);
											}
											else
											{
												if (((OutfitReward)current4).Id.ToUpper().Contains("TWITCH"))
												{
													list6.Add((OutfitReward)current4);
												}
											}
										}
									}
								}
							}
						}
						if (list2.Count > 0)
						{
							TrackCurrenciesEarned(list2, current, current2, current3);
						}
						if (list3.Count > 0)
						{
							// Item tracking also receives the spent list of the same tracking
							// data.
							TrackItemsEarned(list3, current, current2, current3, data.Spent);
						}
						if (list4.Count > 0)
						{
							TrackGearsEarned(list4, current3);
						}
						if (list5.Count > 0)
						{
							TrackCCOutfitsEarned(list5, (Tracking.IncomeSource)current3);
						}
						if (list6.Count > 0)
						{
							TrackTwitchOutfitsEarned(list6, (Tracking.IncomeSource)current3);
						}
					}
				}
			}
		}

		/// <summary>
		/// Boosts count only for tower, raid and mission sources.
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
		/// Sums one group's currency rewards per type, then sends one income event with the current
		/// balances and, for non-mission, non-purchase sources, a DDNA transaction.
		/// </summary>
		private void TrackCurrenciesEarned(List<object> currencies, string transaction, string content, TrackingSource source)
		{
			int num = 0;
			int num2 = 0;
			int num3 = 0;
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
			string text = "0";
			Tracking.MissionName missionName = Tracking.MissionName.undefined;
			Tracking.MissionType missionType = Tracking.MissionType.undefined;
			foreach (object current in currencies)
			{
				isBoostApplicable = IsBoostApplicable((Tracking.IncomeSource)source);
				if (current is EnergyReward)
				{
					if (((EnergyReward)current).Id.ToUpper().Contains("PVP"))
					{
						// Energy ids containing "PVP" go into guildPointEnergy, and the plain
						// "ENERGY" id goes into pvpEnergy; the sums follow these ids, not the
						// variable names.
						guildPointEnergy += ((EnergyReward)current).GetAmount(profile, isBoostApplicable);
					}
					else
					{
						if (((EnergyReward)current).Id.ToUpper() == "ENERGY")
						{
							pvpEnergy += ((EnergyReward)current).GetAmount(profile, isBoostApplicable);
						}
					}
					// Step keeps the value of the last energy or currency reward in the group.
					step = ((EnergyReward)current).Step;
				}
				else
				{
					if (((LevelRewardData)current).Id == Currency.Type.Exp.ToString())
					{
						xp += ((LevelRewardData)current).GetAmount(profile, isBoostApplicable);
					}
					else
					{
						if (current is HeroExpReward)
						{
							heroXp += ((HeroExpReward)current).GetAmount(profile, isBoostApplicable);
						}
						else
						{
							if (current is CurrencyReward)
							{
								if (((CurrencyReward)current).Id.ToUpper() == "SOFT")
								{
									num2 += ((CurrencyReward)current).GetAmount(profile, isBoostApplicable);
								}
								else
								{
									if (((CurrencyReward)current).Id.ToUpper() == "HARD")
									{
										num += ((CurrencyReward)current).GetAmount(profile, isBoostApplicable);
									}
									else
									{
										if (((CurrencyReward)current).Id.ToUpper() == "PVP")
										{
											num3 += ((CurrencyReward)current).GetAmount(profile, isBoostApplicable);
										}
										else
										{
											if (((CurrencyReward)current).Id == "GuildCurrency")
											{
												rareDisk += ((CurrencyReward)current).GetAmount(profile, isBoostApplicable);
											}
											else
											{
												if (((CurrencyReward)current).Id == "RareMillenium")
												{
													rareShard += ((CurrencyReward)current).GetAmount(profile, isBoostApplicable);
												}
												else
												{
													if (((CurrencyReward)current).Id == "TokenCowboy")
													{
														tokenCowboy += ((CurrencyReward)current).GetAmount(profile, isBoostApplicable);
													}
													else
													{
														if (((CurrencyReward)current).Id == "TokenFox")
														{
															tokenFox += ((CurrencyReward)current).GetAmount(profile, isBoostApplicable);
														}
														else
														{
															if (((CurrencyReward)current).Id == "Scissor")
															{
																scissor += ((CurrencyReward)current).GetAmount(profile, isBoostApplicable);
															}
														}
													}
												}
											}
										}
									}
								}
								// A generic Reward source becomes Currency_Reward once any
								// currency reward is seen, and this also applies to every later
								// item in the group.
								if (source.From == Tracking.IncomeSource.Reward)
								{
									source = (TrackingSource)Tracking.IncomeSource.Currency_Reward;
								}
								step = ((CurrencyReward)current).Step;
							}
						}
					}
				}
				if (current is LevelRewardData)
				{
					// The mission lookup runs for every reward, so the last one decides the
					// mission fields. For Mission_Reward with no stored mission, the reward's own
					// mission data is used.
					this.findMission(source, out missionName, out missionType, out text);
					if (source == (TrackingSource)Tracking.IncomeSource.Mission_Reward && missionName == Tracking.MissionName.undefined)
					{
						missionType = Tracking.MissionType.Campaign;
						GetMissionInfo(((LevelRewardData)current).DifficultyGroup, ((LevelRewardData)current).LvlType, ((LevelRewardData)current).Mission, out missionName, out missionType);
					}
				}
				// TLE rewards take the content id as their event id and clear content, then skip
				// the coop check for this item.
				if (source.From == Tracking.IncomeSource.Tle_Reward || source.From == Tracking.IncomeSource.Tle_Milestone)
				{
					if (current is LevelRewardData)
					{
						text = ((LevelRewardData)current).MessageCtId;
						content = "";
						continue;
					}
				}
				if (source.From == Tracking.IncomeSource.COOP)
				{
					text = profile?.GetActiveCOOPBossEvent()?.Id;
				}
			}
			int num4 = xp + heroXp;
			// Hard currency from purchases is not reported as income here.
			if (source.From == Tracking.IncomeSource.Purchase)
			{
				num = 0;
			}
			// Nothing is sent when no tracked amount is positive.
			if (num <= 0 && num2 <= 0 && pvpEnergy <= 0 && num3 <= 0 && guildPointEnergy <= 0 && num4 <= 0 && rareDisk <= 0 && rareShard <= 0 && tokenCowboy <= 0 && tokenFox <= 0 && scissor <= 0)
			{
				return;
			}
			// Purchases that grant rare disc amounts are reported as guild purchases.
			if (source == (TrackingSource)Tracking.IncomeSource.Purchase && rareDisk > 0)
			{
				source = (TrackingSource)Tracking.IncomeSource.Guild_Purchase;
			}
			string currentTLEBoostActif = "";
			// Text "0" means no TLE event was found. Only then are the PVP or XP boost names used;
			// the soft currency boost wins regardless.
			if (isBoostApplicable)
			{
				if (num2 > 0)
				{
					currentTLEBoostActif = profile.GetCurrentTLEBoostActif(PlayerStats.Type.SoftCurrencyBoost, false);
				}
				else
				{
					if (num3 > 0 && text == "0")
					{
						currentTLEBoostActif = profile.GetCurrentTLEBoostActif(PlayerStats.Type.PvpBoost, false);
					}
					else
					{
						if (num4 > 0 && text == "0")
						{
							currentTLEBoostActif = profile.GetCurrentTLEBoostActif(PlayerStats.Type.XPBoost, false);
						}
					}
				}
			}
			if (currentTLEBoostActif != "")
			{
				text = currentTLEBoostActif;
			}
			if (text == null)
			{
				text = "";
			}
			// Inbox rewards report the content id in the event field and leave content empty.
			if (source == (TrackingSource)Tracking.IncomeSource.Inbox)
			{
				text = content;
				content = "";
			}
			int currencyAmount = profile.GetCurrencyAmount("CommonDisc");
			int currencyAmount2 = profile.GetCurrencyAmount(Currency.Type.Hard.ToString());
			int currencyAmount3 = profile.GetCurrencyAmount("RareDisc");
			int currencyAmount4 = profile.GetCurrencyAmount("RareShard");
			int currencyAmount5 = profile.GetCurrencyAmount(Currency.Type.Soft.ToString());
			int energyAmount = profile.GetEnergyAmount(Energy.Type.Energy.ToString());
			int currencyAmount6 = profile.GetCurrencyAmount(Currency.Type.Pvp.ToString());
			int energyAmount2 = profile.GetEnergyAmount(Energy.Type.EnergyPVP.ToString());
			int currencyAmount7 = profile.GetCurrencyAmount("GuildCurrency");
			int currencyAmount8 = profile.GetCurrencyAmount("RareMillenium");
			int currencyAmount9 = profile.GetCurrencyAmount("TokenCowboy");
			int currencyAmount10 = profile.GetCurrencyAmount("TokenFox");
			int currencyAmount11 = profile.GetCurrencyAmount("Scissor");
			Tracking.YesNo doubleBoostActive = (profile.IsAdRewardMultiplierActive() ? Tracking.YesNo.YES : Tracking.YesNo.NO);
			TrackCurrencyIncomes(doubleBoostActive, content, currencyAmount, "", currencyAmount2, num, (Tracking.IncomeSource)source, step, missionName, missionType, currencyAmount3, currencyAmount4, currencyAmount5, num2, energyAmount, pvpEnergy, currencyAmount6, num3, energyAmount2, guildPointEnergy, currencyAmount7, rareDisk, currencyAmount8, rareShard, currencyAmount9, tokenCowboy, currencyAmount10, tokenFox, currencyAmount11, scissor, text, transaction, num4);
			// The DDNA transaction is sent only for sources outside purchases, mission rewards and
			// raids. Any exception while building or recording it is dropped, so analytics cannot
			// interrupt the caller.
			if (source != (TrackingSource)Tracking.IncomeSource.Purchase && source != (TrackingSource)Tracking.IncomeSource.Mission_Reward && source != (TrackingSource)Tracking.IncomeSource.Mission_Chest && source != (TrackingSource)Tracking.IncomeSource.Mission_Win && source != (TrackingSource)Tracking.IncomeSource.Mission_Replay && source != (TrackingSource)Tracking.IncomeSource.Raid_Reward)
			{
				try
				{
					Product product = new Product();
					// The second product stays empty; the transaction lists only what was
					// received.
					Product product2 = new Product();
					if (num > 0)
					{
						product.AddVirtualCurrency("HARD", "PREMIUM", num);
					}
					if (num2 > 0)
					{
						product.AddVirtualCurrency("GOLD", "PREMIUM", num2);
					}
					if (pvpEnergy > 0)
					{
						product.AddVirtualCurrency("ENERGY", "PREMIUM", pvpEnergy);
					}
					if (num3 > 0)
					{
						product.AddVirtualCurrency("PVP", "PREMIUM", num3);
					}
					if (guildPointEnergy > 0)
					{
						product.AddVirtualCurrency("ENERGY_PVP", "PREMIUM", guildPointEnergy);
					}
					if (rareDisk > 0)
					{
						product.AddVirtualCurrency("GUILD_CURRENCY", "PREMIUM", rareDisk);
					}
					Transaction transaction2 = new Transaction(source.From.ToString(), "TRADE", product, product2);
					transaction2.AddParam("xp_earned", num4);
					transaction2.AddParam("missionName", missionName.ToString());
					transaction2.AddParam("mission_Type", missionType.ToString());
					transaction2.AddParam("tle_Event_ID", text);
					transaction2.AddParam("stepId", step);
					transaction2.AddParam("transactionID", transaction);
					transaction2.AddParam("userLevel", this.profile.GetPlayerLevel());
					transaction2.AddParam("userXP", this.profile.GetPlayerExpToCurrentLevel());
					transaction2.AddParam("commonDiscBalance", currencyAmount);
					transaction2.AddParam("energyBalance", energyAmount);
					transaction2.AddParam("gemBalance", currencyAmount2);
					transaction2.AddParam("goldBalance", currencyAmount5);
					transaction2.AddParam("guildCoinBalance", currencyAmount7);
					transaction2.AddParam("pvpCoinBalance", currencyAmount6);
					transaction2.AddParam("pvpEnergyBalance", energyAmount2);
					transaction2.AddParam("rareDiscBalance", currencyAmount3);
					transaction2.AddParam("rareShardBalance", currencyAmount4);
					DDNA.Instance?.RecordEvent(transaction2);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Reads the last saved mission from local storage for mission, tower floor and raid
		/// sources. Names that do not parse give None. It also sets removeSavedMission, so each
		/// call can consume the saved mission.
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
