/*
 * Sets up the root UI once: developer and beta badges, a QA strip showing friend code, silo and a
 * running server clock, tutorial exception targets, notification suspension, the matchmaking hook
 * and the bitmap cache size. After that it acts as a hub. Controls and bridges live in
 * dictionaries keyed by runtime type, one instance per type, and are fetched through GetControl
 * and GetBridge, which most handlers here use to reach each other. Error, debug, timeout and
 * inventory alerts build PopUpArgs and route button presses back through callbacks. Moves between
 * scenes pass through the world's temporary cache under "UI_Redirection" keys, which are written
 * before LoadHUB and later checked or cleared by HasPendingRedirection and
 * ClearPendingRedirections.
 */
using DeltaDNA;
using Game;
using Game.CYA;
using Game.Logic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.ApplicationFramework;
using Ixtarex.Engine.CloudStorage;
using Ixtarex.Engine.Common;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using static Game.GameClientComponent;
using static Game.GameNotificationComponent;
using static Game.HudComponent;
using ButtonAction = Game.HudComponent.ButtonAction;
using static UserInterface.Controls.GenericAlert.PopUpAnswer;
using UserInterface.Bridges;
using UserInterface.Bridges.Blockade;
using UserInterface.Bridges.Dictionary;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.ModelManager;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.StatsEmitter;
using UserInterface.Bridges.Tools;
using UserInterface.Bridges.Tutorial;
using UserInterface.Bridges.UIStateTracker;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.Tooltip;
using UserInterface.Effects;
using UserInterface.Maths;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Menus.Debug;
using UserInterface.Menus.HUD;
using UserInterface.Menus.IAP;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Main;
using UserInterface.Menus.Rankings;
using UserInterface.Menus.Redeem;
using UserInterface.Menus.Setting.Controls;
using UserInterface.Menus.Shop;
using UserInterface.Menus.Summon;
using UserInterface.Menus.TrainingCamp;
using UserInterface.Menus.Upgrade;

namespace UserInterface.Managers
{
	public partial class RootManager : MovieClip, IFastAccess
	{
		/// <summary>
		/// Marks the manager initialized before building anything, then adds developer overlays,
		/// wires bridges and ends by sizing the bitmap cache.
		/// </summary>
		protected virtual void InitiateFlow() {
			HasBeenInitialized = true;

			DebugTweakers debugTweakers = new DebugTweakers { Name = "DebugTweakers" };
			AddChild(debugTweakers);

			mc_developperStatus.Visible = false;

			// PTRU is checked before developer status, so a profile that is both gets the "Beta"
			// label rather than "Dev".
			if(Profile.IsPTRU) {
				mc_developperStatus.Visible = true;
				tf_betaTextfield.Text = "Beta";
				mc_developperStatus.Visible = true;
			}
			else if(Profile.IsDeveloper) {
				mc_developperStatus.Visible = true;
				tf_betaTextfield.Text = "Dev";
			}

			mc_annoyingPersonStatus.Visible = Profile.IsAnnoyingPerson;

			if(Profile.IsDeveloper) {
				mc_qaInfos = new ControlBase { Name = "mc_qaInfos" };

				// Mouse input is disabled on the QA strip so this overlay never takes clicks meant
				// for the controls beneath it.
				mc_qaInfos.MouseChildren = mc_qaInfos.MouseEnabled = false;
				// During video capture the strip stays in the display tree but is fully
				// transparent.
				mc_qaInfos.Alpha = VideoCaptureDisplay ? 0 : 1;
				layer_system.AddChild(mc_qaInfos);

				DateTime uTime = Profile.GetServerTime();
				var debugPref = GameApplication.Instance.Settings.GetComponent<GameDebugAppPreferenceComponent>();
				// add friend code + server time for the purposes of qa-ing silos/hotfixing silo specific builds
				TextBase tf_userInfos = new TextBase {
					Name = "tf_userInfos",
					X = 10,
					Y = 0,
					Width = 1024,
					Height = 45,
					FontName = "Roboto",
					FontSize = 30,
					TextColor = 0xEAECF6,
					Align = TextFormatAlign.Left,
					Text = $"{debugPref.FriendCode} ({debugPref.Silo}) {uTime.Year}/{uTime.Month}/{uTime.Day}"
				};

				mc_qaInfos.AddChild(tf_userInfos);

				TimerText tf_serverTime = new TimerText() {
					Name = "tf_serverTime",
					X = tf_userInfos.X + tf_userInfos.TextWidth + 10,
					Y = 0,
					Timer = Time.FromMilliseconds((float)(uTime - new DateTime(uTime.Year, uTime.Month, uTime.Day)).TotalMilliseconds)
				};

				tf_serverTime.Textfield.Width = 1024;
				tf_serverTime.Textfield.Height = 45;
				tf_serverTime.Textfield.FontName = "Roboto";
				tf_serverTime.Textfield.FontSize = 30;
				tf_serverTime.Textfield.TextColor = 0xEAECF6;
				tf_serverTime.Textfield.Align = TextFormatAlign.Left;

				tf_serverTime.ResumeTimer();

				mc_qaInfos.AddChild(tf_serverTime);

				// The rectangle is sized from the clock's X plus its text width plus 20, so it
				// covers both text fields. It is inserted at index 0 so it draws behind them.
				Sprite mc_background = Draw.DrawRectangle(tf_serverTime.X + tf_serverTime.Textfield.TextWidth + 20, 35, 0, null);
				mc_background.Name = "mc_background";
				mc_background.Y = 10;

				mc_qaInfos.AddChildAt(mc_background, 0);

				// Anchoring right and top keeps the strip in that corner when the stage is
				// resized.
				mc_qaInfos.Anchor(Control.HAnchorType.RIGHT);
				mc_qaInfos.Anchor(Control.VAnchorType.TOP);
			}

			GetBridge<TutorialBridge>().RegisterExceptionTarget(layer_debug);
			GetBridge<TutorialBridge>().RegisterExceptionTarget(GetControl<SystemAlert>());
			GetBridge<TutorialBridge>().RegisterExceptionTarget(GetControl<DebugAlert>());

			GetBridge<NotificationBridge>().SuspendNotifications("KEY_ROOT");

#pragma warning disable 101
			// Every match made by the multiplayer bridge is routed to OnMobaMatchedHandler.
			GetBridge<MultiplayerBridge>().OnMatched = OnMobaMatchedHandler;
#pragma warning restore 101

			InitializeBitmapCache();
		}

		/// <summary>
		/// When a match is found, this optionally opens a blocking "MobaRoomInfo" throbber
		/// transaction, then requests the avatar and the room info. The second argument of the room
		/// request is true only when the current lobby type is Rival.
		/// </summary>
		void OnMobaMatchedHandler(MultiplayerModes mode) {
#pragma warning disable 101
			if (GetBridge<MultiplayerBridge>().EnableMatchmakingBlocker) {
				GetControl<Throbber>().TransactionBegin("MobaRoomInfo", null, true);
			}

			GetBridge<MultiplayerBridge>().SetMobaAvatarRequest();
			GetBridge<MultiplayerBridge>().GetRoomInfoRequest(null, GetBridge<MultiplayerBridge>().GameClientComponent.CurrentLobbyType == LobbyType.Rival);
#pragma warning restore 101
		}

		/// <summary>
		/// Virtual, so derived roots can change the cache setup. Here it only applies the menu
		/// texture cache size from HudComponent.
		/// </summary>
		protected virtual void InitializeBitmapCache() {
			Stage.Component.BitmapTextureCacheSize = HudComponent.MenuBitmapTextureCacheSize;

			// some sprites from special menus are displayed throughout the game
			var persistentSprites = new List<Sprite>();
		}

		/// <summary>
		/// Maps at most two ButtonActions onto the debug alert: the first labels and drives
		/// Confirm, the second labels and drives Cancel, and any further actions are ignored. With
		/// one action, only the confirm button is shown. Answers go through
		/// OnShowErrorPopUpCallback.
		/// </summary>
		void OnShowDebugPopUp(string title, string message, bool allowClose, List<ButtonAction> actions, string icon, bool dismissAfter) {
			PopUpArgs args = new PopUpArgs {
				MessageStrID = message,
				TitleStrID = title,
				ShowCloseButton = allowClose,
				ShowCancelButton = actions.Count > 1,
				ShowConfirmButton = actions.Count > 0,
				IconPath = icon,
				DismissAfter = dismissAfter,
				Callback = OnShowErrorPopUpCallback,
				CallbackParams = actions
			};

			if (actions.Count > 0) {
				args.ConfirmLabelID = actions[0].TextId;
			}

			if (actions.Count > 1) {
				args.CancelLabelID = actions[1].TextId;
			}

			GetControl<DebugAlert>().Alert(args);
		}

		/// <summary>
		/// Same mapping as the debug pop-up, but shown on the SystemAlert control.
		/// </summary>
		void OnShowErrorPopUp(string title, string message, bool allowClose, List<ButtonAction> actions, string icon, bool dismissAfter) {
			PopUpArgs args = new PopUpArgs {
				MessageStrID = message,
				TitleStrID = title,
				ShowCloseButton = allowClose,
				ShowCancelButton = actions.Count > 1,
				ShowConfirmButton = actions.Count > 0,
				IconPath = icon,
				DismissAfter = dismissAfter,
				Callback = OnShowErrorPopUpCallback,
				CallbackParams = actions
			};

			if (actions?.Count > 0) {
				args.ConfirmLabelID = actions[0].TextId;
			}

			if (actions?.Count > 1) {
				args.CancelLabelID = actions[1].TextId;
			}

			GetControl<SystemAlert>().Alert(args);
		}

		/// <summary>
		/// Only the message is used here: it is split on newlines into the lines of a "Sync Error"
		/// pop-up added to the pop-up layer. Title, buttons, icon and dismiss flag have no effect.
		/// </summary>
		void OnShowErrorScrollablePopUp(string title, string message, bool allowClose, List<ButtonAction> actions, string icon, bool dismissAfter) {
			var parentPopUp = new ParentalInfoPopUp("Sync Error");
			LayerPopUps.AddChild(parentPopUp);
			parentPopUp.TextLines = message.Split('\n');
			parentPopUp.Show();
		}

		/// <summary>
		/// Confirm runs the first action's callback with its TextId. Every other answer, Cancel or
		/// Close, runs the second action's callback. With a single action, closing or cancelling
		/// therefore triggers nothing.
		/// </summary>
		void OnShowErrorPopUpCallback(object sender, PopUpAnswer args) {
			var actions = args.Params as List<ButtonAction>;

			if(args.Action == PopUpAction.Confirm) {
				if(actions.Count > 0) {
					actions[0].Callback?.Invoke(actions[0].TextId);
				}
			} else {
				if(actions.Count > 1) {
					actions[1].Callback?.Invoke(actions[1].TextId);
				}
			}
		}

		/// <summary>
		/// Each key opens or closes its own SystemThrobber transaction, and the top menu, if any,
		/// is told about the begin or end so it can react. MenuStack may be null, in which case
		/// only the throbber changes.
		/// </summary>
		void OnShowThrobber(bool isVisible, string key, bool alwaysVisible = true) {
			MenuBase menu = MenuStack?.Top as MenuBase;

			if(isVisible) {
				GetControl<SystemThrobber>().TransactionBegin(key, alwaysVisible);

				if(menu != null) {
					menu.OnSystemThrobberBegin();
				}
			} else {
				GetControl<SystemThrobber>().TransactionEnd(key);

				if(menu != null) {
					menu.OnSystemThrobberEnd();
				}
			}
		}

		/// <summary>
		/// Flush clears the regular Throbber, which holds transactions such as "MobaRoomInfo", not
		/// the SystemThrobber.
		/// </summary>
		void OnClearThrobber() {
			GetControl<Throbber>().Flush();
		}

		void OnShowServerConnectionThrobber(bool isVisible, ClientConnectedState state) {
			ConnectivityThrobber throbber = GetControl<ConnectivityThrobber>();

			// When no ConnectivityThrobber is registered, the call does nothing.
			if(throbber == null) {
				return;
			}

			// The state is applied before showing or hiding, so the throbber appears with the
			// current connection state.
			throbber.SetState(state);
			
			if(isVisible) {
				throbber.Show();
			} else {
				throbber.Hide();
			}
		}

		bool GetIsDeviceIphoneX() {
			// On PC the notch is inferred by comparing the stage's width-to-height ratio with that
			// of a fixed rectangle. The comparison is exact, and when Stage is null the lifted
			// comparison is false. Other devices use the platform flag.
			if(GameApplication.Instance?.Device == "PC") {
				Rectangle deviceRect = new Rectangle(0, 0, 2436, 1125);
				bool phoneHasNotch = deviceRect.Width / deviceRect.Height == Stage?.StageRect.Width / Stage?.StageRect.Height;

				return phoneHasNotch;
			}

			return PlatformInfo.DeviceHasNotch;
		}

		/// <summary>
		/// The first control registered for a runtime type wins, and duplicates return false and
		/// keep the existing entry. Lookups use the exact runtime type, so GetControl of a base
		/// class will not find a subclass instance.
		/// </summary>
		public bool RegisterControl(Control control) {
			if (ControlsByType.ContainsKey(control.GetType()))
				return false;

			ControlsByType.Add(control.GetType(), control);
			return true;
		}

		public bool RegisterBridge(Type tp) {
			if (BridgesByType.ContainsKey(tp))
				return false;

			// The bridge type must have a constructor that accepts this manager as its single
			// argument.
			var bridge = Activator.CreateInstance(tp, this) as Bridge;
			BridgesByType.Add(bridge.GetType(), bridge);
			return true;
		}

		/// <summary>
		/// Only cancellation is caught and reported to the bridge through LoadDependenciesFailed.
		/// Any other exception propagates to whoever awaits this task.
		/// </summary>
		async Task LoadDependencies(Bridge bridge, CancellationToken token) {
			try {
				await bridge.AsyncLoadDependencies(token);
			} catch(OperationCanceledException ex) {
				bridge.LoadDependenciesFailed(ex);
			}

			return;
		}

		/// <summary>
		/// Returns null when no control of exactly type T has been registered.
		/// </summary>
		public T GetControl<T>() where T : Control {
			Control c = null;
			ControlsByType.TryGetValue(typeof(T), out c);
			return c as T;
		}

		public T GetBridge<T>() where T : Bridge {
			Bridge b = null;
			// The null-conditional call makes lookups before the bridge dictionary exists return
			// null instead of throwing.
			BridgesByType?.TryGetValue(typeof(T), out b);
			return b as T;
		}

		public MenuBase GetFocusedMenu() {
			return MenuStack.Top as MenuBase;
		}

		public T GetCachedData<T>(string key, T defaultValue = default(T)) {
			return Stage.World.TemporaryCache.GetData<T>(key, defaultValue);
		}

		/// <summary>
		/// One-shot read: the value is fetched with the fallback and the key is then removed, so a
		/// second call returns the default.
		/// </summary>
		public T GetAndReleaseCachedData<T>(string key, T defaultValue = default(T)) {
			var data = Stage.World.TemporaryCache.GetData<T>(key, defaultValue);

			Stage.World.TemporaryCache.RemoveData(key);

			return data;
		}

		/// <summary>
		/// Maps Mission, Tower, Arena and Moba to their menu modes. Any other level type falls
		/// through to DungeonBoss.
		/// </summary>
		protected MenuGameMode GetActiveGameMode(LevelType levelType) {
			switch (levelType) {
				case LevelType.Mission:
					return MenuGameMode.Scenario;
				case LevelType.Tower:
					return MenuGameMode.Tower;
				case LevelType.Arena:
					return MenuGameMode.Arena;
				case LevelType.Moba:
					return MenuGameMode.Rivals;
							}

			return MenuGameMode.DungeonBoss;
		}

		public void ReleaseCachedData(string key) {
			Stage.World.TemporaryCache.RemoveData(key);
		}

		public void SetCachedData<T>(string key, T value) {
			Stage.World.TemporaryCache.SetData(key, value);
		}

		public void CloseAlertPopup(bool isSystemAlert = false) {
			var sound = this.GetBridge<SoundBridge>();
			sound?.PlaySFX("sfx_ui_back");

            var popupAnswer = new PopUpAnswer();

            // Close wins if the shown alert offers a close button. Otherwise && binds tighter than
            // ||, so Confirm is chosen for a HUD that is not a SocialHub, or for RedeemCode, and
            // everything else gets Cancel.
            if (isSystemAlert ? (GetControl<SystemAlert>().CurrentGenericAlert?.ShowCloseButton ?? false) : (this.GetControl<GenericAlert>().CurrentGenericAlert?.ShowCloseButton ?? false)) {
                popupAnswer.Action = PopUpAction.Close;
            } else if (GetFocusedMenu() is HUD && !(GetFocusedMenu() is SocialHub) || GetFocusedMenu() is RedeemCode) {
				popupAnswer.Action = PopUpAction.Confirm;
			} else {
				popupAnswer.Action = PopUpAction.Cancel;
			}

			// The alert's callback receives the chosen answer and its stored params before the
			// alert is hidden and its current args are cleared.
			if (isSystemAlert) {
				popupAnswer.Params = GetControl<SystemAlert>().CurrentGenericAlert?.CallbackParams;
				GetControl<SystemAlert>().CurrentGenericAlert?.Callback?.Invoke(null, popupAnswer);
				GetControl<SystemAlert>().Hide();
				GetControl<SystemAlert>().CurrentGenericAlert = null;
			}
			else {
				popupAnswer.Params = GetControl<GenericAlert>().CurrentGenericAlert?.CallbackParams;
				GetControl<GenericAlert>().CurrentGenericAlert?.Callback?.Invoke(null, popupAnswer);
				GetControl<GenericAlert>().Hide();

				// The generic alert's args are kept while it is busy, so a queued alert is not
				// cleared by this close.
				if(!GetControl<GenericAlert>().IsBusy) {
					GetControl<GenericAlert>().CurrentGenericAlert = null;
				}
			}
        }

		public void TimeoutAlert(bool isTransaction = false, string bodyStrId = null, string titleStrId = null, bool isTimeoutHandled = false) {
			// A timeout that is already handled shows no alert. In the metagame it only pops every
			// menu above the root.
			if (isTimeoutHandled) {
				if (Environment == EnvironmentTypes.Metagame) {
					MenuStack.PopAllAbove(RootClass);
				}

				return;
			}

			// While the timeout alert is up, GenericAlert is made a tutorial exception target and
			// moved into the tutorial layer if a tutorial runs. TimeoutCallback undoes this.
			if (GetControl<GenericAlert>() != null && GetBridge<TutorialBridge>() != null) {
				GetBridge<TutorialBridge>().RegisterExceptionTarget(GetControl<GenericAlert>());
				if (GetBridge<TutorialBridge>().IsTutorialRunning) {
					LayerTutorial.AddChild(GetControl<GenericAlert>());
				}
			}
			// A custom body takes precedence over the transaction text, which takes precedence
			// over the generic timeout text. A missing custom title becomes an empty string.
			if (!string.IsNullOrEmpty(bodyStrId)) {
				GetControl<GenericAlert>()?.Alert(bodyStrId, titleStrId ?? "", "menu.common_btn_ok", "menu.common_btn_cancel", TimeoutCallback);
			}
			else if (isTransaction) {
				GetControl<GenericAlert>()?.Alert("menu.error_transaction_timeout_body", "menu.error_transaction_offline_title", "menu.common_btn_ok", "menu.common_btn_cancel", TimeoutCallback);
			}
			else {
				GetControl<GenericAlert>()?.Alert("menu.error_generic_timeout_body", "menu.error_generic_timeout_title", "menu.common_btn_ok", "menu.common_btn_cancel", TimeoutCallback);
			}
		}

		/// <summary>
		/// After any answer, the alert is released as a tutorial exception and returned to the
		/// pop-up layer if a tutorial is running.
		/// </summary>
		void TimeoutCallback(object sender, PopUpAnswer args) {
			if (GetControl<GenericAlert>() != null && GetBridge<TutorialBridge>() != null) {
				GetBridge<TutorialBridge>()?.UnregisterExceptionTarget(GetControl<GenericAlert>());
				if (GetBridge<TutorialBridge>().IsTutorialRunning) {
					LayerPopUps.AddChild(GetControl<GenericAlert>());
				}
			}
		}



		public void UnknownAlert(bool isTransaction = false, string debugMsg = null) {
            var alert = GetControl<GenericAlert>();
            // The debug message is appended after a line break only for developer profiles. The
            // body is localized here, while the title is passed as a string ID.
            string msgDebug = (debugMsg != null && (Profile?.IsDeveloper ?? false)) ? $"<br>{debugMsg}" : "";

            alert.Alert(LocalizationManager.FromStringID("menu.error_transaction_unknown_body") + msgDebug, "menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel");
		}

		public void ChampionInventoryFullAlert() {
			PopUpArgs args = new PopUpArgs();

			string message = "menu.error_inventory_full_champion_body";
			string button = "menu.error_inventory_full_champion_button";
			PopUpAnswerHandler onAlertPrimaryButtonPressed = championInventoryCallback;

			// If the special shop inventory upgrade is below its max level, the button leads to
			// the special shop. Otherwise, if the guild shop upgrade is below max, it leads to the
			// guild shop. When both are maxed, it opens the champion inventory.
			if (Profile.GetPlayerUpgradeLevel("SpecialShopInventory") < GameCrmComponent.GetUpgradeMaxLevel(Profile, "SpecialShopInventory")) {
				message = "menu.error_inventory_full_champion_slots_available_body";
				button = "menu.shop_title";
				onAlertPrimaryButtonPressed = SpecialShopCallback;
			} else if (Profile.GetPlayerUpgradeLevel("GuildShopInventory") < GameCrmComponent.GetUpgradeMaxLevel(Profile, "GuildShopInventory")) {
				message = "menu.error_inventory_full_champion_slots_available_body";
				button = "menu.shop_title";
				onAlertPrimaryButtonPressed = GuildShopCallback;
			}

            args.MessageStrID = message;
			args.TitleStrID = "menu.error_inventory_full_champion_title";
			args.ShowCloseButton = true;
			args.ConfirmLabelID = button;
			args.ShowCancelButton = false;
			args.ShowConfirmButton = true;
			args.IconPath = null;
			args.Callback = onAlertPrimaryButtonPressed;
			args.CallbackParams = null;

			GetControl<GenericAlert>().Alert(args);
		}

		/// <summary>
		/// Acts only on Confirm. In the metagame it rebuilds the menu stack straight away.
		/// Elsewhere it stores the target menu type in the cache and loads the HUB, which is
		/// expected to read "UI_Redirection".
		/// </summary>
		void championInventoryCallback(object sender, PopUpAnswer args) {
			if(args.Action == PopUpAction.Confirm) {
				if (Environment == EnvironmentTypes.Metagame) {
					MenuStack.PopAllAbove(RootClass);
					MenuStack.Push(typeof(ChampionInventory));
				} else {
					Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(ChampionInventory));
					GetBridge<GameplayBridge>().LoadHUB();
				}
			}
		}

		void SpecialShopCallback(object sender, PopUpAnswer args) {
			if(args.Action == PopUpAction.Confirm) {
				if (Environment == EnvironmentTypes.Metagame) {
					RedirectionManager.Redirect(
						this,
						RedirectionType.SpecialShop,
						remainRedirectionType: "ShopInventory",
						enableAnimation: false
					);
				} else {
					// Outside the metagame, the tab index is cached along with the view type so
					// the HUB can open the shop on the special tab.
					Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(ShopView));
					Stage.World.TemporaryCache.SetData<string>("UI_RedirectionTabIndex", Bridges.Shop.ShopBridge.TAB_INDEX_SPECIAL);
					GetBridge<GameplayBridge>().LoadHUB();
				}
			}
		}

		void GuildShopCallback(object sender, PopUpAnswer args) {
			if(args.Action == PopUpAction.Confirm) {
				if (Environment == EnvironmentTypes.Metagame) {
					RedirectionManager.Redirect(
						this,
						RedirectionType.GuildShop,
						remainRedirectionType: "ShopInventory",
						enableAnimation: false
					);
				} else {
					// Same as the special shop path, but the cached tab is the guild tab.
					Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(ShopView));
					Stage.World.TemporaryCache.SetData<string>("UI_RedirectionTabIndex", Bridges.Shop.ShopBridge.TAB_INDEX_GUILD);
					GetBridge<GameplayBridge>().LoadHUB();
				}
			}
		}

		/// <summary>
		/// A redirection is pending if any one of the three keys holds a live-ops string that is
		/// not empty, a notification or a menu type.
		/// </summary>
		public bool HasPendingRedirection() {
			// check whether HUB was loaded with additional metadata
			var liveOpsRedirection = GetCachedData<string>("UI_liveOpsRedirection");
			// or whenever a notification is being redirected
			var n = GetCachedData<Notification>("UI_NotificationRedirection");
			var t = GetCachedData<Type>("UI_Redirection");

			return !string.IsNullOrEmpty(liveOpsRedirection) || n != null || t != null;
		}

		public void ClearPendingRedirections() {
			// dismiss any pending redirections
			this.ReleaseCachedData("UI_liveOpsRedirection");
			this.ReleaseCachedData("UI_NotificationRedirection");
			this.ReleaseCachedData("UI_Redirection");
		}

		public void GearInventoryFullAlert() {
			PopUpArgs args = new PopUpArgs();

			args.MessageStrID = "menu.error_inventory_full_gear_body";
			args.TitleStrID = "menu.error_inventory_full_gear_title";
			args.ShowCloseButton = true;
			args.ConfirmLabelID = "menu.error_inventory_full_gear_button";
			args.ShowCancelButton = false;
			args.ShowConfirmButton = true;
			args.IconPath = null;
			args.Callback = GearInventoryCallback;
			args.CallbackParams = null;

			GetControl<GenericAlert>().Alert(args);
		}

		/// <summary>
		/// Both paths open the champion inventory on the gear tab. Outside the metagame, the tab
		/// travels through the cache as "UI_RedirectionDetail".
		/// </summary>
		void GearInventoryCallback(object sender, PopUpAnswer args) {
			if(args.Action == PopUpAction.Confirm) {
				if (Environment == EnvironmentTypes.Metagame) {
                    MenuStack.PopAllAbove(RootClass);
					MenuStack.Push(typeof(ChampionInventory), new ChampionInventoryParams(InventoryTab.Gear));
				} else {
					ChampionInventoryParams p = new ChampionInventoryParams();
					p.Tab = InventoryTab.Gear;

					Stage.World.TemporaryCache.SetData<Type>("UI_Redirection", typeof(ChampionInventory));
					Stage.World.TemporaryCache.SetData<ChampionInventoryParams>("UI_RedirectionDetail", p);
					GetBridge<GameplayBridge>().LoadHUB();
				}
			}
		}

		void KeyPressedEventHandler(object sender, KeyPressEventArgs e)
		{
			if(Profile != null && Profile.IsDeveloper && (MenuStack.Top is Main || MenuStack.Top is JournalToday || MenuStack.Top is SocialHub))
			{
				switch(e.key)
				{
					case Ixtarex.Engine.Keyboard.Key.I:
						PushDebugMenu(null);
						break;

					default:
						break;
				}
			}
		}

		private void HudComponent_ShowGamepadPopUpEvent(object sender, EventArgs e) {
			// In the tutorial map, when no tutorial is running, gamepad mode is stored as the
			// default and switched on without asking. In every other case the player is prompted.
			if (IsPlayerInTutorialMap && !GetBridge<TutorialBridge>().IsTutorialRunning) {
				LocalStorageManager.SetData<bool>("HISTORY.KEY_USE_GAMEPAD_DEFAULT", true);
				ControlModeManager.ControlMode_Gamepad();
			} else {
				ShowGamepadPopUp();
			}
		}
	}
}
