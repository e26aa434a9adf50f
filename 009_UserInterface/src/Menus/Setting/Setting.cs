/*
 * Builds and runs the settings menu: a row of tab buttons at the bottom switches which of several
 * tab panels (general, language, about, hint, and on Android also redeem and graphics) is visible.
 * Init creates the panels and the tab list, OnPush fetches the settings bridge and its settings
 * object, OnFocusIn sizes and selects the tab list on its first refresh, and Destroy saves the
 * settings back through the bridge. Before the user switches tabs or leaves, static empty-button
 * flags are checked and a warning alert may block the action. The IFastAccess members read and
 * write the private fields by number.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using static Ixtarex.Engine.AuthenticationComponent;
using static Ixtarex.Engine.LocalizationComponent;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.Setting.Controls;

namespace UserInterface.Menus.Setting
{
	public class Setting : MenuBase, IFastAccess
	{
		/// <summary>
		/// Static flags that PopUpEmptyAssignButton and OnBackKeyPress read; PopUpEmptyAssignButton
		/// clears the binding flag every time it runs, and the empty-button flags decide whether
		/// the warning alert appears.
		/// </summary>
		public static bool isBindingActive = false;
		public static bool isEmptyButtonInGame = false;
		public static bool isEmptyButtonMenu = false;
		public static bool isEmptyButtonInGameXBox = false;

		private SettingBridge _settingBridge;

		private SettingVO _settingVo;

		/// <summary>
		/// Tab index from the push parameter; OnFocusIn selects it on the first refresh, so it
		/// stays 0 (general) when no parameter is given.
		/// </summary>
		private int _reservedTabIndex;

		private BitmapBase mc_gameBg;

		private BitmapBase mc_languageBg;

		private BitmapBase mc_legalBg;

		private NineSliceBase mc_separator1;

		private NineSliceBase mc_separator2;

		private ScrollableListBase list_tabs;

		private SettingTabGeneral settingTabGeneral;

		private SettingTabLanguage settingTabLanguage;

		private SettingTabAbout settingTabAbout;

		private SettingTabGraphicsAndroid settingTabGraphicAndroid;

		/// <summary>
		/// Tab panels in tab-button order; on Android it holds General, Redeem, Language, About,
		/// Graphics, Hint (six), and elsewhere General, Language, About, Hint (four).
		/// </summary>
		private List<Sprite> tabList;

		/// <summary>
		/// Index in tabList of the panel now shown; TabsItemSelectHandler hides this panel before
		/// it shows the new one.
		/// </summary>
		private int currentTab;

		private bool isWarningPopupActive;

		private SettingTabRedeem settingTabRedeem;

		private SettingTabHint settingTabHint;

		private int tabIndex;

		public List<CustomerCareIssueVO> ListIssue;

		/// <summary>
		/// Field-name-to-token map, built once by GetFastToken.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public Setting() : base()
		{
			Name = "menu_setting";
			TitleStrId = "menu.settings_title";
			Mockup = "dh6_settings_01.png";
		}

		protected override void Init()
		{
			base.Init();
			// Three identical backgrounds at x 43, 701 and 1351 form three columns; they ignore
			// input so that clicks reach the tab controls above them.
			mc_gameBg = new BitmapBase(Assets.menuSettings.settings_bg);
			mc_gameBg.Name = "mc_gameBg";
			mc_gameBg.MouseChildren = false;
			mc_gameBg.MouseEnabled = false;
			mc_gameBg.X = 43f;
			mc_gameBg.Y = 224f;
			AddChild(mc_gameBg);
			mc_languageBg = new BitmapBase(Assets.menuSettings.settings_bg);
			mc_languageBg.Name = "mc_languageBg";
			mc_languageBg.MouseChildren = false;
			mc_languageBg.MouseEnabled = false;
			mc_languageBg.X = 701f;
			mc_languageBg.Y = 224f;
			AddChild(mc_languageBg);
			mc_legalBg = new BitmapBase(Assets.menuSettings.settings_bg);
			mc_legalBg.Name = "mc_legalBg";
			mc_legalBg.MouseChildren = false;
			mc_legalBg.MouseEnabled = false;
			mc_legalBg.X = 1351f;
			mc_legalBg.Y = 224f;
			AddChild(mc_legalBg);
			mc_separator1 = new NineSliceBase(Assets.menuMissions.mission_separator);
			mc_separator1.Name = "mc_separator1";
			// A 90-degree rotation makes the 780-long separator a vertical line between two
			// columns.
			mc_separator1.RotationZ = 90f;
			mc_separator1.X = 703f;
			mc_separator1.Y = 275f;
			mc_separator1.ResizedWidth = 780f;
			mc_separator1.Alpha = 0.3f;
			AddChild(mc_separator1);
			mc_separator2 = new NineSliceBase(Assets.menuMissions.mission_separator);
			mc_separator2.Name = "mc_separator2";
			mc_separator2.RotationZ = 90f;
			mc_separator2.X = 1353f;
			mc_separator2.Y = 275f;
			mc_separator2.ResizedWidth = 780f;
			mc_separator2.Alpha = 0.3f;
			AddChild(mc_separator2);
			settingTabGeneral = new SettingTabGeneral();
			settingTabGeneral.Name = "settingTabGeneral";
			// Only the general tab is left visible at start, matching currentTab's default of 0.
			settingTabGeneral.Root = Root;
			AddChild(settingTabGeneral);
			settingTabLanguage = new SettingTabLanguage();
			settingTabLanguage.Name = "settingTabLanguage";
			settingTabLanguage.Visible = false;
			AddChild(settingTabLanguage);
			settingTabAbout = new SettingTabAbout();
			settingTabAbout.Name = "settingTabAbout";
			settingTabAbout.Visible = false;
			AddChild(settingTabAbout);
			if (RootManager.IsAndroid)
			{
				settingTabGraphicAndroid = new SettingTabGraphicsAndroid();
				settingTabGraphicAndroid.Name = "settingTabGraphicAndroid";
				settingTabGraphicAndroid.Visible = false;
				AddChild(settingTabGraphicAndroid);
			}
			tabList = new List<Sprite>();
			tabList.Add(settingTabGeneral);
			tabList.Add(settingTabLanguage);
			tabList.Add(settingTabAbout);
			if (RootManager.IsAndroid)
			{
				tabList.Add(settingTabGraphicAndroid);
			}
			if (RootManager.IsAndroid)
			{
				settingTabRedeem = new SettingTabRedeem();
				settingTabRedeem.Name = "settingTabRedeem";
				settingTabRedeem.Visible = false;
				AddChild(settingTabRedeem);
				// Redeem goes in at index 1, so Language, About and Graphics each move one place
				// later; TabsItemDataHandler's Android labels follow this shifted order.
				tabList.Insert(1, settingTabRedeem);
			}
			settingTabHint = new SettingTabHint();
			settingTabHint.Name = "settingTabHint";
			settingTabHint.Visible = false;
			AddChild(settingTabHint);
			// Hint is added last, so it ends up at index 5 on Android and index 3 elsewhere, which
			// is where the controller-only tab sits in the list.
			tabList.Add(settingTabHint);
			BitmapBase bottom_bar = new BitmapBase(Assets.commonMisc.bottom_frame);
			bottom_bar.Name = "mc_bottom";
			bottom_bar.MouseChildren = false;
			bottom_bar.MouseEnabled = false;
			bottom_bar.Y = Master.Bottom - 108f;
			AddChild(bottom_bar);
			Rectangle listRect = new Rectangle(0f, 0f, 1952f, 144f);
			list_tabs = new ScrollableListBase(default(ListStrategies), typeof(CommonTabButton), listRect, listRect, 1f, 1, 0f, 0f, false, 0.1f, 0.1f, 0.75f, 20f);
			list_tabs.Name = "list_tabs";
			list_tabs.CreateItemFunction = TabBtnCreateHandler;
			list_tabs.Y = 1018f;
			list_tabs.AddMask();
			list_tabs.SfxItemTap = "sfx_ui_tabs";
			AddChild(list_tabs);
			// The subscription is made only on clients, and Destroy removes it under the same
			// condition so that the add and the remove stay paired.
			if (Root.Stage.World.Synchronization.IsClient)
			{
				Root.Stage.World.Authentication.TransferCodeAction += settingTabGeneral.Auth_TransferCodeActionCallback;
			}
		}

		protected override void Destroy()
		{
			if (Root.Stage.World.Synchronization.IsClient)
			{
				Root.Stage.World.Authentication.TransferCodeAction -= settingTabGeneral.Auth_TransferCodeActionCallback;
			}
			base.Destroy();
			// This relies on OnPush having set _settingBridge and _settingVo.
			_settingBridge.Save(_settingVo);
			FreemiumBar control = Root.GetControl<FreemiumBar>();
			control.OnBackPressed -= OnBackPressed;
			control = Root.GetControl<FreemiumBar>();
			control.OnHomePressed -= OnHomePressed;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			Stage.World.Localization.LanguageChanged += LanguageChangedHandler;
			settingTabGeneral.RegisterFocusedListeners();
			settingTabAbout.RegisterFocusedListeners();
			settingTabLanguage.RegisterFocusedListeners();
			if (RootManager.IsAndroid)
			{
				settingTabRedeem.RegisterFocusedListeners();
				settingTabGraphicAndroid.RegisterFocusedListeners();
			}
			// The list handlers are attached only while the menu has focus;
			// UnregisterFocusedListeners removes the same set in the same order of groups.
			list_tabs.ItemData += TabsItemDataHandler;
			list_tabs.ItemSelect += TabsItemSelectHandler;
			list_tabs.ItemDeselect += TabsItemDeselectionHandler;
			Stage.World.GetGlobalComponent<ControlModeManager>().ControlChangeEvent += ControlChangeEventHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			Stage.World.Localization.LanguageChanged -= LanguageChangedHandler;
			settingTabGeneral.UnregisterFocusedListeners();
			settingTabAbout.UnregisterFocusedListeners();
			settingTabLanguage.UnregisterFocusedListeners();
			if (RootManager.IsAndroid)
			{
				settingTabRedeem.UnregisterFocusedListeners();
				settingTabGraphicAndroid.UnregisterFocusedListeners();
			}
			list_tabs.ItemData -= TabsItemDataHandler;
			list_tabs.ItemSelect -= TabsItemSelectHandler;
			list_tabs.ItemDeselect -= TabsItemDeselectionHandler;
			Stage.World.GetGlobalComponent<ControlModeManager>().ControlChangeEvent -= ControlChangeEventHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			_settingBridge = Root.GetBridge<SettingBridge>();
			_settingVo = _settingBridge.GetSetting();
			// The bridge must be fetched first, because the general and redeem tabs receive it
			// here.
			settingTabGeneral.Init(Root, _settingBridge);
			settingTabAbout.Init(base.MenuStack, Root);
			settingTabLanguage.Init();
			if (GameApplication.Instance.PlatformId == PlatformId.Android)
			{
				// This test uses the platform id rather than RootManager.IsAndroid, which Init
				// used to decide whether the redeem tab exists.
				settingTabHint.Init(Root);
				settingTabRedeem.Init(Root, _settingBridge);
			}
			if (e.Param != null)
			{
				// The push parameter is taken as a tab index; any value that is not a boxed int
				// throws here.
				_reservedTabIndex = (int)e.Param;
			}
			GetProfileIssueList();
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			FreemiumBar control = Root.GetControl<FreemiumBar>();
			// The bar callbacks are added on each focus in; OnBackPressed and OnHomePressed clear
			// them before leaving, and Destroy removes them.
			control.OnBackPressed += OnBackPressed;
			control = Root.GetControl<FreemiumBar>();
			control.OnHomePressed += OnHomePressed;
			// Tab count and the initial selection are set only when data is stale; the focus-ins
			// after that keep the user's current tab.
			if (!IsDataUpToDate)
			{
				IsDataUpToDate = true;
				RefreshData();
				if (RootManager.IsControllerConnected)
				{
					// With a controller there is one extra tab for the control hints: 6 on Android
					// and 4 on Windows, against 5 and 3 without one. A connected controller on any
					// other platform leaves the count unchanged.
					if (GameApplication.Instance.PlatformId == PlatformId.Android)
					{
						list_tabs.ItemCount = 6;
					}
					else if (GameApplication.Instance.PlatformId == PlatformId.Windows)
					{
						list_tabs.ItemCount = 4;
					}
				}
				else if (RootManager.IsAndroid)
				{
					list_tabs.ItemCount = 5;
				}
				else
				{
					list_tabs.ItemCount = 3;
				}
				list_tabs.SelectedIndex = _reservedTabIndex;
			}
			settingTabGeneral.RefreshCustomerCareRedDot();
		}

		private void StageResizedHandler(object sender, EventArgs e)
		{
		}

		private void LanguageChangedHandler(Culture? from, Culture to)
		{
			RefreshData();
		}

		private void ControlChangeEventHandler(object sender, ControlChangeEventArgs e)
		{
			// Does the same count switch as OnFocusIn, but runs at runtime whenever the control
			// mode changes.
			if (RootManager.IsControllerConnected)
			{
				if (GameApplication.Instance.PlatformId == PlatformId.Android)
				{
					list_tabs.ItemCount = 6;
					if (settingTabHint.GetChildByName("list_xbox") != null)
					{
						// The hint tab's controller list is shown again if the hint tab has one.
						settingTabHint.GetChildByName("list_xbox").Visible = true;
					}
				}
				else if (GameApplication.Instance.PlatformId == PlatformId.Windows)
				{
					list_tabs.ItemCount = 4;
				}
			}
			else
			{
				// Index 5 is the Android control tab; when the controller goes away the selection
				// moves back to general before the count drops to 5, which removes that index.
				if (list_tabs.SelectedIndex == 5)
				{
					list_tabs.SelectedIndex = 0;
				}
				if (GameApplication.Instance.PlatformId == PlatformId.Android)
				{
					list_tabs.ItemCount = 5;
				}
				else
				{
					list_tabs.ItemCount = 3;
				}
			}
		}

		/// <summary>
		/// Wraps the default button factory to add a "mc_news" icon; TabsItemDataHandler looks the
		/// icon up by that name and hides it.
		/// </summary>
		private DisplayObject TabBtnCreateHandler(int itemIndex, object[] args)
		{
			CommonTabButton commonTabButton = list_tabs.DefaultCreateItemFunction(itemIndex, args) as CommonTabButton;
			NewsIcon newsIcon = new NewsIcon(NewsIconType.New);
			newsIcon.Name = "mc_news";
			newsIcon.X = 302f;
			newsIcon.Y = 12f;
			newsIcon.MouseChildren = false;
			newsIcon.MouseEnabled = false;
			commonTabButton.Content.AddChild(newsIcon);
			return commonTabButton;
		}

		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			CommonTabButton commonTabButton = e.DisplayItem as CommonTabButton;
			commonTabButton.IsSelected = (list_tabs.SelectedIndex == e.ItemIndex);
			// This first chain gives the non-Android labels and the controller tab's label. On
			// Android the chain below overrides indexes 1 to 4 to match the Redeem insert; for
			// example, index 1 becomes "android.ACCOUNT_REDEEM_AND" instead of language.
			if (e.ItemIndex == 0)
			{
				commonTabButton.LabelID = "menu.settings_tab_general";
			}
			else if (e.ItemIndex == 1)
			{
				commonTabButton.LabelID = "menu.settings_language";
			}
			else if (e.ItemIndex == 2)
			{
				commonTabButton.LabelID = "menu.settings_tab_about";
			}
			else if (RootManager.IsControllerConnected && ((e.ItemIndex == 3 && GameApplication.Instance.PlatformId == PlatformId.Windows) || (e.ItemIndex == 5 && RootManager.IsAndroid)))
			{
				commonTabButton.LabelID = "windows.CONTROL";
			}
			if (RootManager.IsAndroid)
			{
				if (e.ItemIndex == 1)
				{
					commonTabButton.LabelID = "android.ACCOUNT_REDEEM_AND";
				}
				else if (e.ItemIndex == 2)
				{
					commonTabButton.LabelID = "menu.settings_language";
				}
				else if (e.ItemIndex == 3)
				{
					commonTabButton.LabelID = "menu.settings_tab_about";
				}
				else if (e.ItemIndex == 4)
				{
					commonTabButton.LabelID = "android.GRAPHICS";
				}
			}
			NewsIcon newsIcon = commonTabButton.Content.GetChildByName("mc_news") as NewsIcon;
			newsIcon.Visible = false;
		}

		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			// With a controller, moving to any tab other than 5 is cancelled when
			// PopUpEmptyAssignButton shows its warning, and the current panel stays visible.
			if (RootManager.IsControllerConnected && e.ItemIndex != 5 && PopUpEmptyAssignButton())
			{
				return;
			}
			(e.DisplayItem as CommonTabButton).IsSelected = true;
			tabList[currentTab].Visible = false;
			currentTab = e.ItemIndex;
			// The list index is used directly as the tabList index, so ItemCount must not go past
			// tabList's length for the current platform.
			tabList[e.ItemIndex].Visible = true;
			TrackingBridgeRef.FocusTab(e.ItemIndex);
			if (RootManager.IsControllerConnected && e.ItemIndex != 5)
			{
				tabIndex = e.ItemIndex;
			}
			else
			{
				tabIndex = e.ItemIndex;
			}
		}

		/// <summary>
		/// Returns true only when it has opened the blank-hint warning: no alert is already showing
		/// and at least one empty-button flag is set. In gamepad mode the hint tab first checks the
		/// in-game controller buttons again, which may update those flags.
		/// </summary>
		public bool PopUpEmptyAssignButton()
		{
			if (isBindingActive)
			{
				isBindingActive = false;
			}
			if (ControlModeManager.IsGamePadMode())
			{
				settingTabHint.CheckEmptyButtonsInGameXBox();
			}
			if (Root != null && !isBindingActive)
			{
				GenericAlert genericAlert = Root.GetControl<GenericAlert>();
				if (genericAlert?.CurrentGenericAlert == null && (isEmptyButtonInGame || isEmptyButtonMenu || isEmptyButtonInGameXBox))
				{
					Root.GetControl<GenericAlert>().Alert("windows.BLANK_HINT_WARNING", "menu.common_alert_title_warning", "menu.common_btn_ok", "Cancel", OnAssignConfirmHandler, true, false, null, null, true, true, false, false);
					isWarningPopupActive = true;
					return true;
				}
			}
			return false;
		}

		private void OnAssignConfirmHandler(object sender, PopUpAnswer args)
		{
			// Confirm takes effect only if this menu is still on top of the stack; Cancel has no
			// such check.
			if (args.Action == PopUpAnswer.PopUpAction.Confirm && MenuStack.Top.Name == "menu_setting")
			{
				// Both answers hide tabs 0 to 3 and move to a hint-related index: 5 with a
				// controller, and otherwise 3 on confirm or 4 on cancel.
				if (RootManager.IsControllerConnected)
				{
					tabList[4].Visible = false;
					tabList[5].Visible = true;
					list_tabs.SelectedIndex = 5;
				}
				else
				{
					tabList[4].Visible = true;
					list_tabs.SelectedIndex = 3;
				}
				tabList[0].Visible = false;
				tabList[1].Visible = false;
				tabList[2].Visible = false;
				tabList[3].Visible = false;
			}
			else if (args.Action == PopUpAnswer.PopUpAction.Cancel)
			{
				if (RootManager.IsControllerConnected)
				{
					tabList[4].Visible = false;
					tabList[5].Visible = true;
					list_tabs.SelectedIndex = 5;
				}
				else
				{
					tabList[4].Visible = true;
					list_tabs.SelectedIndex = 4;
				}
				tabList[0].Visible = false;
				tabList[1].Visible = false;
				tabList[2].Visible = false;
				tabList[3].Visible = false;
			}
		}

		/// <summary>
		/// Only the button's highlight changes here; hiding the panel is done by
		/// TabsItemSelectHandler.
		/// </summary>
		private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as CommonTabButton).IsSelected = false;
		}

		private void RefreshData()
		{
			settingTabGeneral.RefreshData();
			settingTabAbout.RefreshData();
			// The language tab is rebuilt through Init, so after a language change it shows the
			// new culture.
			settingTabLanguage.Init();
			if (RootManager.IsAndroid)
			{
				settingTabRedeem.RefreshData();
				// The graphics component lookup is null-conditional, so the graphics tab may
				// receive null when the stage or world is missing.
				settingTabGraphicAndroid.Init(Stage?.World?.GetGlobalComponent<GraphicsSettingsComponent>());
			}
		}

		public void GetProfileIssueList()
		{
			// Asks the bridge to update the customer care messages.
			_settingBridge.UpdateCustomerCareMessages();
		}

		public override void OnBackKeyPress()
		{
			// The return value is ignored: the alert may open, and the flags check below still
			// stops the back from reaching the bar while in-game or menu buttons are empty.
			PopUpEmptyAssignButton();
			FreemiumBar control = Root.GetControl<FreemiumBar>();
			if (control != null && ShowFreemiumBar && control.MouseEnabled && !isEmptyButtonInGame && !isEmptyButtonMenu)
			{
				control.OnBackKeyPress();
			}
		}

		private void OnBackPressed()
		{
			if (!PopUpEmptyAssignButton())
			{
				// The bar callbacks are cleared before popping, so a repeated press cannot reach
				// this menu after it has left the stack.
				Root.GetControl<FreemiumBar>().OnBackPressed = null;
				Root.GetControl<FreemiumBar>().OnHomePressed = null;
				Root.MenuStack.Pop();
			}
		}

		private void OnHomePressed()
		{
			if (!PopUpEmptyAssignButton())
			{
				Root.GetControl<FreemiumBar>().OnBackPressed = null;
				Root.GetControl<FreemiumBar>().OnHomePressed = null;
				// When the root menu class is in the stack, everything above it is popped.
				// Otherwise menus are popped until the type of the top menu is reported at index 0
				// or not found.
				if (Root.MenuStack.GetMenuIndexInStack(Root.RootClass) > -1)
				{
					Root.MenuStack.PopAllAbove(Root.RootClass);
				}
				else
				{
					while (Root.MenuStack.GetMenuIndexInStack(Root.MenuStack.Top.GetType()) > 0)
					{
						Root.MenuStack.Pop();
					}
				}
			}
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level means the field belongs to an ancestor class, so the call goes up
			// the chain with the level lowered by one. Token numbers 1 to 20 follow the order of
			// the names in GetFastToken.
			if (level != 0)
			{
				base.SetInheritedFastValue(token, level - 1, value);
				return;
			}
			switch (token)
			{
			case 1:
				_settingBridge = (SettingBridge)value;
				break;
			case 2:
				_settingVo = (SettingVO)value;
				break;
			case 3:
				_reservedTabIndex = (int)value;
				break;
			case 4:
				mc_gameBg = (BitmapBase)value;
				break;
			case 5:
				mc_languageBg = (BitmapBase)value;
				break;
			case 6:
				mc_legalBg = (BitmapBase)value;
				break;
			case 7:
				mc_separator1 = (NineSliceBase)value;
				break;
			case 8:
				mc_separator2 = (NineSliceBase)value;
				break;
			case 9:
				list_tabs = (ScrollableListBase)value;
				break;
			case 10:
				settingTabGeneral = (SettingTabGeneral)value;
				break;
			case 11:
				settingTabLanguage = (SettingTabLanguage)value;
				break;
			case 12:
				settingTabAbout = (SettingTabAbout)value;
				break;
			case 13:
				settingTabGraphicAndroid = (SettingTabGraphicsAndroid)value;
				break;
			case 14:
				tabList = (List<Sprite>)value;
				break;
			case 15:
				currentTab = (int)value;
				break;
			case 16:
				isWarningPopupActive = (bool)value;
				break;
			case 17:
				settingTabRedeem = (SettingTabRedeem)value;
				break;
			case 18:
				settingTabHint = (SettingTabHint)value;
				break;
			case 19:
				tabIndex = (int)value;
				break;
			case 20:
				ListIssue = (List<CustomerCareIssueVO>)value;
				break;
			default:
				// Any token outside 1 to 20 at this level throws rather than being ignored.
				throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.GetInheritedFastValue(token, level - 1);
			}
			switch (token)
			{
			case 1:
				return _settingBridge;
			case 2:
				return _settingVo;
			case 3:
				return _reservedTabIndex;
			case 4:
				return mc_gameBg;
			case 5:
				return mc_languageBg;
			case 6:
				return mc_legalBg;
			case 7:
				return mc_separator1;
			case 8:
				return mc_separator2;
			case 9:
				return list_tabs;
			case 10:
				return settingTabGeneral;
			case 11:
				return settingTabLanguage;
			case 12:
				return settingTabAbout;
			case 13:
				return settingTabGraphicAndroid;
			case 14:
				return tabList;
			case 15:
				return currentTab;
			case 16:
				return isWarningPopupActive;
			case 17:
				return settingTabRedeem;
			case 18:
				return settingTabHint;
			case 19:
				return tabIndex;
			case 20:
				return ListIssue;
			default:
				throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Synchronized on a static method locks on the type, so only one thread builds the map
		/// even when first calls run in parallel.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int GetFastToken(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				string[] fieldNames = new string[]
				{
					"_settingBridge", "_settingVo", "_reservedTabIndex", "mc_gameBg", "mc_languageBg",
					"mc_legalBg", "mc_separator1", "mc_separator2", "list_tabs", "settingTabGeneral",
					"settingTabLanguage", "settingTabAbout", "settingTabGraphicAndroid", "tabList", "currentTab",
					"isWarningPopupActive", "settingTabRedeem", "settingTabHint", "tabIndex", "ListIssue"
				};
				Dictionary<FastTokenKey, int> dictionary = new Dictionary<FastTokenKey, int>(20);
				for (int i = 0; i < fieldNames.Length; i++)
				{
					// Tokens are numbered from 1 in array order, matching the switch cases in
					// SetFastValue and GetFastValue.
					dictionary[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Setting", fieldNames[i])] = i + 1;
				}
				__FastAccessMap = dictionary;
			}
			int value;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out value))
			{
				// An unknown name is looked up in MenuBase with the level raised by one, which
				// counts how many classes up the field lives.
				return MenuBase.GetFastToken(fastTokenKey, level + 1);
			}
			// The level is packed above bit 24. For example, "list_tabs" at level 0 gives 9, and
			// at level 2 it gives 9 | (2 << 24) = 33554441.
			return value | (level << 24);
		}
	}
}
