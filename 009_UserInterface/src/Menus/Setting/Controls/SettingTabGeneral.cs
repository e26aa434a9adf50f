/*
 * Builds the general tab's buttons in code and mirrors the stored settings on them. Init supplies
 * the root and the setting bridge. RefreshData then reads a SettingVO from the bridge into the
 * toggles and keeps it. Each toggle handler flips its button first and writes the new state back,
 * so the button and the stored value stay in step. The three bottom buttons push the customer care
 * screen and the two handover code popups on the root's menu stack, and the owner adds and removes
 * all handlers in pairs.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;

namespace UserInterface.Menus.Setting.Controls
{
	/// <summary>
	/// The settings' general tab: toggles for the notifications, the power saving mode, the
	/// transitions' auto skip and the advanced MOBA HUD, each written to the game's preferences
	/// through the setting bridge, and the customer care button with its red dot.
	/// </summary>
	class SettingTabGeneral : Sprite
	{
		/// <summary>
		/// Null until Init. RefreshData and every toggle handler need it.
		/// </summary>
		private SettingBridge _settingBridge;
		/// <summary>
		/// Cached by RefreshData. The auto skip and advanced HUD handlers write into it, so they
		/// rely on RefreshData having run.
		/// </summary>
		private SettingVO _settingVo;

		private CommonToggleButton btn_notifications;
		private CommonToggleButton btn_powerSaving;
		private CommonToggleButton btn_autoSkip;
		private CommonToggleButton btn_advancedMobaHud;
		private SimpleButton btn_customerCare;
		private SimpleButton btn_createHandoverCode;
		private SimpleButton btn_useHandoverCode;
		private Sprite mc_customerCareRedDot;

		public RootManager Root { get; set; }

		public SettingTabGeneral()
		{
			// The toggles stack from y 300 in steps of 120, and the bottom row follows at 780.
			btn_notifications = CreateToggle("btn_notifications", "menu.settings_notifications", 300f);
			btn_powerSaving = CreateToggle("btn_powerSaving", "menu.settings_power_saving", 420f);
			btn_autoSkip = CreateToggle("btn_autoSkip", "menu.settings_auto_skip", 540f);
			btn_advancedMobaHud = CreateToggle("btn_advancedMobaHud", "menu.settings_advanced_moba_hud", 660f);
			btn_customerCare = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_customerCare.Name = "btn_customerCare";
			btn_customerCare.X = 185f;
			btn_customerCare.Y = 780f;
			btn_customerCare.LabelID = "menu.settings_customer_care";
			AddChild(btn_customerCare);
			// The three bottom buttons share y 780 and sit 515 apart in x: 185, 700 and 1215.
			btn_createHandoverCode = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_createHandoverCode.Name = "btn_createHandoverCode";
			btn_createHandoverCode.X = 700f;
			btn_createHandoverCode.Y = 780f;
			btn_createHandoverCode.LabelID = "menu.settings_create_handover_code";
			AddChild(btn_createHandoverCode);
			btn_useHandoverCode = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_useHandoverCode.Name = "btn_useHandoverCode";
			btn_useHandoverCode.X = 1215f;
			btn_useHandoverCode.Y = 780f;
			btn_useHandoverCode.LabelID = "menu.settings_use_handover_code";
			AddChild(btn_useHandoverCode);
			mc_customerCareRedDot = new Sprite();
			mc_customerCareRedDot.Name = "mc_customerCareRedDot";
			mc_customerCareRedDot.Visible = false;
			// The red dot is a child of the customer care button, so it moves and hides with it.
			// It starts hidden until RefreshCustomerCareRedDot says otherwise.
			btn_customerCare.AddChild(mc_customerCareRedDot);
		}

		/// <summary>
		/// Places a toggle at x 185 and the given y, labels it and adds it to the tab. The caller
		/// keeps the returned button for its handlers.
		/// </summary>
		private CommonToggleButton CreateToggle(string name, string labelId, float y)
		{
			var toggle = new CommonToggleButton(UserInterface.Assets.commonButton.btn_large_grey, UserInterface.Assets.commonButton.btn_large_orange);
			toggle.Name = name;
			toggle.X = 185f;
			toggle.Y = y;
			toggle.LabelID = labelId;
			AddChild(toggle);
			return toggle;
		}

		public void Init(RootManager root, SettingBridge settingBridge)
		{
			Root = root;
			_settingBridge = settingBridge;
		}

		public void RefreshData()
		{
			_settingVo = _settingBridge.GetSetting();
			btn_notifications.IsSelected = _settingVo.IsNotificationsOn;
			btn_powerSaving.IsSelected = _settingVo.IsPowerSavingOn;
			btn_autoSkip.IsSelected = _settingVo.AutoSkipTransitions;
			btn_advancedMobaHud.IsSelected = _settingVo.IsAdvancedMobaHudOn;
			// Power saving is hidden where the bridge says the mode can't be had, but its toggle
			// still mirrors the stored value.
			btn_powerSaving.Visible = _settingBridge.CheckIfYouCanHavePowerSavingMode();
			RefreshCustomerCareRedDot();
		}

		public void RefreshCustomerCareRedDot()
		{
			// The null check lets this run before Init, and in that case the dot stays hidden.
			mc_customerCareRedDot.Visible = _settingBridge != null && _settingBridge.IsCustomerCareUnread();
		}

		public void RegisterFocusedListeners()
		{
			btn_notifications.TouchEnd += NotificationsTouchEndHandler;
			btn_powerSaving.TouchEnd += PowerSavingTouchEndHandler;
			btn_autoSkip.TouchEnd += AutoSkipTouchEndHandler;
			btn_advancedMobaHud.TouchEnd += AdvancedMobaHudTouchEndHandler;
			btn_customerCare.TouchEnd += CustomerCareTouchEndHandler;
			btn_createHandoverCode.TouchEnd += CreateHandoverCodeTouchEndHandler;
			btn_useHandoverCode.TouchEnd += UseHandoverCodeTouchEndHandler;
		}

		public void UnregisterFocusedListeners()
		{
			btn_notifications.TouchEnd -= NotificationsTouchEndHandler;
			btn_powerSaving.TouchEnd -= PowerSavingTouchEndHandler;
			btn_autoSkip.TouchEnd -= AutoSkipTouchEndHandler;
			btn_advancedMobaHud.TouchEnd -= AdvancedMobaHudTouchEndHandler;
			btn_customerCare.TouchEnd -= CustomerCareTouchEndHandler;
			btn_createHandoverCode.TouchEnd -= CreateHandoverCodeTouchEndHandler;
			btn_useHandoverCode.TouchEnd -= UseHandoverCodeTouchEndHandler;
		}

		/// <summary>
		/// The world's answer to a transfer code request: the tab shows the settings again.
		/// </summary>
		public void Auth_TransferCodeActionCallback(object sender, EventArgs e)
		{
			// Before Init there is no bridge to read from, so the callback does nothing.
			if (Root != null && _settingBridge != null)
			{
				RefreshData();
			}
		}

		private void NotificationsTouchEndHandler(object sender, TouchEventArgs e)
		{
			// The button is flipped first, so the value sent is the new state: touching an on
			// toggle sends false.
			btn_notifications.IsSelected = !btn_notifications.IsSelected;
			_settingBridge.ChangeNotificationOption(btn_notifications.IsSelected);
		}

		private void PowerSavingTouchEndHandler(object sender, TouchEventArgs e)
		{
			btn_powerSaving.IsSelected = !btn_powerSaving.IsSelected;
			_settingBridge.ChangePowerSavingMode(btn_powerSaving.IsSelected);
		}

		private void AutoSkipTouchEndHandler(object sender, TouchEventArgs e)
		{
			btn_autoSkip.IsSelected = !btn_autoSkip.IsSelected;
			// These two toggles go through the generic SetValue, with a key that matches the VO's
			// property name, so the cached VO is updated by hand to match.
			_settingVo.AutoSkipTransitions = btn_autoSkip.IsSelected;
			_settingBridge.SetValue("AutoSkipTransitions", btn_autoSkip.IsSelected);
		}

		private void AdvancedMobaHudTouchEndHandler(object sender, TouchEventArgs e)
		{
			btn_advancedMobaHud.IsSelected = !btn_advancedMobaHud.IsSelected;
			_settingVo.IsAdvancedMobaHudOn = btn_advancedMobaHud.IsSelected;
			_settingBridge.SetValue("IsAdvancedMobaHudOn", btn_advancedMobaHud.IsSelected);
		}

		private void CustomerCareTouchEndHandler(object sender, TouchEventArgs e)
		{
			// Root is set in Init, and these pushes assume it is there.
			Root.MenuStack.Push(typeof(CustomerCare));
		}

		private void CreateHandoverCodeTouchEndHandler(object sender, TouchEventArgs e)
		{
			Root.MenuStack.Push(typeof(HandoverCodeGenerationPopUp));
		}

		private void UseHandoverCodeTouchEndHandler(object sender, TouchEventArgs e)
		{
			Root.MenuStack.Push(typeof(HandoverCodeRetrievingPopUp));
		}

		/// <summary>
		/// Tells the player that this device now plays the account of the handover code.
		/// </summary>
		public static void ShowHandoverCodeSuccessPopup(RootManager root)
		{
			// Does nothing when root is null or it has no GenericAlert control.
			root?.GetControl<GenericAlert>()?.Alert("menu.settings_handover_code_success", "menu.common_alert_title_success", "menu.common_btn_ok", "menu.common_btn_cancel");
		}
	}
}
