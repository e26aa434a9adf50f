/*
 * Turns raw reward data into a display object with a RewardType, an amount and an optional gear or
 * champion preview and icon path. The main constructor classifies in three passes. First come
 * substring tests on the reward id, then a switch on the runtime class name of the data that can
 * override the first pass, and finally parsing the id itself as a RewardType name when nothing
 * matched. The InventoryBridge passed in supplies previews for gear and champions, and the profile
 * for bonus-adjusted amounts. Unless set explicitly, IsFullScreenClaim is true for every type
 * outside SimpleRewardTypes.
 */
using System;
using System.Collections.Generic;

using Game;

using UserInterface.Bridges;

namespace UserInterface.Bridges.PlayerProfile.VO
{
	public class RewardVO : VariableObject
	{
        /// <summary>
        /// Types whose claim is not shown full screen; the list is static and shared by all
        /// instances.
        /// </summary>
        public static List<RewardType> SimpleRewardTypes = new List<RewardType>()
        {
            RewardType.RefillEnergy,
            RewardType.Energy,
            RewardType.EnergyPVP,
            RewardType.SummoningStone,
            RewardType.Hard,
            RewardType.Soft,
            RewardType.PlayerXP
        };
		public string Id
		{
			get;
			set;
		}

        public RewardType Type
        {
            get;
            set;
        }

        public int Amount
        {
            get;
            set;
        }

		public int MaxAmount
		{
			get;
			set;
		}

		public GearVO GearVO
		{
			get;
			set;
		}

		public ChampionVO ChampionVO
		{
			get;
			set;
		}
		public string IconPath    
		{ 
			get; set; 
		}

		private bool? _isFullScreenClaim;
		/// <summary>
		/// An explicit value wins. Otherwise the result is recomputed from Type on each read and
		/// not stored, so it follows later changes to Type.
		/// </summary>
		public bool IsFullScreenClaim
		{
			get
			{
				if (!_isFullScreenClaim.HasValue)
				{
					return CheckIsSimpleClaim();
				}
				return _isFullScreenClaim.Value;
			}
			set
			{
				_isFullScreenClaim = value;
			}
		}

		public RewardVO ()
		{
		}

		/// <summary>
		/// Copies six fields; MaxAmount and any explicit IsFullScreenClaim value are not carried
		/// over. The GearVO and ChampionVO objects are shared with the source, not duplicated.
		/// </summary>
		public RewardVO (RewardVO reward)
		{
			Id 		 = reward.Id;
			Type 	 = reward.Type;
			Amount 	 = reward.Amount;
			GearVO   = reward.GearVO;
			ChampionVO = reward.ChampionVO;
			IconPath = reward.IconPath;
		}

		public RewardVO (LevelRewardData rawData, InventoryBridge inventoryBridge, bool isBonusAllowed = false)
		{
			if (rawData != null)
			{
				Id = rawData.Id; 

				// A reward without an id keeps its raw amount; with an id, GetAmount receives the
				// player's profile and the bonus flag.
				Amount = Id == null ? rawData.Amount : rawData.GetAmount (inventoryBridge.Profile, isBonusAllowed);

				if (Id != null)
				{
					// Boosts are checked first and return immediately, skipping the class-name
					// switch and the enum fallback. Because of this order, an id containing both
					// "boost" and "xp" becomes XpBoost, not PlayerXP. Any boost whose id lacks
					// "soft" is treated as an XP boost.
					if(Id.ToLower().Contains("boost"))
					{
						if(Id.ToLower().Contains("soft"))
						{
							Type = RewardType.GoldBoost;
							IconPath = UserInterface.Assets._loaded.icon_doubleGold;
						}
						else
						{
							Type = RewardType.XpBoost;
							IconPath = UserInterface.Assets._loaded.icon_doubleXP;
						}
						// The asset path is stored without its "_loaded/" segment.
						IconPath = IconPath.Replace("_loaded/", "");
						return;
					}
					else if(Id.ToLower().Contains("xp"))
					{
						Type = RewardType.PlayerXP;
					}
					else if(Id.ToLower().Contains("energy"))
					{
						if(Id.ToLower().Contains("pvp"))
						{
							Type = RewardType.EnergyPVP;
						}
                        else if(Id.ToLower().Contains("snk"))
                        {
                            Type = RewardType.EnergySNK;
                        }
						else
						{
							Type = RewardType.Energy;
						}
					}
					else if(Id.Contains("FullGearSet") || Id.Contains("PartialGear") || Id.Contains("GearPack"))
					{
						// Pack rewards take their items from Instances when it has entries,
						// otherwise from GetItems. Only the first item becomes a GearVO, either
						// from its concrete instance or as a preview built from its set, slot,
						// star, rarity and main stat.
						ItemPackreward packreward = rawData as ItemPackreward;
						List<LevelRewardData> items = packreward.Instances.Count > 0 ? 
                            packreward.Instances : packreward.GetItems (inventoryBridge.Profile);
						if(items != null && items.Count > 0)
						{
							GearReward rewardGear = items[0] as GearReward;
							if (rewardGear != null)
							{
								if (rewardGear.Instance != null)
								{
									GearVO = new GearVO (rewardGear.Instance);
								}
								else
								{
									GearVO = inventoryBridge.GetPreviewGear (rewardGear.GearSet, rewardGear.SlotIndex, rewardGear.Star, rewardGear.Rarity, rewardGear.MainStatsType);
								}
							}
						}

						Type = RewardType.Gear;
					}
					else if (Id.Contains ("AllMobaChampionsAvailable"))
					{
						// Ids containing "3_days" grant the free period; any other such id is
						// treated as auto-renewing.
						if(Id.Contains ("3_days"))
						{
							Type = RewardType.AllMobaChampFree;
						}
						else
						{
							Type = RewardType.AllMobaChampAutoRenewal;
						}
						IconPath = "/shop/icon_mobaPremium.png";	
					}
				}

				// Matches the exact class name of rawData, so a subclass with a different name
				// hits no case. Any case taken here overwrites a Type set by the id tests above.
				switch (rawData.GetType().Name)
				{
				case "InventoryExpansionReward":
					Type = RewardType.InventoryUpgrade;
					break;
				case "EnergyReward":
					// This PVP test is case-sensitive, unlike the lowercase test above. This icon
					// path also keeps the "_loaded/" prefix that other branches strip.
					if(rawData.Id.Contains("PVP"))
					{
						Type = RewardType.EnergyPVP;
					}
					else if(rawData.Id.ToLower().Contains("snk"))
                    {
                        Type = RewardType.EnergySNK;
                    }
					else
					{
						Type = RewardType.Energy;
					}
					IconPath = "_loaded/" + CurrencyData.GetCurrencyIconPath (Id);
					break;
				case "CurrencyReward":
					// Exact ids are matched first. The default branch then tests substrings in
					// order, so "JokerShard" is caught before the generic Shard test, which
					// excludes ids containing "SpeedShard". An unmatched id leaves Type as it was
					// before the switch.
					switch (this.Id)
					{
					case "WarToken":
						Type = RewardType.WarToken;
						break;
					case "Soft":
						Type = RewardType.Soft;
						break;
					case "Hard":
						Type = RewardType.Hard;
						break;
					case "SummoningStone":
						Type = RewardType.SummoningStone;
						break;
					case "RareStone":
						Type = RewardType.RareStone;
						break;
					case "LegendaryStone":
						Type = RewardType.LegendaryStone;
						break;
					case "FireStone":
						Type = RewardType.FireStone;
						break;
					case "WaterStone":
						Type = RewardType.WaterStone;
						break;
					case "NatureStone":
						Type = RewardType.NatureStone;
						break;
					case "LightDarkStone":
						Type = RewardType.LightDarkStone;
						break;
					case "LegendaryLightDarkStone":
						Type = RewardType.LegendaryLightDarkStone;
						break;
					case "Pvp":
						Type = RewardType.PvpCurrency;
						break;
					case "HealthPotion":
						Type = RewardType.HealthPotion;
						break;
					case "GuildCurrency":
						Type = RewardType.GuildCurrency;
						break;
					case "OutfitCurrency":
					case "OutfitCurrencyRare1":
					case "OutfitCurrencyPremium":
						Type = RewardType.OutfitCurrency;
						break;
					case "ChaosOrb":
						Type = RewardType.ChaosOrb;
						break;
					case "JokerShard":
						Type = RewardType.JokerShard;
						break;
					case "ChaosOrbShard":
						    Type = RewardType.ChaosOrbShard;
						break;
                    default:
                        if(Id.Contains("JokerShard"))
                        {
                            Type = RewardType.JokerShard;
                        }
                        else if (Id.Contains("Shard") && !Id.Contains("SpeedShard"))
                        {
                            Type = RewardType.Shard; 
                        }
                        else if (Id.Contains("Essence"))
                        {
                            Type = RewardType.Essence;
                        }
                        else if (Id.Contains("EventCurrency"))
                        {
                            Type = RewardType.EventCurrency;
                        }
                        break;
					}
					// The icon is looked up for every currency, whether or not a type was found.
					IconPath = CurrencyData.GetCurrencyIconPath (Id);
					break;
				case "ExpReward":
					Type = RewardType.PlayerXP;
					IconPath = UserInterface.Assets._loaded.icon_xp.Replace("_loaded/", "");
					break;
				case "HeroReward":
					HeroReward rewardChampion = rawData as HeroReward;
					// The preview champion's star and level are then replaced with those granted
					// by the reward.
					ChampionVO    = inventoryBridge.GetPreviewChampion(Id);
					ChampionVO.Star   = rewardChampion.Star;
                    ChampionVO.Level  = rewardChampion.Level;
                    Type   = RewardType.Champion;
					break;
				case "RolledGearReward":
					RolledGearReward rewardRolledGear = rawData as RolledGearReward;
					GearVO 		  = new GearVO (rewardRolledGear.gearInstance);
					Type 		  = RewardType.Gear;
					break;
				case "ShardReward":
					Type = RewardType.ChampionShards;
					break;
				case "OutfitReward":
					Type 		= RewardType.ChampionOutfit;
					// The preview id joins the part of Id before the first underscore with the
					// lowercased element name. For example, Id "hero_skin" with an element named
					// Fire gives "hero_fire".
					ChampionVO 	= inventoryBridge.GetPreviewChampion(Id.Split('_')[0] + "_" + ((OutfitReward)rawData).Element.ToString().ToLower());
					break;
				case "GearReward":
					GearReward rewardGear = rawData as GearReward;
					if (rewardGear.Instance != null)
					{
						GearVO = new GearVO (rewardGear.Instance);
					}
					else
					{
						// Without a concrete instance, the preview gear is built from the
						// GearReward itself.
						GearVO = inventoryBridge.GetPreviewGear (rewardGear);
					}
					Type = RewardType.Gear;
					break;
				}

                // try to detect the type of reward by using the reward ID. Is useful for Flash offers.
                if(Type == RewardType.None)
                {
                    RewardType customType = RewardType.None;
                    // This overload of Enum.TryParse is case-sensitive and also accepts numeric
                    // strings, so an id like "5" maps to the enum value 5.
                    Enum.TryParse(Id, out customType);
                    if(customType != RewardType.None)
                    {
                        Type = customType;
                    }
                }

			}
		}

		private bool CheckIsSimpleClaim()
		{
			// Returns true when Type is not in SimpleRewardTypes, which is the default
			// IsFullScreenClaim result.
			return !SimpleRewardTypes.Contains(Type);
		}
	}
}
