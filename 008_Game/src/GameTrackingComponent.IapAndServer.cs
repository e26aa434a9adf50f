/*
 * Builds the purchase parameters that a native in-app-purchase callback asks for, and records a
 * matching transaction event with the analytics SDK. GetIapGameParameters reads the bought-item
 * JSON twice. The first pass sums the hard currency granted, which it reports in the returned
 * JSON. The second pass, inside a try, fills the virtual and real currency products, store
 * receipts, payment country and current balances. GetCategoryItem supplies item categories for
 * that second pass. The remaining handlers pass guild and ad-reward events on to tracking methods,
 * and on the server they wire multiplayer and currency events according to the server config
 * flags.
 */
using System;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;
using Ixtarex.Engine.Mvc;
using Ixtarex.Util;
using System.Linq;
using Ixtarex.DeltaDNA;
using Newtonsoft.Json;
using Game.Tracking;
using Ixtarex;

namespace Game
{
	public partial class GameTrackingComponent : TrackingComponent
	{
		/// <summary>
		/// Called from native code through a P/Invoke callback, so the result goes back as a native
		/// string. The string is "{}" when there is no world or profile; otherwise it is a JSON
		/// object with the purchase location, the hard currency balance including this purchase,
		/// the hard currency earned and the player level.
		/// </summary>
		[MonoTouch.MonoPInvokeCallback (typeof(TrackingManager.GetIapGameParametersFunction))]
		static IntPtr GetIapGameParameters (bool isBundle, string boughtJson)
		{
			World world = GameApplication.Instance.World;
			PlayerProfileComponent profileComponent = world?.GetProfileComponent ();
			int bonusSoft = 0;
			if (boughtJson != null) {
				// A bundle's "bundle" value may be an array of {item, quantity} entries or a
				// single entry object.
				var items = Json.Load (boughtJson);

				if (isBundle && items ["bundle"] != null) {
					var jsonArray = items ["bundle"] as JArray;
					// A lone bundle entry is wrapped in a one-element array so the same Where/Sum
					// queries work for both shapes.
					if (jsonArray == null) {
						jsonArray = new JArray ();
						jsonArray.Add (items ["bundle"] as JObject);
					}
					// Sums every Hard entry, so
					// [{item:"Hard",quantity:50},{item:"Hard",quantity:20}] gives 70.
					bonusSoft = jsonArray.Where (x => x.Value<string> ("item") == Currency.Type.Hard.ToString ()).Sum (x => x.Value<int> ("quantity"));
					jsonArray.Where (x => x.Value<string> ("item") == Currency.Type.Soft.ToString ()).Sum (x => x.Value<int> ("quantity"));
					jsonArray.Where (x => x.Value<string> ("item") == Currency.Type.Essence.ToString ()).Sum (x => x.Value<int> ("quantity"));
					jsonArray.Where (x => x.Value<string> ("item") == Currency.Type.Pvp.ToString ()).Sum (x => x.Value<int> ("quantity"));
					jsonArray.Where (x => x.Value<string> ("item") == "Energy").Sum (x => x.Value<int> ("quantity"));
				} else if (items is JObject) {
					// In a single-item purchase, only Hard sets the hard currency earned; Soft,
					// Energy and any other item leave it at 0.
					var itemType = items.Value<string> ("item");
					if (itemType == Currency.Type.Hard.ToString ()) {
						bonusSoft = items.Value<int> ("quantity");
					} else if (itemType == Currency.Type.Soft.ToString ()) {
						bonusSoft = 0;
						items.Value<int> ("quantity");
					} else if (itemType == "Energy") {
						bonusSoft = 0;
						items.Value<int> ("quantity");
					}
				}
			}

			// Without a profile, no transaction event is recorded and "{}" is returned.
			if (profileComponent != null) {
				var screen = CurrentScreen;

				// Set default value when getting screen info failed
				if (screen == Game.Tracking.Screen.Void) {
					screen = Game.Tracking.Screen.Shop_Premium;
				}

				// The screen goes in as its integer value; with a balance of 100 and 70 bought,
				// hard_currency_balance is 170 and hard_currency_earned is 70.
				var jsonstring = "{\"purchase_location\": " + ((int)screen).ToString () + ",\"hard_currency_balance\": " + (profileComponent.GetCurrencyAmount (Currency.Type.Hard.ToString ()) + bonusSoft) + ",\"hard_currency_earned\": " + bonusSoft + ",\"progress_index\": " + profileComponent.GetPlayerLevel () + "}";
				if (boughtJson != null) {
					// Any exception while building or recording the event, such as a missing key,
					// is swallowed; the event is dropped and the JSON string is still returned.
					try {
						var items = Json.Load (boughtJson);
						var ev = new GameEvent ("transaction");

						// rvc gathers the virtual currencies and items the player gets, and iap
						// holds the real-money price; they are passed to the Transaction as the
						// received and spent products.
						var rvc = new Product ();
						var iap = new Product ();

						var hcCost = 0;
						var scCost = 0;
						var hsCost = 0;
						var shCost = 0;
						var stCost = 0;

						if (isBundle && items ["bundle"] != null) {
							var jsonArray = items ["bundle"] as JArray;
							if (jsonArray == null) {
								jsonArray = new JArray ();
								jsonArray.Add (items ["bundle"] as JObject);
							}
							hcCost = jsonArray.Where (x => x.Value<string> ("item") == Currency.Type.Hard.ToString ()).Sum (x => x.Value<int> ("quantity"));
							scCost = jsonArray.Where (x => x.Value<string> ("item") == Currency.Type.Soft.ToString ()).Sum (x => x.Value<int> ("quantity"));
							hsCost = jsonArray.Where (x => x.Value<string> ("item") == Currency.Type.Essence.ToString ()).Sum (x => x.Value<int> ("quantity"));
							shCost = jsonArray.Where (x => x.Value<string> ("item") == Currency.Type.Pvp.ToString ()).Sum (x => x.Value<int> ("quantity"));
							stCost = jsonArray.Where (x => x.Value<string> ("item") == "Energy").Sum (x => x.Value<int> ("quantity"));

							// For bundles, a currency is added only when its summed quantity is
							// positive, so absent currencies are left out of the event.
							if (hcCost > 0) {
								rvc.AddVirtualCurrency ("HARD", "PREMIUM", hcCost);
							}
							if (scCost > 0) {
								rvc.AddVirtualCurrency ("GOLD", "PREMIUM", scCost);
							}
							if (hsCost > 0) {
								rvc.AddVirtualCurrency ("SOCIAL", "PREMIUM", hsCost);
							}
							if (shCost > 0) {
								rvc.AddVirtualCurrency ("PVP", "PREMIUM", shCost);
							}
							if (stCost > 0) {
								rvc.AddVirtualCurrency ("ENERGY", "PREMIUM", stCost);
							}
							// Each bundle entry must have both "item" and "quantity" properties; a
							// missing one dereferences null, which the surrounding catch absorbs.
							foreach (JToken i in jsonArray.Children()) {
								// Find first element named "item".
								var itemProperty = i.Children<JProperty> ();
                                var name = itemProperty.FirstOrDefault(x=> x.Name == "item").Value.ToString();
								var count = itemProperty.FirstOrDefault (x => x.Name == "quantity").Value.ToObject<int>();
								var category = GetCategoryItem (name);

                                // The two SNK names are reported under ItemName identifiers, and
                                // the plain currency names are skipped because the sums above
                                // already added them as virtual currency.
                                if (name.ToString() == "EnergySNK") {
                                    rvc.AddItem(ItemName.Stamina.ToString(), category, count);
                                } else if (name.ToString() == "HardSNK") {
                                    rvc.AddItem(ItemName.Gems.ToString(), category, count);
                                } else if(name.ToString() == Currency.Type.Hard.ToString ()){

                                } else if(name.ToString() == Currency.Type.Soft.ToString ()){

                                } else if(name.ToString() == Currency.Type.Essence.ToString ()){

                                } else if(name.ToString() == Currency.Type.Pvp.ToString ()){

                                } else if(name.ToString() == "Energy"){

                                } else {
                                    // Any other item is reported under its own name with the
                                    // category derived from it.
                                    rvc.AddItem(name, category, count);
                                }
							}
						} else if (items is JObject) {
							// A single-item purchase adds all five virtual currency entries even
							// when their amount is 0; an unrecognised item type leaves every
							// amount at 0.
							var itemType = items.Value<string> ("item");
							if (itemType == Currency.Type.Hard.ToString ()) {
								hcCost = items.Value<int> ("quantity");
								scCost = 0;
							} else if (itemType == Currency.Type.Soft.ToString ()) {
								hcCost = 0;
								scCost = items.Value<int> ("quantity");
							} else if (itemType == "Energy") {
								hcCost = 0;
								stCost = items.Value<int> ("quantity");
							}
							rvc.AddVirtualCurrency ("HARD", "PREMIUM", hcCost);
							rvc.AddVirtualCurrency ("GOLD", "PREMIUM", scCost);
							rvc.AddVirtualCurrency ("ENERGY", "PREMIUM", hsCost);
							rvc.AddVirtualCurrency ("PVP", "PREMIUM", shCost);
							rvc.AddVirtualCurrency ("ENERGY_PVP", "PREMIUM", stCost);
						}
						string sterlingCurrencyCode = items ["content_currency_code"].ToString ();
						decimal sterlingCost = items ["price"].ToObject<decimal> ();

						// The store price is converted through Product.ConvertCurrency for the
						// given currency code before it is set as the real currency.
						iap.SetRealCurrency (sterlingCurrencyCode, Product.ConvertCurrency (sterlingCurrencyCode, sterlingCost));

						// Record a transaction event with the purchase information and current balances
						var transaction = new Transaction ("IAP", "PURCHASE", rvc, iap);
						transaction.AddParam ("productID", items ["content_id"].ToString ());
						transaction.AddParam ("purchase_location", screen.ToString ());
						// The receipt fields read depend on the platform: Android sends a
						// certificate and signature without a transaction ID, while the other
						// branches send a transaction ID and certificate, and Linux and WinPhone
						// share the WIN server tag.
						switch (PlatformInfo.CurrentPlatform) {
						case PlatformInfo.PlatformType.IOS:
							transaction.AddParam ("transactionID", items ["original_transaction_identifier"].ToString ());
							transaction.AddParam ("transactionReceipt", items ["original_transaction_receipt"].ToString ());
							transaction.AddParam ("transactionServer", "APPLE");
							break;
						case PlatformInfo.PlatformType.Android:
							transaction.AddParam ("transactionReceipt", items ["store_certificate"].ToString ());
							transaction.AddParam ("transactionReceiptSignature", items ["store_signature"].ToString ());
							transaction.AddParam ("transactionServer", "GOOGLE");
							break;
						case PlatformInfo.PlatformType.Steam:
							transaction.AddParam ("transactionID", items ["transaction_id"].ToString ());
							transaction.AddParam ("transactionReceipt", items ["store_certificate"].ToString ());
							transaction.AddParam ("transactionServer", "VALVE");
							break;
						case PlatformInfo.PlatformType.WIN:
							transaction.AddParam ("transactionID", items ["transaction_id"].ToString ());
							transaction.AddParam ("transactionReceipt", items ["store_certificate"].ToString ());
							transaction.AddParam ("transactionServer", "WINDOWS");
							break;
						case PlatformInfo.PlatformType.WinPhone:
							transaction.AddParam ("transactionID", items ["transaction_id"].ToString ());
							transaction.AddParam ("transactionReceipt", items ["store_certificate"].ToString ());
							transaction.AddParam ("transactionServer", "WINDOWS");
							break;
						case PlatformInfo.PlatformType.Linux:
							transaction.AddParam ("transactionID", items ["transaction_id"].ToString ());
							transaction.AddParam ("transactionReceipt", items ["store_certificate"].ToString ());
							transaction.AddParam ("transactionServer", "WINDOWS");
							break;
						default:
							transaction.AddParam ("transactionID", items ["transaction_id"].ToString ());
							transaction.AddParam ("transactionReceipt", items ["store_certificate"].ToString ());
							transaction.AddParam ("transactionServer", "UNKNOWN");
							break;
						}
						var countryCode = items ["country_code"].ToString ();
						// Takes the text before '@', then the text after the first '_'. For
						// example, "en_US@currency=USD" gives "US". A code without '@' makes
						// Substring throw, and the catch then skips the event.
						var countryTemp = countryCode.Substring (0, countryCode.IndexOf ('@')).Substring (countryCode.IndexOf ('_') + 1);
						// A script or region subtag keeps only the part after the first dash, so
						// "zh_Hans-CN@..." gives "CN".
						if (countryTemp.Contains ('-')) {
							var countryVals = countryTemp.Split ('-');
							if (countryVals.Length > 1)
								countryTemp = countryVals [1].ToString ();
						}
						if (string.IsNullOrEmpty (countryTemp)) {
							countryTemp = "";
						}
						transaction.AddParam ("paymentCountry", countryTemp.ToUpper ());
						// Balances are read from the profile at the moment of the callback and are
						// sent alongside the purchase.
						transaction.AddParam ("userLevel", profileComponent.GetPlayerLevel ());
						transaction.AddParam ("userScore", 0);
						transaction.AddParam ("userXP", profileComponent.GetPlayerExpToCurrentLevel ());
						transaction.AddParam ("commonDiscBalance", profileComponent.GetCurrencyAmount ("CommonDisc"));
						transaction.AddParam ("energyBalance", profileComponent.GetEnergyAmount ("ENERGY"));
						transaction.AddParam ("gemBalance", profileComponent.GetCurrencyAmount (Currency.Type.Hard.ToString ()));
						transaction.AddParam ("goldBalance", profileComponent.GetCurrencyAmount (Currency.Type.Soft.ToString ()));
						transaction.AddParam ("guildCoinBalance", profileComponent.GetCurrencyAmount ("GuildEssencePoint"));
						transaction.AddParam ("pvpCoinBalance", profileComponent.GetCurrencyAmount ("PvpCoin"));
						transaction.AddParam ("pvpEnergyBalance", profileComponent.GetEnergyAmount ("PVP_ENERGY"));
						transaction.AddParam ("rareDiscBalance", profileComponent.GetCurrencyAmount ("RareDisc"));
						transaction.AddParam ("rareShardBalance", profileComponent.GetCurrencyAmount ("RareShard"));
						// Nothing is recorded when no analytics instance exists.
						DDNA.Instance?.RecordEvent (transaction);
					} catch (Exception) {
					}
				}
				return MoreMarshal.CreateNativeString (jsonstring);
			}
			return MoreMarshal.CreateNativeString ("{}");
		}

		/// <summary>
		/// Maps an item name to an analytics category by case-insensitive substring tests. The
		/// tests run in order and the first match wins, so "DailyBoostPack" becomes BOOST rather
		/// than DAILY. A name that matches none of them yields "0".
		/// </summary>
		static string GetCategoryItem(string name){
			var category = "0";
			var tempName = name.ToLower ();

			if (tempName.Contains ("boost")) {
				category = "BOOST";
			} else if (tempName.Contains ("daily")) {
				category = "DAILY";
			} else if (tempName.Contains ("stone") || tempName.Contains ("shard") || tempName.Contains ("essence")) {
				category = "CURRENCY";
			} else if (tempName.Contains ("champion")) {
				category = "CHAMPION";
			} else if (tempName.Contains ("gacha")) {
				category = "GACHA";
			} else if (tempName.ToLower ().Contains ("eventcurrency")) {
				category = "CURRENCY";
			}
			return category;
		}

		/// <summary>
		/// Forwards guild events to TrackGuildInteraction, with a missing subject player sent as
		/// "0" and privacy sent as 1 or 0. A CREATE_GUILD event is dropped while the clan has
		/// exactly one member.
		/// </summary>
		private void OnGuildInteraction (object sender, GameClanComponent.GuildInteractionArgs e)
		{
			var subjectPlayer = e.SubjectPlayer;
			if (e.SubjectPlayer == null) {
				subjectPlayer = "0";
			}
			if (e.GuildAction == Game.Tracking.GuildAction.CREATE_GUILD && clanCmp != null && clanCmp.Clan.MemberCount == 1) {
				return;
			}
			TrackGuildInteraction (
				e.BattleRating,
				e.MinBREdited,
				e.GuildAction,
				e.GuildLevel,
				e.GuildName,
				e.rank,
				e.GuildTag,
				e.CurrentXP,
				e.GuildXpEarned,
				e.GuildXpSpent,
				e.IsPrivate ? 1 : 0,
				e.GuildMembers,
				e.NewRank,
				e.MinLevelPlayerEdited,
				subjectPlayer
			);
		}

		/// <summary>
		/// Only the Refresh_BlackMarket and Skip_Challenger ad placements are tracked, and every
		/// other placement is ignored.
		/// </summary>
		private void OnAdsRewardReceived (object sender, string placement)
		{
			if (placement == "Refresh_BlackMarket" || placement == "Skip_Challenger") {
				long hardCurrencyPvpId = profile.GetCurrencyAmount (Currency.Type.Pvp.ToString ());
				long senseId = profile.GetCurrencyAmount (Currency.Type.Essence.ToString ());
				long energyId = profile.GetEnergyAmount (Energy.Type.Energy.ToString ());
				long pvpEnergyId = profile.GetEnergyAmount (Energy.Type.EnergyPVP.ToString ());
				long goldId = profile.GetCurrencyAmount (Currency.Type.Soft.ToString ());
				long hCurrencyHardId = profile.GetCurrencyAmount (Currency.Type.Hard.ToString ());
				long guildPvpCoinId = profile.GetCurrencyAmount ("GuildEssencePoint");
				long eventPointId = profile.GetCurrencyAmount ("EventCurrency");
				long commonDisc = profile.GetCurrencyAmount ("CommonDisc");
				long rareDisc = profile.GetCurrencyAmount ("RareDisc");
				long rareShard = profile.GetCurrencyAmount ("RareShard");
				var item = ItemName.Refresh_BlackMarket;
				// The placement selects the ItemName passed to TrackItemIncomes.
				if (placement == "Skip_Challenger") {
					item = ItemName.Skip_Challenger;
				}
				// The reward is reported as a Shop_Service income: the chosen item is followed by
				// five ItemName.undefined slots, and the other fields are zero, default or empty.
				TrackItemIncomes (
					"",
					default (IncomeCriteria),
					IncomeSource.Shop_Service,
					0,
					1,
					0,
					0,
					0,
					0,
					0,
					item,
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
					default (MissionName),
					default (MissionType),
					"",
					"",
					""
				);
			}
		}

		#region Server Methods

		/// <summary>
		/// Sets up server-side tracking. The editor turns server tracking off and returns before
		/// anything is subscribed.
		/// </summary>
		protected void OnStartServer ()
		{
			var settingsCmp = (World.Server as GameServerComponent)?.CrmSettings;
			// The client id is stored before the editor check, so it is set in every case.
			serverClientId = GameApplication.Instance.ClientId;

			if (MainLoop.IsEditor) {
				DisableServerTracking = true;
				return;
			}

			// A config that has already arrived is applied at once, so its DisableServerTracking
			// flag takes effect before the check below. A config that arrives later only updates
			// the flags, and the subscriptions made here stay in place.
			if (settingsCmp != null) {
				if (settingsCmp.GameParameters != null) // Callback already fired
					OnServerConfigReceived (null, settingsCmp.GameParameters);
				else
					settingsCmp.ServerConfigReceived += OnServerConfigReceived;
			}

			if (!DisableServerTracking) {
				multiCmp = World.GetGlobalComponent<MultiplayerComponent> ();
				if (multiCmp != null) {
					multiCmp.StartGSMatchMakingEvent += Gameplay_GameMatchStartedServerHandler;
					multiCmp.OnTrackCharacterDeathEvent += Gameplay_GameMatchInteractionServerHandler;
					multiCmp.OnTrackProgressionDeathEvent += Gameplay_GameProgressionServerHandler;
					multiCmp.OnTrackProgressionDisconnectEvent += Gameplay_GameProgressionDisconnectServerHandler;
					multiCmp.EndGSEndFightEvent += Gameplay_GameEndMatchServerHandler;

					// The start-of-game currency hook is added only when the mode is MOBA at this
					// moment, while the end handler is added in every mode.
					if (multiCmp.GetMultiplayerGameMode () == GameMode.MOBA) {
						multiCmp.OnStartMultiplayerGame += OnStartListenMOBAGame;
					}
					multiCmp.OnEndMultiplayerGame += OnEndListenMobaGame;
				}
			}
		}

		/// <summary>
		/// Detaches the currency handlers from every human player with a profile, mirroring
		/// OnStartListenMOBAGame, and acts only when running as server.
		/// </summary>
		void OnEndListenMobaGame (object sender, EventArgs e)
		{
			if (multiCmp != null && SceneExtentions.IsServer (World)) {
				foreach (PlayerComponent player in multiCmp.Players) {
					if (!player.IsBot && player.Profile != null) {
						player.Profile.OnCurrencyReceived -= Profile_OnCurrencyReceived;
						player.Profile.OnCurrencySpent -= Profile_OnCurrencySpent;
					}
				}
			}
		}

		/// <summary>
		/// On the server, attaches currency received and spent handlers to each non-bot player that
		/// has a profile, for the duration of the game.
		/// </summary>
		void OnStartListenMOBAGame (object sender, EventArgs e)
		{
			if (multiCmp != null && SceneExtentions.IsServer (World)) {
				foreach (PlayerComponent player in multiCmp.Players) {
					if (!player.IsBot && player.Profile != null) {
						player.Profile.OnCurrencyReceived += Profile_OnCurrencyReceived;
						player.Profile.OnCurrencySpent += Profile_OnCurrencySpent;
					}
				}
			}
		}

		/// <summary>
		/// Applies tracking flags from the server config; sender is null when OnStartServer calls
		/// this directly.
		/// </summary>
		protected void OnServerConfigReceived (object sender, JObject config)
		{
			// A missing DisableServerTracking key resets the flag to false, while the other three
			// keys keep their current values when absent.
			DisableServerTracking = config.Value<bool?> ("DisableServerTracking") == true;
			DisableServerTrackingKills = config.Value<bool?> ("DisableServerTrackingKills") ?? DisableServerTrackingKills;
			DisableServerTrackingCaptures = config.Value<bool?> ("DisableServerTrackingCaptures") ?? DisableServerTrackingCaptures;
			SamplingPercentage = config.Value<int?> ("TrackingSamplingPercentage") ?? SamplingPercentage;
		}

		#endregion
	}
}
