/*
 * Shows a pop-up listing one cascade of shop offers and runs the purchase flow for whichever offer
 * the player picks. OnPush stores the parameter whose CascadeId chooses the offer group, and
 * OnFocusIn reloads the shop bridge before RefreshData sets the countdown and item count. The list
 * binds each row through ShopItemDataHandler and routes taps to OnItemPurchaseHandler, which
 * checks limits and asks for confirmation. On confirmation a "ShopPurchase" throbber transaction
 * begins, and ItemPurchaseCallback or one of the follow-up handlers ends it. The selected item,
 * the rewards and the delayed-alert flag are fields shared across these asynchronous steps.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Inbox;
using UserInterface.Menus.Shop.Data;
using UserInterface.Utilities;

namespace UserInterface.Menus.Shop.Controls
{
	public class ShopMultipleOfferPopUp : PopUpMenu
	{
		/// <summary>
		/// Set when an in-app purchase delivered to the inbox schedules a delayed success alert;
		/// OnPackPurchasedHanlder acts only while it is true and then clears it.
		/// </summary>
		private bool _popUpShown;

		/// <summary>
		/// Rewards from the latest successful purchase, handed to the Rewards menu by
		/// ItemPurchasedConfirmationHandler and then reset to null.
		/// </summary>
		private List<RewardVO> _purchasedRewards;

		/// <summary>
		/// The row and its data chosen in OnItemPurchaseHandler, read later by the confirm handler
		/// and the purchase callbacks; a later tap overwrites both, so the callbacks act on the
		/// most recent selection.
		/// </summary>
		private ShopItemView _targetItem;

		private ShopItemVO _targetItemVo;

		/// <summary>
		/// Taken from the push parameter; while it is null or has an empty CascadeId, RefreshData
		/// leaves the list and timer untouched.
		/// </summary>
		private ShopCascadingOfferPopUpParam _param;

		private ShopBridge _shopBridge;

		private TimerText mc_timer;

		private TextBase tf_title;

		private TextBase tf_desc;

		private ScrollableListBase list_shop;

		private CloseButton btn_close;

		public ShopMultipleOfferPopUp()
		{
			base.Name = "menu_shopCascadingOffer";
			base.BlockerAlpha = 0.9f;
		}

		protected override void Init()
		{
			base.Init();
			this.tf_title = new TextBase();
			this.tf_title.Name = "tf_title";
			this.tf_title.Width = 1024f;
			this.tf_title.X = 512f;
			this.tf_title.Y = 115f;
			this.tf_title.FontName = "BebasNeue";
			this.tf_title.FontSize = 100;
			this.tf_title.StringID = "menu.main_popup_starter_packs_special_offer";
			this.tf_title.Filters = TextColors.LightSkyBlueShadowLarge;
			this.mc_content.AddChild(this.tf_title);
			this.tf_desc = new TextBase();
			this.tf_desc.Name = "tf_desc";
			this.tf_desc.Width = 1024f;
			this.tf_desc.X = 512f;
			this.tf_desc.Y = 185f;
			this.tf_desc.FontName = "Roboto";
			this.tf_desc.FontSize = 35;
			this.tf_desc.TextColor = 9869556u;
			this.tf_desc.StringID = "menu.main_popup_bundle_multiple_description";
			this.mc_content.AddChild(this.tf_desc);
			this.mc_timer = new TimerText();
			this.mc_timer.Name = "mc_timer";
			this.mc_timer.X = 60f;
			this.mc_timer.Y = 130f;
			this.mc_timer.Textfield.TextColor = 9869556u;
			this.mc_timer.Textfield.FontName = "Roboto";
			this.mc_timer.Textfield.FontSize = 30;
			// The trailing space keeps the localized prefix apart from the time digits that follow
			// it.
			this.mc_timer.Prefix = LocalizationManager.FromStringID("menu.main_left") + " ";
			this.mc_timer.IsRewinding = true;
			// Stays stopped until RefreshData finds a promotion end date in the future.
			this.mc_timer.Stop();
			this.mc_content.AddChild(this.mc_timer);
			// The content rectangle spans far to both sides of zero horizontally, while the mask
			// limits the visible window to 2005 by 910.
			Rectangle rect = new Rectangle(-8192f, 0f, 16384f, 910f);
			Rectangle mask = new Rectangle(0f, 0f, 2005f, 910f);
			this.list_shop = new ScrollableListBase(default(ListStrategies), typeof(ShopCascadingItemView), rect, mask, 1f, 1, 0f, 150f, manualScroll: false, 0.0001f, 0.1f, 0.75f, 20f);
			this.list_shop.Name = "list_shop";
			this.list_shop.X = 56f;
			this.list_shop.Y = 258f;
			this.mc_content.AddChild(this.list_shop);
			this.btn_close = new CloseButton();
			this.btn_close.Name = "btn_close";
			this.btn_close.ScaleX = 1.15f;
			this.btn_close.ScaleY = 1.15f;
			this.btn_close.X = 1950f;
			this.btn_close.Y = 90f;
			// The close handler plays its own back sound, so clearing the button's touch sound
			// avoids playing two sounds.
			this.btn_close.SfxTouchEnd = null;
			this.mc_content.AddChild(this.btn_close);
			this._shopBridge = Root.GetBridge<ShopBridge>();
			base.UseDefaultAnimation = false;
		}

		protected override void Destroy()
		{
			base.Destroy();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			// Handlers are attached only while focused and detached in UnregisterFocusedListeners,
			// so a hidden pop-up never reacts to list or button events.
			this.list_shop.ItemData += ShopItemDataHandler;
			this.btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			this.list_shop.ItemData -= ShopItemDataHandler;
			this.btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			// A missing or wrongly typed parameter keeps whatever _param was stored before.
			if (e.Param != null && e.Param is ShopCascadingOfferPopUpParam)
			{
				this._param = (e.Param as ShopCascadingOfferPopUpParam);
			}
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// The bridge is refreshed before RefreshData so the cascade items it reads are
			// current; otherwise only scrolling resumes, undoing the BlockScrolling done when a
			// purchase was confirmed.
			if (!this.IsDataUpToDate)
			{
				this._shopBridge.Refresh();
				this.RefreshData();
				this.IsDataUpToDate = true;
			}
			else
			{
				this.list_shop.ResumeScrolling();
			}
		}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.OnFocusOut(sender, e);
		}

		/// <summary>
		/// Binds a list row to entry e.ItemIndex of the cascade's first group, whose size
		/// RefreshData used as ItemCount, and makes the row report purchases back to this pop-up.
		/// </summary>
		private void ShopItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			ShopCascadingItemView shopCascadingItemView = e.DisplayItem as ShopCascadingItemView;
			shopCascadingItemView.ItemVO = this._shopBridge.ShopCascadeItems[this._param.CascadeId].First()[e.ItemIndex];
			shopCascadingItemView.RefreshDisplay(Root);
			// Every row is flagged as the last item, whatever its index.
			shopCascadingItemView.IsLastItem = true;
			shopCascadingItemView.OnItemPurchase = OnItemPurchaseHandler;
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_back");
			base.MenuStack.Pop();
		}

		/// <summary>
		/// Checks run in order: real-money items are refused while the multiplayer state is at or
		/// past QueueStart, then items containing a champion are refused when the hero count has
		/// reached MaxHeroes. Free items are bought at once with no confirmation. Outfits get an
		/// outfit-specific alert, and every other item gets a priced confirmation. Each
		/// confirmation route ends in OnPurchaseConfirmHandler.
		/// </summary>
		public void OnItemPurchaseHandler(ShopItemView item)
		{
			if (item.ItemVO.Currency == "RealMoney" && Root.GetBridge<MultiplayerBridge>().CurrentMobaState >= MobaStates.QueueStart)
			{
				Root.GetControl<GenericAlert>().Alert("coop.error_not_while_queued_body", "coop.error_not_while_queued_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, showCancelButton: false);
				return;
			}
			if (item.ItemVO.Type == ShopItemViewTypes.Champion || (item.ItemVO.BundleItems != null && item.ItemVO.BundleItems.Exists((ShopBundleItemVO x) => x.Type == ShopItemViewTypes.Champion)))
			{
				if (Root.Profile.Heroes.Count >= Root.Profile.MaxHeroes)
				{
					Root.ChampionInventoryFullAlert();
					return;
				}
			}
			this._targetItem = item;
			this._targetItemVo = item.ItemVO;
			if (this._targetItemVo.Currency == "Free")
			{
				this._shopBridge.PurchaseItem(this._targetItemVo, ItemPurchaseCallback);
				return;
			}
			if (this._targetItemVo.Type == ShopItemViewTypes.ChampionOutfit)
			{
				Game.OutfitData outfitData = base.Root.Stage.World.GetGlobalComponent<OutfitDataComponent>().GetOutfitData(this._targetItemVo.DisplayOutfitId);
				if (outfitData != null)
				{
					// The element enum name is lowercased to build its string id, and the outfit's
					// name id with "_family" appended fills the body.
					string elementName = LocalizationManager.FromStringID("menu.common_element_" + this._targetItemVo.SelectedOutfitElement.ToString().ToLower());
					string body = LocalizationManager.ParseStringID("menu.shop_outfits_popup_confirm_single_body", elementName, outfitData.NameLocID + "_family");
					Root.GetControl<GenericAlert>().Alert(body, "menu.shop_outfits_popup_confirm_single_title", "menu.common_btn_ok", "menu.common_btn_cancel", OnPurchaseConfirmHandler, showCancelButton: true);
					return;
				}
			}
			else
			{
				string statNameById;
				// Event currencies take their display name from the profile, and other currencies
				// from CurrencyData.
				if (this._targetItem.ItemCurrency.Contains("EventCurrency"))
				{
					statNameById = Root.Profile.GetEventCurrencyName(this._targetItem.ItemCurrency);
				}
				else
				{
					statNameById = CurrencyData.GetCurrencyLocId(this._targetItem.ItemCurrency);
				}
				string currencyName;
				string itemCost = TextUtilities.FormatNumber(this._targetItem.ItemCost, 3, 2, 2);
				// Real-money items show the store's display price in place of the formatted cost,
				// with an empty currency name and icon.
				if (this._targetItemVo.Currency == "RealMoney")
				{
					itemCost = LocalizationManager.ApplyFontAsLengthEncode(_shopBridge.GetDisplayPrice(this._targetItemVo.ID));
					currencyName = "";
				}
				else
				{
					currencyName = ((!string.IsNullOrEmpty(statNameById)) ? LocalizationManager.FromStringID(statNameById) : "");
				}
				string currencyIcon = (this._targetItem.ItemVO.Currency == "RealMoney") ? "" : CurrencyData.GetCurrencyLocIcon(this._targetItemVo.Currency);
				if (string.IsNullOrEmpty(itemCost))
				{
					itemCost = "";
				}
				if (string.IsNullOrEmpty(this._targetItemVo.ItemTitle))
				{
					this._targetItemVo.ItemTitle = "";
				}
				string body = LocalizationManager.ParseStringID("menu.purchase_confirmation_body", new Dictionary<string, object>
				{
					{
						"cost",
						itemCost
					},
					{
						"currencyname",
						currencyName
					},
					{
						"itemname",
						this._targetItemVo.ItemTitle
					},
					{
						"currencyicon",
						currencyIcon
					}
				});
				// Empty placeholders such as currencyname or currencyicon would leave runs of
				// spaces in the body; each run of whitespace is collapsed to one space.
				body = Regex.Replace(body, "\\s+", " ");
				// Soft and Hard currency use a dedicated confirm pop-up that also receives the
				// item data; all other currencies use the generic alert. Both call back into
				// OnPurchaseConfirmHandler.
				if (this._targetItemVo.Currency == "Soft" || this._targetItemVo.Currency == "Hard")
				{
					ShopPurchaseConfirmPopUp shopPurchaseConfirmPopUp = new ShopPurchaseConfirmPopUp();
					shopPurchaseConfirmPopUp.OnClosed = OnPurchaseConfirmHandler;
					ShopWarningPopUpParam param = new ShopWarningPopUpParam
					{
						Body = body,
						Title = LocalizationManager.FromStringID("menu.purchase_confirmation_title"),
						ItemVO = this._targetItemVo
					};
					shopPurchaseConfirmPopUp.Param = param;
					shopPurchaseConfirmPopUp.Name = "mc_confirmPopup";
					Root.LayerPopUps.AddChild(shopPurchaseConfirmPopUp);
					shopPurchaseConfirmPopUp.Show();
				}
				else
				{
					Root.GetControl<GenericAlert>().Alert(body, "menu.purchase_confirmation_title", "menu.common_btn_ok", "menu.common_btn_cancel", OnPurchaseConfirmHandler, showCancelButton: true);
				}
			}
		}

		/// <summary>
		/// Acts only on Confirm. It opens the "ShopPurchase" throbber transaction on the item's
		/// purchase button and blocks list scrolling until the next OnFocusIn. Outfits with
		/// aggregated ids also pass the selected element name to the bridge, while Unlock items
		/// make no purchase call.
		/// </summary>
		private void OnPurchaseConfirmHandler(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				if (base.Root == null)
				{
					return;
				}
				base.Root.GetControl<Throbber>().TransactionBegin("ShopPurchase", this._targetItem.AssetPurchaseButton, true);
				this.list_shop.BlockScrolling();
				switch (this._targetItemVo.Type)
				{
				case ShopItemViewTypes.ChampionOutfit:
					if (this._targetItemVo.AggregatedIDs != null)
					{
						this._shopBridge.PurchaseItem(this._targetItemVo, this._targetItemVo.SelectedOutfitElement.ToString(), ItemPurchaseCallback);
					}
					else
					{
						this._shopBridge.PurchaseItem(this._targetItemVo, ItemPurchaseCallback);
					}
					break;
				default:
					this._shopBridge.PurchaseItem(this._targetItemVo, ItemPurchaseCallback);
					break;
				case ShopItemViewTypes.Soft:
				case ShopItemViewTypes.Hard:
					this._shopBridge.PurchaseItem(this._targetItemVo, ItemPurchaseCallback);
					break;
				case ShopItemViewTypes.Unlock:
					break;
				}
			}
		}

		/// <summary>
		/// Handles the bridge's purchase response. The first visible row index is read before any
		/// RefreshData so the list can later be shown from the same place. Timeouts go to the
		/// shared timeout alert. On success the bridge is refreshed, then either the inbox route or
		/// the rewards route runs. Failures map BuyResult values to alerts, except three results
		/// that refresh the CRM configuration and return early, leaving their handlers to end the
		/// throbber.
		/// </summary>
		private void ItemPurchaseCallback(BuyItemUserInterfaceRequestResponse response)
		{
			if (base.Root == null)
			{
				return;
			}
			int itemIndex = this.list_shop.GetItemIndex(this.list_shop.GetAllDisplayItems()[0]);
			if (response.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
			{
				base.Root.TimeoutAlert(true, null, null, response.TimeoutHandled);
			}
			else if (response.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				this._shopBridge.Refresh();
				if (this._targetItemVo.DeliveryType?.Equals("Inbox") == true)
				{
					// For in-app purchases the success alert is deferred through a tween that
					// calls OnPackPurchasedHanlder. The early return keeps the throbber open, and
					// that handler closes it.
					if (response.IsIAP)
					{
						this._popUpShown = true;
						TweenMax.To(this, 10000, new { onComplete = new TweenDelegate(OnPackPurchasedHanlder), cancelationToken = this }, int.MinValue, null);
						return;
					}
					else
					{
						this.RefreshData();
						this.Root.GetControl<GenericAlert>().Alert("menu.shop_purchase_body", "menu.shop_purchase_title", "menu.main_btn_inbox", "menu.common_btn_cancel", LinkPopUpConfirmationHandler, showCancelButton: true);
						// Clearing the stored inbox read history and the new-items flag makes the
						// delivered item show as new.
						LocalStorageManager.SetData("HISTORY.INBOX_MESSAGE_READ", new List<bool>());
						this.Root.GetBridge<PlayerProfileBridge>().Profile.ResetHasNewItemsAfterRestartingApp();
					}
				}
				else
				{
					switch (this._targetItemVo.Type)
					{
					// Gacha purchases wrap only the first reward in the response, while other
					// types look rewards up by shop id and IAP flag.
					case ShopItemViewTypes.MysteryGacha:
					case ShopItemViewTypes.CoopGacha:
						this.RefreshData();
						this._purchasedRewards = new List<RewardVO>
						{
							new RewardVO(response.Rewards.FirstOrDefault(), base.Root?.GetBridge<InventoryBridge>())
						};
						break;
					case ShopItemViewTypes.InventoryUpgrade:
					default:
						this.RefreshData();
						this._purchasedRewards = this._shopBridge.GetRewardsByShopId(response.ShopId, response.IsIAP);
						break;
					}
					// The success alert, and through it the Rewards menu, appears only when at
					// least one reward was found.
					if (this._purchasedRewards != null && (this._purchasedRewards.Count > 0))
					{
						Root.GetControl<GenericAlert>().Alert("menu.shop_item_purchased", "menu.shop_transaction_success", "menu.common_btn_ok", "menu.common_btn_cancel", ItemPurchasedConfirmationHandler);
					}
				}
			}
			else
			{
				switch (response.Result)
				{
				case ShopItem.BuyResult.NotEnoughCurrency:
					// The cost is cast to int for the not-enough-currency pop-up.
					this._shopBridge.ShowNotEnoughCurrencyPopUp(this._targetItemVo.Currency, (int)this._targetItemVo.Cost);
					break;
				case ShopItem.BuyResult.PurchaseWindowLimited:
					Root.GetControl<GenericAlert>().Alert("menu.error_transaction_canceled_body", "menu.error_transaction_failed_limit_title");
					break;
				case ShopItem.BuyResult.ErrorPurchaseUnavailable:
					Root.GetControl<GenericAlert>().Alert("menu.error_transaction_offline_body", "menu.error_transaction_offline_title");
					break;
				case ShopItem.BuyResult.PurchaseCountLimited:
				{
					BuyLimitation limitationTime = this._targetItemVo.LimitationTime;
					int limitationCount = this._targetItemVo.LimitationCount;
					string titleId = "menu.error_transaction_failed_limit_title";
					string numperperiod = "";
					// The default period text is an id built from the lowercased enum name, so
					// Per2Weeks would give "menu.common_timeperiod_per2weeks". Each case below
					// replaces it with a formatted phrase; Per2Weeks with a count of 3 fills
					// numpurchase 3 and numweeks 2.
					string periodText = "menu.common_timeperiod_" + limitationTime.ToString().ToLower();
					switch (limitationTime)
					{
					case BuyLimitation.Per2Weeks:
						periodText = LocalizationManager.ParseStringID("menu.shop_perweeks_x", new Dictionary<string, object>
						{
							{
								"numpurchase",
								limitationCount
							},
							{
								"numweeks",
								2
							}
						});
						break;
					case BuyLimitation.PerDay:
						periodText = LocalizationManager.ParseStringID("menu.shop_perday", new Dictionary<string, object>
						{
							{
								"num",
								limitationCount
							}
						});
						break;
					case BuyLimitation.PerDays:
						periodText = LocalizationManager.ParseStringID("menu.shop_perdays_x", new Dictionary<string, object>
						{
							{
								"numpurchase",
								limitationCount
							},
							{
								"numdays",
								this._targetItemVo.LimitationDays
							}
						});
						break;
					case BuyLimitation.PerMonth:
						periodText = LocalizationManager.ParseStringID("menu.shop_permonth", new Dictionary<string, object>
						{
							{
								"num",
								limitationCount
							}
						});
						break;
					case BuyLimitation.PerWeek:
						periodText = LocalizationManager.ParseStringID("menu.shop_perweek", new Dictionary<string, object>
						{
							{
								"num",
								limitationCount
							}
						});
						break;
					}
					// The period phrase becomes the numperperiod value inside the limit error
					// body.
					numperperiod = LocalizationManager.ParseStringID("menu.error_transaction_failed_limit_body", new Dictionary<string, object>
					{
						{
							"numperperiod",
							periodText
						}
					});
					Root.GetControl<GenericAlert>().Alert(numperperiod, titleId);
					break;
				}
				case ShopItem.BuyResult.PurchaseCountReached:
					Root.GetControl<GenericAlert>().Alert("menu.error_transaction_failed_too_many_transactions", "menu.error_transaction_failed_limit_title");
					break;
				case ShopItem.BuyResult.UnknownFailed:
					Root.GetControl<GenericAlert>().Alert("menu.error_transaction_failed_unknown_not_iap_body", "menu.error_transaction_failed_not_iap_title");
					break;
				case ShopItem.BuyResult.FullFailed:
					Root.GetControl<GenericAlert>().Alert("menu.error_shop_energy_full_body", "menu.error_transaction_failed_limit_title");
					break;
				case ShopItem.BuyResult.UnknownCanceled:
					Root.GetControl<GenericAlert>().Alert("UnknownCanceled", "menu.error_transaction_failed_not_iap_title");
					break;
				case ShopItem.BuyResult.UnknownPendingPurchase:
					Root.GetControl<GenericAlert>().Alert("UnknownPendingPurchase", "menu.error_transaction_failed_not_iap_title");
					break;
				case ShopItem.BuyResult.UnknownItemUnavailable:
					// Item-unavailable, generic error and price-overwrite results reload the CRM
					// configuration first; the chosen handler refreshes the shop, shows the
					// message and ends the transaction.
					GameApplication.Instance.World.Profile.GetUserComponent<PlayerProfileComponent>().RefreshCrmConfig(OnCrmConfigRefreshed, null);
					return;
				case ShopItem.BuyResult.UnknownOk:
					Root.GetControl<GenericAlert>().Alert("UnknownOk", "menu.error_transaction_failed_not_iap_title");
					break;
				case ShopItem.BuyResult.Error:
					GameApplication.Instance.World.Profile.GetUserComponent<PlayerProfileComponent>().RefreshCrmConfig(OnCrmConfigFforTransactionRefreshed, null);
					return;
				case ShopItem.BuyResult.PriceOverWrite:
					GameApplication.Instance.World.Profile.GetUserComponent<PlayerProfileComponent>().RefreshCrmConfig(OnCrmConfigRefreshed, null);
					return;
				default:
					Root.GetControl<GenericAlert>().Alert("menu.error_transaction_failed_unknown_not_iap_body", "menu.error_transaction_failed_not_iap_title");
					break;
				}
			}
			// Purchases whose shop id contains "ShopInventory" reload the list once more after the
			// outcome is handled.
			if (response?.ShopId != null && response.ShopId.Contains("ShopInventory"))
			{
				this.RefreshData();
			}
			// Index 0 is skipped. For example, with 3 items and a first visible index of 2, the
			// check 2 > 0 and 2 < 4 passes and DisplayList(3) is called.
			if (itemIndex > 0 && itemIndex < this.list_shop.ItemCount + 1)
			{
				this.list_shop.DisplayList(itemIndex + 1);
			}
			// Ends the transaction opened in OnPurchaseConfirmHandler for every path that reaches
			// this line.
			base.Root.GetControl<Throbber>().TransactionEnd("ShopPurchase");
		}

		/// <summary>
		/// Opens the Rewards menu with the stored rewards for either answer, as long as Root
		/// exists, then always clears the stored list.
		/// </summary>
		private void ItemPurchasedConfirmationHandler(object sender, PopUpAnswer args)
		{
			if (Root != null)
			{
				base.MenuStack.Push(typeof(Rewards), new RewardsParams(_purchasedRewards, false, null, false));
				Root?.GetBridge<PlayerProfileBridge>()?.Profile?.ResetHasNewItemsAfterRestartingApp();
			}
			this._purchasedRewards = null;
		}

		/// <summary>
		/// Runs when the deferred tween completes. If the flag is still set, it reloads the list,
		/// shows the inbox alert, ends the throbber and restores the list position, using the same
		/// index check as ItemPurchaseCallback.
		/// </summary>
		private void OnPackPurchasedHanlder(ITween tween, object param)
		{
			if (this._shopBridge != null && this._popUpShown)
			{
				int itemIndex = this.list_shop.GetItemIndex(this.list_shop.GetAllDisplayItems()[0]);
				this.RefreshData();
				this.Root.GetControl<GenericAlert>().Alert("menu.shop_purchase_body", "menu.shop_transaction_success", "menu.main_btn_inbox", "menu.common_btn_cancel", LinkPopUpConfirmationHandler, showCancelButton: true);
				this.Root.GetBridge<PlayerProfileBridge>().Profile.ResetHasNewItemsAfterRestartingApp();
				this.Root.GetControl<Throbber>().TransactionEnd("ShopPurchase");
				this._popUpShown = false;
				if (itemIndex > 0 && itemIndex < this.list_shop.ItemCount + 1)
				{
					this.list_shop.DisplayList(itemIndex + 1);
				}
			}
		}

		/// <summary>
		/// After the CRM configuration reloads, it refreshes the shop data and list, shows the
		/// generic failure alert and ends the purchase transaction.
		/// </summary>
		private void OnCrmConfigRefreshed(UserInterfaceRequestResponse response)
		{
			if (this._shopBridge != null)
			{
				this._shopBridge.Refresh();
				this.RefreshData();
				this.Root.GetControl<GenericAlert>().Alert("menu.error_transaction_failed_unknown_not_iap_body", "menu.error_transaction_failed_not_iap_title");
				this.Root.GetControl<Throbber>().TransactionEnd("ShopPurchase");
			}
		}

		/// <summary>
		/// Does the same as OnCrmConfigRefreshed but shows the unknown-transaction message under
		/// the offline title; it is used for BuyResult.Error.
		/// </summary>
		private void OnCrmConfigFforTransactionRefreshed(UserInterfaceRequestResponse response)
		{
			if (this._shopBridge != null)
			{
				this._shopBridge.Refresh();
				this.RefreshData();
				this.Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_offline_title");
				this.Root.GetControl<Throbber>().TransactionEnd("ShopPurchase");
			}
		}

		/// <summary>
		/// On Confirm it clears every menu above the root class before pushing the Inbox, so the
		/// inbox opens directly over the root.
		/// </summary>
		private void LinkPopUpConfirmationHandler(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Confirm && base.MenuStack != null)
			{
				base.MenuStack.PopAllAbove(Root.RootClass);
				base.MenuStack.Push(typeof(UserInterface.Menus.Inbox.Inbox), null);
			}
		}

		public override void OnBackKeyPress()
		{
			// The back key follows the close button's path, including its sound.
			CloseTouchEndHandler(null, null);
		}

		/// <summary>
		/// The guard requires a cascade id that is present in ShopCascadeItems and has at least one
		/// group. The countdown uses the promotion end date of the first item in the first group.
		/// For example, an end date 90 seconds after server time starts a 90-second timer, while a
		/// date already past hides it.
		/// </summary>
		private void RefreshData()
		{
			if (this._param != null && !string.IsNullOrEmpty(this._param.CascadeId) && this._shopBridge.ShopCascadeItems != null && this._shopBridge.ShopCascadeItems.ContainsKey(this._param.CascadeId) && this._shopBridge.ShopCascadeItems[this._param.CascadeId].Count > 0)
			{
				ShopItemVO shopItemVO = this._shopBridge.ShopCascadeItems[this._param.CascadeId]?.First()?.First();
				if (shopItemVO != null && shopItemVO.PromotionEndDate.HasValue)
				{
					TimeSpan timeSpan = shopItemVO.PromotionEndDate.Value - Root.Profile.GetServerTime();
					if (timeSpan.TotalSeconds > 0.0)
					{
						mc_timer.Timer = Time.FromSeconds((float)timeSpan.TotalSeconds);
						mc_timer.ResumeTimer();
						mc_timer.Visible = true;
					}
					else
					{
						mc_timer.StopTimer();
						mc_timer.Visible = false;
					}
				}
				else
				{
					mc_timer.StopTimer();
					mc_timer.Visible = false;
				}
				// The row count is the size of the first group, and ShopItemDataHandler indexes
				// the same group.
				list_shop.ItemCount = _shopBridge.ShopCascadeItems[_param.CascadeId].First().Count;
				// One or two items put the list at X 576 and three at 312; any other count keeps
				// the current X, which starts at 56.
				switch (list_shop.ItemCount)
				{
				case 1:
					list_shop.X = 576f;
					break;
				case 2:
					list_shop.X = 576f;
					break;
				case 3:
					list_shop.X = 312f;
					break;
				}
			}
		}
	}
}
