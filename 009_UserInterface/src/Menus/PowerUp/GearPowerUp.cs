/*
 * Runs the gear power-up menu, where the player either upgrades one piece of gear with soft
 * currency or rerolls its sub stats with orb currencies, picked through a two-entry tab list.
 * OnPush picks the target gear, OnFocusIn selects a tab, and TabsItemSelectHandler calls
 * RefreshData to fill the stat lists, cost and buttons for that tab. An upgrade press calls
 * StartAction, which starts a VFX clip and sends PowerUpGear; on success the callback only records
 * the result, and OnClipEndHandler steps the clip through begin, idle and end stages, applies the
 * outcome and, in the x10 mode, starts the next attempt. Rerolls run as a fire-and-forget async
 * request that pushes a preview menu on success. A throbber transaction and suspended
 * notifications span each upgrade run and are ended either by the final clip or by a failed
 * response.
 */
using System;
using Game;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.Util;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using System.Collections.Generic;
using UserInterface.Controls.GearItem;
using Ixtarex.Engine.UI.Flash.Media;
using UserInterface.Managers;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.Aspects;
using UserInterface.Controls.Throbber;
using UserInterface.Assets;
using UserInterface.Config;
using UserInterface.Menus.Gacha.Controls;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Menus.Inventory;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using static Ixtarex.Engine.UI.Controls.ListView;
using static Ixtarex.Engine.UI.Controls.ScrollableListView;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.PowerUp.Controls;
using UserInterface.Menus.Help;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Controls.CommonMisc;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.Math;
using Ixtarex.Util.CS;
using UserInterface.Bridges.Gacha.VO;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.Sound;

namespace UserInterface.Menus.PowerUp
{
	/// <summary>
	/// Holds per-run state that the touch handlers, the server callback and the clip-end handler
	/// all share, so these fields must stay consistent across those three paths.
	/// </summary>
	[FastAccessProvider]
	public class GearPowerUp : MenuBase, IFastAccess
	{
		/// <summary>
		/// Chooses which branch RefreshData and the stat item handlers take; TabsItemSelectHandler
		/// sets it by casting the tab index, so tab 0 is Upgrade and tab 1 is ReRoll.
		/// </summary>
		GearPowerUpTab _currentTab;

		public GearPowerUpTab CurrentTab
		{
			get
			{
				return _currentTab;
			}
			set
			{
				_currentTab = value;
			}
		}

		/// <summary>
		/// Every instance created by StartAction is added here so ReleaseVFX can unhook and release
		/// them all; because StartAction calls ReleaseVFX first, normally only the current instance
		/// is held.
		/// </summary>
		protected List<VFX> list_vfxInstances = new List<VFX>();
		InventoryBridge _inventoryBridge;
		public GearVO PowerUpTargetGearVo { get; set; }
		/// <summary>
		/// Result of PreviewPowerUpGear as computed in RefreshData; RefreshDisplay sets it to null,
		/// and the stat handlers then fall back to the target's own values.
		/// </summary>
		public GearVO PowerUpPreviewGearVo { get; set; }
		public List<int> PowerUpMaterialIds { get; set; }
		public GearSetData.Type SetType { get; set; } = GearSetData.Type.NONE;
		public int SlotIndex { get; set; } = 1;

		/// <summary>
		/// Set when there is no gear at all; OnFocusIn then returns at once so nothing dereferences
		/// the null target.
		/// </summary>
		bool isEmpty;
		/// <summary>
		/// Stays false while a PowerUpGear request is pending; the looping idle clip keeps waiting
		/// until the callback sets it.
		/// </summary>
		bool isTransactionCompleted;
		/// <summary>
		/// The request can succeed while the upgrade itself fails, so this flag decides between the
		/// success and the fail clip.
		/// </summary>
		bool isPowerUpSuccessed;
		/// <summary>
		/// Sub stat reported by the last successful response; SubStatsItemDataHandler marks the row
		/// whose type matches it as increased.
		/// </summary>
		SubStats IncreasedSubStats;
		/// <summary>
		/// Sub status of the last response; the clip handler uses it to skip the "failed" label
		/// when the sub status is NotEnoughCurrency.
		/// </summary>
		GearPowerUpStatus PowerUpStatus;
		/// <summary>
		/// Remaining repeats of an upgrade run: 0 for a single press, 9 for x10, which gives up to
		/// ten attempts. Stop and app focus loss set it to 0 so the run ends after the current
		/// attempt.
		/// </summary>
		int gearUpgradeCounter;
		/// <summary>
		/// Set in RefreshData from the gear's star and display level, checked against the soft
		/// balance before each press and shown by RefreshBtnDisplay.
		/// </summary>
		int _upgradeCost;
		GearSubStatsRerollResponse _rerollResponse;
		protected VFXManager _vfxManager;

		public VFXManager VfxManager
		{
			get
			{
				return _vfxManager;
			}
			set
			{
				_vfxManager = value;
			}
		}

		ListBase list_tabs;
		Sprite mc_tabButtonHolder;
		TextBase tf_explanation;
		TextBase tf_rerollLabel;
		TextBase tf_failed;
		GearFullInfoItem mc_powerUpTarget;
		SimpleButton btn_upgrade;
		SimpleButton btn_upgradeX10;
		/// <summary>
		/// Created only while an x10 run is active and added to the throbber control's parent
		/// rather than to this menu; it is null at all other times, and RefreshData reads that to
		/// tell whether a run is going on.
		/// </summary>
		SimpleButton btn_stop;
		GachaButton btn_reroll1;
		GachaButton btn_reroll2;
		BitmapBase mc_listBg;
		TextBase tf_emptyList;
		TextBase tf_mainStatsLabel;
		TextBase tf_subStatsLabel;
		ScrollableListBase list_mainStats;
		ScrollableListBase list_subStats;
		BattleRatingUpgrade mc_battleRatingUpgrade;
		WorldDisplay mc_vfxHolder;
		/// <summary>
		/// The latest VFX instance; OnClipEndHandler reads its current clip name to tell which
		/// stage of the upgrade animation has just ended.
		/// </summary>
		VFX vfx_instance;
		TextBase tf_triesleft;
		Sprite mc_costHolder;
		TextBase tf_cost;
		SimpleButton btn_hint;

		/// <summary>
		/// Sets the menu name, title string and view id; the display tree is built in Init.
		/// </summary>
		public GearPowerUp()
		{
			Name = "menu_gearPowerUp";

			TitleStrId = "menu.upgradegear_title";
			ViewId = "menu_powerUp_gear";
		}

		/// <summary>
		/// Builds the display tree once. Coordinates are absolute pixels inside mc_content, which
		/// is itself shifted 50 px right; event subscriptions are made later in
		/// RegisterFocusedListeners.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			_inventoryBridge = Root.GetBridge<InventoryBridge>();

			//TOP UI
			mc_tabButtonHolder = new Sprite()
			{
				Name = "mc_tabButtonHolder",
				MouseEnabled = false,
				X = 0.0f,
				Y = 70.0f,
			};

			var mc_tabBackground = new AssetBase(menuHeroInventory.tab_frame)
			{
				Name = "mc_tabBackground"
			};
			mc_tabButtonHolder.AddChild(mc_tabBackground);

			// Tab items come from TabsItemCreationHandler; the item count is set only in
			// OnFocusIn.
			list_tabs = new ListBase()
			{
				Name = "list_tabs",
				X = 5.0f,
				Y = 75.0f,
				CreateItemFunction = TabsItemCreationHandler
			};
			mc_tabButtonHolder.AddChild(list_tabs);

			var mc_content = new Sprite()
			{
				Name = "mc_content",
				MouseEnabled = false,
				X = 50.0f,
			};

			// mc_tabButtonHolder is added after mc_content, so the tab column is drawn above the
			// content.
			AddChild(mc_content);
			AddChild(mc_tabButtonHolder);

			tf_explanation = new TextBase
			{
				Name = "tf_explanation",
				FontName = "Roboto",
				FontSize = 35,
				TextColor = (uint)(GlobalColor.White),
				Align = TextFormatAlign.Center,
				AntiSpillType = AntiSpillType.HTMLLike,
				UseDefaultShadow = false,
				Visible = true,
				X = 163.0f,
				Width = 1700.0f,
				Y = 204.0f,
				Multiline = true,
			};
			mc_content.AddChild(tf_explanation);

			//LEFT UI
			mc_listBg = new BitmapBase(commonMisc.frame_background01)
			{
				Name = "mc_listBg",
				X = 290.0f,
				Y = 350.0f,
				Width = 600.0f,
				Height = 720.0f,
			};
			mc_content.AddChild(mc_listBg);

			// Centered vertically in the list frame and inset 10 px at both sides, so its width is
			// 600 - 20 = 580 px.
			tf_emptyList = new TextBase()
			{
				Name = "tf_emptyList",
				X = mc_listBg.X + 10.0f,
				Y = mc_listBg.Y + (mc_listBg.Height * 0.5f),
				Width = mc_listBg.Width - (10.0f * 2.0f),
				FontName = "Roboto",
				FontSize = 30,
				TextColor = (uint)(GlobalColor.Grey),
				StringID = "menu.upgradegear_empty_list",
				Visible = false,
			};
			mc_content.AddChild(tf_emptyList);

			var mc_deco = new BitmapBase(menuGearUp.item_ornament)
			{
				Name = "mc_deco",
				MouseChildren = false,
				ScaleX = 1.3f,
				ScaleY = 1.3f,
				X = 1083.0f,
				Y = 373.0f,
				Alpha = 0.1f,
				MouseEnabled = false,
			};
			mc_content.AddChild(mc_deco);

			var mc_separator = new BitmapBase(menuGearUp.stats_separation)
			{
				Name = "mc_separator",
				MouseChildren = false,
				X = 1030.0f,
				Y = 820.0f,
				MouseEnabled = false,
			};
			mc_content.AddChild(mc_separator);

			var mc_titleSeparator = new BitmapBase(menuGearUp.stats_separation)
			{
				Name = "mc_titleSeparator",
				MouseChildren = false,
				X = 300.0f,
				Y = 290.0f,
				Width = 1400.0f,
				MouseEnabled = false,
			};
			mc_content.AddChild(mc_titleSeparator);

			var mc_statSeparator = new BitmapBase(menuGearUp.stats_separation)
			{
				Name = "mc_statSeparator",
				MouseChildren = false,
				X = 300.0f,
				Y = 570,
				Width = 600.0f,
				MouseEnabled = false,
			};
			mc_content.AddChild(mc_statSeparator);

			tf_failed = new TextBase
			{
				Name = "tf_failed",
				FontName = "BebasNeue",
				FontSize = 80,
				Align = TextFormatAlign.Center,
				Visible = false,
				TextColor = (uint)GlobalColor.Red,
				StringID = "menu.upgradegear_result_fail",
				X = 1150.0f,
				Width = 600.0f,
				Y = 820.0f,
			};
			mc_content.AddChild(tf_failed);

			tf_mainStatsLabel = new TextBase
			{
				Name = "tf_mainStatsLabel",
				FontName = "Roboto",
				FontSize = 40,
				TextColor = (uint)(GlobalColor.Grey),
				Align = TextFormatAlign.Center,
				UseDefaultShadow = false,
				StringID = "menu.upgradegear_primary_stats",
				X = 410.0f,
				Y = 430.0f,
				Width = 382.0f
			};
			mc_content.AddChild(tf_mainStatsLabel);

			tf_subStatsLabel = new TextBase
			{
				Name = "tf_subStatsLabel",
				FontName = "Roboto",
				FontSize = 40,
				TextColor = (uint)(GlobalColor.Grey),
				Align = TextFormatAlign.Center,
				UseDefaultShadow = false,
				StringID = "menu.upgradegear_sub_stats",
				X = 410.0f,
				Y = 620.0f,
				Width = 382.0f
			};
			mc_content.AddChild(tf_subStatsLabel);

			// The same 960x330 rectangle serves as both size arguments of each stat list.
			var rect = new Rectangle(0.0f, 0.0f, 960.0f, 330.0f);
			list_mainStats = new ScrollableListBase(
				ListStrategies.SpaceBetweenItems,
				typeof(PowerUpStatItem),
				rect,
				rect)
			{
				Name = "list_mainStats",
				X = 370.0f,
				Y = 480.0f,
				MouseChildren = false,
				MouseEnabled = false,
			};

			rect = new Rectangle(0.0f, 0.0f, 960.0f, 330.0f);
			list_subStats = new ScrollableListBase(
				ListStrategies.SpaceBetweenItems,
				typeof(PowerUpStatItem),
				rect,
				rect)
			{
				Name = "list_subStats",
				X = 370.0f,
				Y = 670.0f,
				MouseChildren = false,
				MouseEnabled = false,
			};

			// The mask clips rows to that rectangle. Both lists share one item factory but have
			// separate ItemData handlers, which are attached in RegisterFocusedListeners.
			list_mainStats.AddMask();
			list_mainStats.CreateItemFunction = StatsItemCreateHandler;
			mc_content.AddChild(list_mainStats);

			list_subStats.AddMask();
			list_subStats.CreateItemFunction = StatsItemCreateHandler;
			mc_content.AddChild(list_subStats);

			//BOTTOM UI
			mc_costHolder = new Sprite()
			{
				Name = "mc_costHolder",
				X = 1300.0f,
				Y = 1060.0f,
			};
			mc_content.AddChild(mc_costHolder);

			var tf_costLabel = new TextBase
			{
				Name = "tf_costLabel",
				Width = 200.0f,
				FontName = "Roboto",
				FontSize = 40,
				TextColor = (uint)(GlobalColor.White),
				Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left,
				StringID = "menu.upgradegear_cost"
			};
			mc_costHolder.AddChild(tf_costLabel);

			// The icon is placed 15 px after the label's measured text width, which is why the
			// label has to get its StringID before this line; tf_cost then sits 80 px to the right
			// of the icon.
			var mc_costIcon = new BitmapBase(_loaded.Soft)
			{
				Name = "mc_costIcon",
				ScaleX = 0.7f,
				ScaleY = 0.7f,
				X = tf_costLabel.TextWidth + 15,
				Y = -27,
			};
			mc_costHolder.AddChild(mc_costIcon);


			// RefreshBtnDisplay overwrites this text with the formatted cost.
			tf_cost = new TextBase
			{
				Name = "tf_cost",
				Width = 200.0f,
				X = mc_costIcon.X + 80,
				FontName = "Roboto",
				FontSize = 40,
				TextColor = (uint)(GlobalColor.White),
				Align = TextFormatAlign.Left,
				Text = "Cost",
			};
			mc_costHolder.AddChild(tf_cost);

			tf_rerollLabel = new TextBase
			{
				Name = "tf_rerollLabel",
				FontName = "BebasNeue",
				FontSize = 50,
				Width = 600,
				X = 1140.0f,
				Y = 870.0f,
				StringID = "menu.upgradegear_orb_reroll",
			};
			mc_content.AddChild(tf_rerollLabel);

			// The single-upgrade button; the x10 button is the same asset placed 400 px to the
			// right.
			btn_upgrade = new SimpleButton(commonButton.btn_large_orange, false, 0.74f)
			{
				Name = "btn_upgrade",
				ScaleX = 0.8f,
				ScaleY = 0.8f,
				X = 1034.0f,
				Y = 890.0f,
				Label = LocalizationManager.FromStringID("menu.champions_gear_btn_upgrade"),
				SfxTouchEnd = "sfx_ui_button_purchase",
			};
			btn_upgrade.Textfield.Y = 68.0f;
			btn_upgrade.Textfield.FontSize = 60;
			mc_content.AddChild(btn_upgrade);

			btn_upgradeX10 = new SimpleButton(commonButton.btn_large_orange, false, 0.74f)
			{
				Name = "btn_upgradeX10",
				ScaleX = 0.8f,
				ScaleY = 0.8f,
				X = 1434.0f,
				Y = 890.0f,
				Label = LocalizationManager.FromStringID("menu.champions_gear_btn_upgrade_x10"),
				SfxTouchEnd = "sfx_ui_button_purchase",
			};

			btn_upgradeX10.Textfield.Y = 68.0f;
			btn_upgradeX10.Textfield.FontSize = 60;
			mc_content.AddChild(btn_upgradeX10);

			// reroll buttons.
			btn_reroll1 = new GachaButton
			{
				Name = "btn_reroll1",
				X = 1060.0f,
				Y = 920.0f,
				ScaleX = 1.05f,
				ScaleY = 1.05f,
				Visible = false,
			};
			mc_content.AddChild(btn_reroll1);

			btn_reroll2 = new GachaButton()
			{
				Name = "btn_reroll2",
				X = 1468.0f,
				Y = 920.0f,
				ScaleX = 1.05f,
				ScaleY = 1.05f,
				Visible = false,
			};
			mc_content.AddChild(btn_reroll2);

			// Shown only during an x10 run and updated on every repeat.
			tf_triesleft = new TextBase
			{
				Name = "tf_triesleft",
				FontName = "Roboto",
				FontSize = 30,
				TextColor = (uint)(GlobalColor.White),
				Align = TextFormatAlign.Center,
				Visible = false,
				X = 1447.0f,
				Y = 1010.0f,
				Width = 382.0f
			};
			mc_content.AddChild(tf_triesleft);

			//OTHERS
			mc_powerUpTarget = new GearFullInfoItem()
			{
				Name = "mc_powerUpTarget",
				ScaleX = 1.55f,
				ScaleY = 1.55f,
				X = 1323.0f,
				Y = 470.0f,
				AnimationEnabled = false,
			};
			// Hides the equipped marker on the preview item and silences its touch sound.
			mc_powerUpTarget.AssetEquippedTF.Alpha = 0.0f;
			mc_powerUpTarget.SfxTouchEnd = "";
			mc_content.AddChild(mc_powerUpTarget);

			// Stays hidden until a successful upgrade calls ShowAnimation.
			mc_battleRatingUpgrade = new BattleRatingUpgrade()
			{
				Name = "mc_battleRatingUpgrade",
				Y = 110,
				Visible = false,
			};
			mc_content.AddChild(mc_battleRatingUpgrade);

			// Parent of all upgrade VFX instances; ReleaseVFX removes every child from it.
			mc_vfxHolder = new WorldDisplay
			{
				Name = "mc_vfxHolder",
			};
			mc_content.AddChild(mc_vfxHolder);

			// StartAction and ReleaseVFX look for a manager again if this one is null.
			VfxManager = Root.VfxManager;

			btn_hint = new SimpleButton(commonButton.button_help, true)
			{
				Name = "btn_hint",
				X = 1940,
				Y = 170
			};
			mc_content.AddChild(btn_hint);

			RegisterTutorialTarget("gearPowerUp_btn_powerUp", btn_upgrade);
		}

		/// <summary>
		/// Only the bridge reference is dropped; MainStatsItemDataHandler checks for a null bridge,
		/// but the other methods that use it do not.
		/// </summary>
		protected override void Destroy()
		{
			base.Destroy();

			_inventoryBridge = null;
		}

		/// <summary>
		/// Each subscription is matched one for one in UnregisterFocusedListeners, so the buttons,
		/// lists and app focus loss only reach this menu while it is focused.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			list_mainStats.ItemData += MainStatsItemDataHandler;
			list_subStats.ItemData += SubStatsItemDataHandler;
			btn_upgrade.TouchEnd += PowerUpTouchEndHandler;
			btn_upgradeX10.TouchEnd += PowerUpX10TouchEndHandler;
			btn_reroll1.TouchEnd += ReRoll1TouchEndHandler;
			btn_reroll2.TouchEnd += ReRoll2TouchEndHandler;
			list_tabs.ItemSelect += TabsItemSelectHandler;
			list_tabs.ItemDeselect += TabsItemDeselectHandler;
			btn_hint.TouchEnd += HintTouchEndHandler;
			Stage.World.AppFocusLost += AppFocusLostHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			list_mainStats.ItemData -= MainStatsItemDataHandler;
			list_subStats.ItemData -= SubStatsItemDataHandler;
			btn_upgrade.TouchEnd -= PowerUpTouchEndHandler;
			btn_upgradeX10.TouchEnd -= PowerUpX10TouchEndHandler;
			btn_reroll1.TouchEnd -= ReRoll1TouchEndHandler;
			btn_reroll2.TouchEnd -= ReRoll2TouchEndHandler;
			list_tabs.ItemSelect -= TabsItemSelectHandler;
			list_tabs.ItemDeselect -= TabsItemDeselectHandler;
			btn_hint.TouchEnd -= HintTouchEndHandler;
			Stage.World.AppFocusLost -= AppFocusLostHandler;
		}

		/// <summary>
		/// A GearVO passed as a parameter is looked up again by UniqueID, so the menu works on the
		/// inventory's copy. With no parameter, the first entry of the raw list is used when
		/// GetRawGearList(false, int.MinValue) returns any, otherwise the first entry of the sorted
		/// list.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);

			if (e.Param != null && e.Param is GearVO)
			{
				PowerUpTargetGearVo = _inventoryBridge.GetGearFromUniqueID((e.Param as GearVO).UniqueID);
			}
			else
			{
				if (_inventoryBridge.GetGearCount() > 0)
				{
					// select first free gear.
					var freeGear = _inventoryBridge.GetRawGearList(false, int.MinValue);
					if (freeGear.Count > 0)
					{
						PowerUpTargetGearVo = _inventoryBridge.GetGearFromRawList(0, -1);
					}
					else
					{
						PowerUpTargetGearVo = _inventoryBridge.GetGearFromSortedList(0);
					}
				}
				else
				{
					// With no gear, the menu shows a warning, pops itself and returns before the
					// SlotIndex lines, which would otherwise dereference a null target.
					isEmpty = true;
					Root.GetControl<GenericAlert>()
						.Alert("menu.champions_gear_empty",
							   "menu.common_alert_title_warning",
							   "menu.common_btn_ok",
							   "menu.common_btn_cancel");

					MenuStack.Pop();
					return;
				}
			}

			SlotIndex = PowerUpTargetGearVo.SlotIndex;
			SetType = PowerUpTargetGearVo.GearSetType;
		}

		/// <summary>
		/// The current target is handed back to ChampionInventory before the base pop, so that menu
		/// selects the gear last worked on.
		/// </summary>
		protected override void OnPop(object sender, EventArgs e)
		{
			MenuStack.GetMenuByType<ChampionInventory>().UpdateSelectedGear(PowerUpTargetGearVo);

			base.OnPop(sender, e);
			ReleaseVFX();
		}

		/// <summary>
		/// On the first focus this branch does not call RefreshData itself; the lists are filled
		/// when a tab becomes selected and TabsItemSelectHandler runs.
		/// </summary>
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			if (isEmpty)
				return;

			if (!IsDataUpToDate)
			{
				if (PowerUpTargetGearVo != null)
				{
					list_tabs.ItemCount = 2;

					_currentTab = GearPowerUpTab.Upgrade;

					// Gear below its max level opens on the Upgrade tab, and maxed gear opens on
					// ReRoll; for example level 15 of max 15 selects index 1.
					list_tabs.SelectedIndex = PowerUpTargetGearVo.Level < PowerUpTargetGearVo.MaxLevel ? (int)GearPowerUpTab.Upgrade : (int)GearPowerUpTab.ReRoll;
				}

				Currencies = new List<string>() { "Soft", "Hard", "ChaosOrb", "ChaosOrbShard" };

				RefreshFreemiumBarDisplay();

				IsDataUpToDate = true;
			}
			else
			{
				// On later focus, such as after returning from the hints or reroll preview menus,
				// the target is rebuilt from the profile's current gear so that changes made while
				// another menu was on top are shown.
				PowerUpTargetGearVo = new GearVO(_inventoryBridge.Profile.GetGear(PowerUpTargetGearVo.UniqueID));
				RefreshData();
			}
		}

		/// <summary>
		/// Opens the hint pages with the "orb" parameter; the button is only visible on the ReRoll
		/// tab.
		/// </summary>
		void HintTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			var param = new HintParams("orb");
			MenuStack.Push(typeof(Hints), param);
		}

		/// <summary>
		/// Asks for confirmation; on confirm the request uses cost index 0, the first entry of the
		/// reroll cost list.
		/// </summary>
		void ReRoll1TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root?.GetControl<GenericAlert>()
				.Alert("menu.upgradegear_orb_confirm_body",
					   "menu.upgradegear_orb_confirm_title",
					   "menu.common_btn_ok",
					   "menu.common_btn_cancel",
					   Reroll1ConfirmCallback,
					   true);
		}
		/// <summary>
		/// The confirmation body is filled with the primary quantity from btn_reroll2's GachaVO,
		/// and a confirm uses cost index 1.
		/// </summary>
		void ReRoll2TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root?.GetControl<GenericAlert>()
				.Alert(LocalizationManager.ParseStringID("menu.upgradegear_orb_shards_confirm_body", btn_reroll2.GachaVO.PrimaryCurrencyQty),
					   "menu.upgradegear_orb_shards_confirm_title",
					   "menu.common_btn_ok",
					   "menu.common_btn_cancel",
					   Reroll2ConfirmCallback,
					   true);
		}

		/// <summary>
		/// Only a Confirm answer starts the request, which runs fire-and-forget with the menu's
		/// cancellation token; its own catch block turns any failure into an alert.
		/// </summary>
		void Reroll1ConfirmCallback(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				MoreAsync.FireAndForgetTask(ReRollGearSubStatsRequest(btn_reroll1, 0, taskTokenSource.Token));
			}
		}
		void Reroll2ConfirmCallback(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				MoreAsync.FireAndForgetTask(ReRollGearSubStatsRequest(btn_reroll2, 1, taskTokenSource.Token));
			}
		}

		/// <summary>
		/// Index 0 builds the upgrade tab and index 1 the orb tab, matching the GearPowerUpTab
		/// values cast in the select handler. Items are stacked 150 px apart, so index 1 sits at Y
		/// = 150.
		/// </summary>
		DisplayObject TabsItemCreationHandler(int itemIndex, object[] args)
		{
			ChampionInventoryTabButton tabButtonItem = null;

			switch (itemIndex)
			{
				case 0:
					tabButtonItem = new ChampionInventoryTabButton(menuHeroInventory.icon_gearUpgrade_off, menuHeroInventory.icon_gearUpgrade, "menu.upgradegear_tab_upgrade");
					break;

				case 1:
					tabButtonItem = new ChampionInventoryTabButton(menuHeroInventory.icon_orb_off, menuHeroInventory.icon_orb, "menu.upgradegear_tab_orbs");
					break;
				default:
					tabButtonItem = new ChampionInventoryTabButton(menuHeroInventory.icon_gearUpgrade_off, menuHeroInventory.icon_gearUpgrade, "**");
					break;
			}

			tabButtonItem.SfxTouchEnd = "sfx_ui_tabs";
			tabButtonItem.AssetSelected.X = 10.0f;
			tabButtonItem.Y = 150 * itemIndex;

			return tabButtonItem;
		}

		/// <summary>
		/// Records the selected tab, shows the hint button only on ReRoll, and rebuilds the lists
		/// and buttons for the new tab.
		/// </summary>
		void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as ChampionInventoryTabButton).IsSelected = true;
			_currentTab = (GearPowerUpTab)e.ItemIndex;

			switch (_currentTab)
			{
				case GearPowerUpTab.Upgrade:
					btn_hint.Visible = false;
					break;
				case GearPowerUpTab.ReRoll:
					btn_hint.Visible = true;
					break;
				default:
					break;
			}

			RefreshData();
		}

		void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as ChampionInventoryTabButton).IsSelected = false;
		}

		/// <summary>
		/// Setting the counter to 0 makes an x10 run end after the attempt in progress; the stop
		/// button is disabled and shows a throbber until the run ends and removes it.
		/// </summary>
		void AppFocusLostHandler()
		{
			if (btn_stop != null)
			{
				btn_stop.MouseEnabled = false;
				btn_stop.ShowThrobber = true;
			}
			gearUpgradeCounter = 0;
		}

		/// <summary>
		/// Unsubscribes itself so a second touch does nothing. Setting the counter to 0 lets the
		/// current attempt finish, and the end_fail or end_success stage then removes the button.
		/// </summary>
		void StopTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			btn_stop.TouchEnd -= StopTouchEndHandler;
			btn_stop.MouseEnabled = btn_stop.MouseChildren = false;
			gearUpgradeCounter = 0;
		}

		/// <summary>
		/// Fills the single main-stat row. Positive values get a "+" prefix, and on the Upgrade tab
		/// the powered-up column shows the preview value, or the current value when no preview
		/// exists. Other tabs get int.MinValue instead of a preview value.
		/// </summary>
		void MainStatsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			PowerUpStatItem item = e.DisplayItem as PowerUpStatItem;

			if (item == null || _inventoryBridge == null || PowerUpTargetGearVo?.MainStats == null)
			{
				return;
			}

			var gearStatsDef = _inventoryBridge.GetGearStatsDefinition(PowerUpTargetGearVo.MainStats.Type);
			item.StatName = gearStatsDef.GameStatsType.ToString();
			item.StatValue = PowerUpTargetGearVo.MainStats.Value;
			item.StatValueStr = (PowerUpTargetGearVo.MainStats.Value > 0 ? "+" : "") + _inventoryBridge.GetGearFormattedValue(PowerUpTargetGearVo.MainStats);

			if (_currentTab == GearPowerUpTab.Upgrade)
			{
				item.StatPoweredUp = PowerUpPreviewGearVo == null ? PowerUpTargetGearVo.MainStats.Value : PowerUpPreviewGearVo.MainStats.Value;
				item.StatPoweredUpStr = _inventoryBridge.GetGearFormattedValue(PowerUpPreviewGearVo == null ? PowerUpTargetGearVo.MainStats : PowerUpPreviewGearVo.MainStats);
			}
			else
			{
				item.StatPoweredUp = int.MinValue;
			}
		}

		/// <summary>
		/// Rows past the target's sub stat count stand for a sub stat the previewed level unlocks.
		/// For example, with 2 current sub stats and a preview level that allows 3, row 2 shows the
		/// green "new stat" label and "?".
		/// </summary>
		void SubStatsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			PowerUpStatItem item = (PowerUpStatItem)e.DisplayItem;

			if (e.ItemIndex > PowerUpTargetGearVo.SubStats.Count - 1)
			{
				// show substat of upgrade gear as new.
				item.StatValue = 0;
				item.StatPoweredUp = 0;

				item.StatNameAsset.HtmlText = $"<font color='#65fa23'>{LocalizationManager.FromStringID("gear.new_stat")}</font>";
				item.StatValueAsset.HtmlText = "<font color='#65fa23'>?</font>";
			}
			else
			{
				var gearStatsDef = _inventoryBridge.GetGearStatsDefinition(PowerUpTargetGearVo.SubStats[e.ItemIndex].Type);
				item.StatName = gearStatsDef.GameStatsType.ToString();
				item.StatValue = PowerUpTargetGearVo.SubStats[e.ItemIndex].Value;
				item.StatValueStr = (PowerUpTargetGearVo.SubStats[e.ItemIndex].Value > 0 ? "+" : "") + _inventoryBridge.GetGearFormattedValue(PowerUpTargetGearVo.SubStats[e.ItemIndex]);

				if (_currentTab == GearPowerUpTab.Upgrade)
				{
					if (IncreasedSubStats != null && IncreasedSubStats.Type == gearStatsDef.Type)
					{
						item.HasIncreased = true;
					}
					else
					{
						item.HasIncreased = false;
					}

					// Preview sub stats are read at the same index as the target's, so this relies
					// on the preview list being at least as long as the target's.
					item.StatPoweredUp = PowerUpPreviewGearVo == null ? PowerUpTargetGearVo.SubStats[e.ItemIndex].Value : PowerUpPreviewGearVo.SubStats[e.ItemIndex].Value;
					item.StatPoweredUpStr = _inventoryBridge.GetGearFormattedValue(PowerUpPreviewGearVo == null ? PowerUpTargetGearVo.SubStats[e.ItemIndex] : PowerUpPreviewGearVo.SubStats[e.ItemIndex]);
				}
				else if (_currentTab == GearPowerUpTab.ReRoll)
				{
					// On the ReRoll tab the outcome is unknown, so the row gets the current value
					// plus one and a "?" string.
					item.StatPoweredUp = PowerUpTargetGearVo.SubStats[e.ItemIndex].Value + 1;
					item.StatPoweredUpStr = "?";
				}
			}
		}

		/// <summary>
		/// Both stat lists use this factory: each row is 443x74 with 40 pt text, and the text and
		/// arrow are shifted down to line up.
		/// </summary>
		DisplayObject StatsItemCreateHandler(int itemIndex, params object[] args)
		{
			var item = new PowerUpStatItem(443.0f, 74.0f)
			{
				Name = "item_" + itemIndex,
				StatNameAsset = { FontSize = 40 },
				StatValueAsset = { FontSize = 40 },
				StatPoweredUpAsset = { FontSize = 40 },
			};
			item.StatNameAsset.Y = 32.0f;
			item.StatValueAsset.Y = 32.0f;
			item.StatPoweredUpAsset.Y = 32.0f;
			item.ArrowAsset.Y = 27.0f;
			return item;
		}

		/// <summary>
		/// If the profile bridge is missing, softCurAmount is null and the lifted comparison is
		/// false, so the upgrade goes ahead. A counter of 0 means exactly one attempt, and the x10
		/// button is disabled meanwhile.
		/// </summary>
		void PowerUpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			int upgradeCost = _upgradeCost;
			int? softCurAmount = Root?.GetBridge<PlayerProfileBridge>()?.GetCurrencyAmount("Soft");
			if (upgradeCost > softCurAmount)
			{
				ShowNotEnoughCurrencyPopUp("Soft", _upgradeCost);
				return;
			}

			Root.GetBridge<NotificationBridge>().SuspendNotifications(nameof(GearPowerUp));
			Root.GetControl<Throbber>().TransactionBegin(nameof(GearPowerUp), null, false);

			gearUpgradeCounter = 0;
			btn_upgrade.ShowThrobber = true;
			btn_upgradeX10.MouseEnabled = false;
			StartAction();
		}

		/// <summary>
		/// The soft balance is checked only before the first attempt. Later attempts rely on the
		/// server's NotEnoughCurrency response, which the callback handles.
		/// </summary>
		void PowerUpX10TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			int upgradeCost = _upgradeCost;
			int? softCurAmount = Root?.GetBridge<PlayerProfileBridge>()?.GetCurrencyAmount("Soft");
			if (upgradeCost > softCurAmount)
			{
				ShowNotEnoughCurrencyPopUp("Soft", _upgradeCost);
				return;
			}

			Root.GetBridge<NotificationBridge>().SuspendNotifications(nameof(GearPowerUp));
			Root.GetControl<Throbber>().TransactionBegin(nameof(GearPowerUp), null, false);
			btn_stop = new SimpleButton(commonButton.btn_large)
			{
				Name = "btn_stop",
				X = 1509.0f,
				Y = 890.0f,
				LabelID = "menu.upgradegear_btn_stop",
			};
			btn_stop.MouseEnabled = btn_stop.MouseChildren = true;
			btn_stop.TouchEnd += StopTouchEndHandler;
			Root.GetControl<Throbber>().Parent.AddChild(btn_stop);

			// Nine repeats after the first attempt give up to ten tries. A success ends the run
			// early, because the end_success stage does not look at the counter.
			gearUpgradeCounter = 9;
			btn_upgrade.MouseEnabled = false;

			btn_upgradeX10.Visible = false;
			tf_triesleft.Visible = true;
			tf_triesleft.Text = LocalizationManager.ParseStringID("menu.upgradegear_x_tries_left", new Dictionary<string, object> { { "numTries", gearUpgradeCounter } });
			StartAction();
		}

		/// <summary>
		/// Releases the previous VFX and clears the completion flag, then starts the "begin" clip
		/// before sending the request, so the animation plays while the server answers. The
		/// instance uses manual release, so ReleaseVFX must hand it back.
		/// </summary>
		void StartAction()
		{
			ReleaseVFX();

			isTransactionCompleted = false;

			if (_vfxManager == null)
				_vfxManager = Root?.VfxManager;
			if (_vfxManager != null)
			{
				vfx_instance = _vfxManager.GetInstance("3d/VFX/menus/items/vfx_menus_items_upgrade.bdae", VFXManager.ReleaseMode.Manual);
				vfx_instance.Name = "mc_instance";
				vfx_instance.Loop = false;
				vfx_instance.UniformScale = 100.0f;
				vfx_instance.ScaleX = 1.3f;
				vfx_instance.ScaleY = 1.3f;
				vfx_instance.X = 1443f;
				vfx_instance.Y = 597f;

				vfx_instance.AnimatorComponent.CurrentClipName = "begin";
				vfx_instance.AnimatorComponent.EventHandlers += OnClipEndHandler;
				mc_vfxHolder.AddChild(vfx_instance);

				list_vfxInstances.Add(vfx_instance);
			}

			_inventoryBridge.PowerUpGear(PowerUpTargetGearVo.UniqueID, GearPowerUpCallbackHandler);
		}

		/// <summary>
		/// Drives the upgrade as a clip-based state machine. When "begin" ends, the looping idle
		/// clip and sound start. Each idle event checks whether the response has arrived, and the
		/// end clips finish the run or start the next attempt.
		/// </summary>
		void OnClipEndHandler(object sender, AnimatorEventArgs e)
		{
			if (vfx_instance == null)
				return;

			if (vfx_instance.AnimatorComponent.CurrentClipName == "begin" && e.Name == "clipEnd")
			{
				Root.GetBridge<SoundBridge>().PlayLoopedSFX("sfx_ui_gear-upgrade_loop");
				vfx_instance.AnimatorComponent.CurrentClipName = "idle";
				vfx_instance.AnimatorComponent.Loop = true;
			}
			else if (vfx_instance.AnimatorComponent.CurrentClipName == "idle")
			{
				if (isTransactionCompleted)
				{
					Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_ui_gear-upgrade_loop");

					if (isPowerUpSuccessed)
					{
						vfx_instance.AnimatorComponent.CurrentClipName = "end_success";
						vfx_instance.AnimatorComponent.Loop = false;
						Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gear-upgrade_success");
						int gearUID = PowerUpTargetGearVo.UniqueID;
						int prevGearLvl = PowerUpTargetGearVo.Level;
						// Both ratings are read before RefreshDisplay, because it sets
						// PowerUpPreviewGearVo to null.
						mc_battleRatingUpgrade.oldBattleRating = PowerUpTargetGearVo.BattleRating;
						mc_battleRatingUpgrade.currentBattleRating = PowerUpPreviewGearVo.BattleRating;
						mc_battleRatingUpgrade.ShowAnimation();


						RefreshDisplay();

						// The gear is fetched again by id so the display shows the upgraded
						// values; RefreshData then computes a new preview for the next level.
						PowerUpTargetGearVo = mc_powerUpTarget.GearVO = _inventoryBridge.GetGearFromUniqueID(gearUID);
						RefreshData();

						int curGearLvl = PowerUpTargetGearVo.Level;
						mc_powerUpTarget.IsEmptySlot = false;
						if (curGearLvl > prevGearLvl)
						{
							TweenMax.To(mc_powerUpTarget, 25, new
							{
								Y = 270,
								ScaleX = 0.65f,
								Alpha = 1,
								Visible = true,
							});
						}
						else
						{
							// When the level did not rise, the lists are resized to the new
							// preview's sub stat count.
							list_mainStats.ItemCount = 1;
							list_subStats.ItemCount = PowerUpPreviewGearVo.SubStats.Count;
						}
					}
					else if (PowerUpStatus != GearPowerUpStatus.NotEnoughCurrency)
					{
						// The label is reset to alpha 0 at Y 770, tweened to Y 820 after a short
						// delay, and HideFailedlabel fades it out later.
						tf_failed.Alpha = 0.0f;
						tf_failed.Visible = true;
						tf_failed.Y = 770.0f;
						TweenMax.To(tf_failed, 300, new { Delay = 50, Alpha = 1, Y = 820, Owner = this });
						Tween.DelayedCall(1300, HideFailedlabel);


						Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gear-upgrade_fail");
						vfx_instance.AnimatorComponent.CurrentClipName = "end_fail";
						vfx_instance.AnimatorComponent.Loop = false;
					}
					else
					{
						Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gear-upgrade_fail");
						vfx_instance.AnimatorComponent.CurrentClipName = "end_fail";
						vfx_instance.AnimatorComponent.Loop = false;
					}
				}

			}
			else if (vfx_instance.AnimatorComponent.CurrentClipName == "end_fail")
			{
				// Any repeats left start the next attempt here after the fail clip. The text shows
				// the decremented count, so a run of x10 that fails its first attempt goes from 9
				// to 8.
				if (gearUpgradeCounter > 0)
				{
					--gearUpgradeCounter;
					tf_triesleft.Text = LocalizationManager.ParseStringID("menu.upgradegear_x_tries_left", new Dictionary<string, object> { { "numTries", gearUpgradeCounter } });
					StartAction();

				}
				else
				{
					// Run teardown: removes the stop button, restores the x10 button, ends the
					// throbber transaction, unhooks this handler and resumes notifications.
					// btn_upgrade's throbber is cleared inside RefreshBtnDisplay only when the
					// gear can still be upgraded.
					if (btn_stop != null)
					{

						btn_stop.TouchEnd -= StopTouchEndHandler;
						Root.GetControl<Throbber>().Parent.RemoveChild(btn_stop);
						btn_stop = null;
						btn_upgradeX10.Visible = true;
					}

					Root.GetControl<Throbber>().TransactionEnd(nameof(GearPowerUp));
					vfx_instance.AnimatorComponent.EventHandlers -= OnClipEndHandler;

					tf_triesleft.Visible = false;

					RefreshBtnDisplay(PowerUpTargetGearVo.MaxLevel > PowerUpTargetGearVo.Level, !PowerUpTargetGearVo.Equipped, _upgradeCost);
					Root.GetBridge<NotificationBridge>().ResumeNotifications(nameof(GearPowerUp));
				}
			}
			else if (vfx_instance.AnimatorComponent.CurrentClipName == "end_success")
			{
				// A success always ends the run, including x10 runs with attempts left.
				if (btn_stop != null)
				{

					btn_stop.TouchEnd -= StopTouchEndHandler;
					Root.GetControl<Throbber>().Parent.RemoveChild(btn_stop);
					btn_stop = null;
					btn_upgradeX10.Visible = true;
				}

				Root.GetControl<Throbber>().TransactionEnd(nameof(GearPowerUp));
				btn_upgrade.ShowThrobber = false;

				RefreshBtnDisplay(PowerUpTargetGearVo.MaxLevel > PowerUpTargetGearVo.Level, !PowerUpTargetGearVo.Equipped, _upgradeCost);
				vfx_instance.AnimatorComponent.EventHandlers -= OnClipEndHandler;

				tf_triesleft.Visible = false;

				Root.GetBridge<NotificationBridge>().ResumeNotifications(nameof(GearPowerUp));
			}
		}

		/// <summary>
		/// Fades the failure label out while moving it down to Y 870; the next failure resets its
		/// alpha and position.
		/// </summary>
		void HideFailedlabel(object param)
		{
			TweenMax.To(tf_failed, 200, new { Alpha = 0, Y = 870, Owner = this });
		}

		/// <summary>
		/// If no manager was set, it looks for the root manager among the stage's children by
		/// Global.RootName. Without a manager nothing is released and the list keeps its entries.
		/// </summary>
		public void ReleaseVFX()
		{
			if (_vfxManager == null)
			{
				// Search if a VFX Manager is in our hierarchy.
				RootManager rootManager = Stage?.GetChildByName(Global.RootName) as RootManager;
				_vfxManager = rootManager?.VfxManager;
			}

			if (_vfxManager != null)
			{
				foreach (var vfxInst in this.list_vfxInstances)
				{
					vfxInst.AnimatorComponent.EventHandlers -= OnClipEndHandler;
					_vfxManager.ReleaseInstance(vfxInst);
				}

				this.list_vfxInstances.Clear();
				this.mc_vfxHolder.RemoveAllChildren();
			}
		}

		/// <summary>
		/// Ignores responses arriving after the menu left the stage. On success it only stores the
		/// outcome and returns, leaving notifications suspended until the clip handler finishes the
		/// run.
		/// </summary>
		void GearPowerUpCallbackHandler(GearPowerUpUserInterfaceRequestResponse obj)
		{
			if (Root == null || Stage == null || obj == null)
				return;
			isTransactionCompleted = true;
			PowerUpStatus = obj.SubStatus;
			switch (obj.Status)
			{
				case UserInterfaceRequestResponse.RequestStatus.Success:
					IncreasedSubStats = obj.SubStats;
					isPowerUpSuccessed = obj.PowerUpSuccessed;
					return;

				default:
					// On a failed request the run is torn down at once: the stop button is
					// removed, the throbber ends and the VFX is released with its handler
					// unhooked. OnClipEndHandler therefore never reaches an end stage for this
					// attempt.
					if (btn_stop != null)
					{

						btn_stop.TouchEnd -= StopTouchEndHandler;
						Root.GetControl<Throbber>().Parent?.RemoveChild(btn_stop);
						btn_stop = null;
						btn_upgradeX10.Visible = true;
					}
					Root.GetControl<Throbber>().TransactionEnd(nameof(GearPowerUp));
					if (vfx_instance != null)
					{
						if (vfx_instance.AnimatorComponent != null)
						{
							vfx_instance.AnimatorComponent.EventHandlers -= OnClipEndHandler;
						}
					}

					ReleaseVFX();
					btn_upgrade.ShowThrobber = false;
					btn_upgrade.MouseEnabled = true;
					tf_triesleft.Visible = false;
					// Timeouts get the timeout alert; other failures show the soft-currency pop-up
					// for NotEnoughCurrency and the generic transaction error for anything else.
					switch (obj.Status)
					{
						case UserInterfaceRequestResponse.RequestStatus.Timeout:
							Root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
							break;
						default:
							{
								switch (obj.SubStatus)
								{
									case GearPowerUpStatus.NotEnoughCurrency:
										ShowNotEnoughCurrencyPopUp("Soft", _upgradeCost);

										break;
									default:
										Root.GetControl<GenericAlert>()
										.Alert("menu.error_transaction_unknown_body",
											   "menu.error_transaction_unknown_title",
											   "menu.common_btn_ok",
											   "menu.common_btn_cancel");
										break;
								}
								break;
							}
					}
					break;
			}

			// Reached only on the failure path, since success returns earlier; the menu may have
			// left the stage while the alerts were shown.
			if (Root == null || Stage == null)
				return;
			Root.GetBridge<NotificationBridge>().ResumeNotifications(nameof(GearPowerUp));
		}

		/// <summary>
		/// Checks the chosen cost locally before calling the server; the secondary currency is
		/// checked only when its id is set. If the cost list has no entry at costIndex, the checks
		/// are skipped and the request is still sent.
		/// </summary>
		async Task ReRollGearSubStatsRequest(GachaButton btn_reroll, int costIndex, CancellationToken ct)
		{
			var gearReRollCost = Stage.World.GetGlobalComponent<MetaComponent>().GetGearReRollCostValue();
			if (gearReRollCost.Count > costIndex)
			{
				ChaosOrbCost cost = gearReRollCost[costIndex];
				if (!Root.Profile.HasEnoughCurrency(cost.PrimaryCurrencyId, cost.PrimaryCurrencyQty))
				{
					ShowNotEnoughCurrencyPopUp(cost.PrimaryCurrencyId, cost.PrimaryCurrencyQty);
					return;
				}
				if (cost.SecondaryCurrencyId != null && !Root.Profile.HasEnoughCurrency(cost.SecondaryCurrencyId, cost.SecondaryCurrencyQty))
				{
					ShowNotEnoughCurrencyPopUp(cost.SecondaryCurrencyId, cost.SecondaryCurrencyQty);
					return;
				}
			}



			Root?.GetControl<Throbber>().TransactionBegin(nameof(ReRollGearSubStatsRequest), btn_reroll);

			// Any exception while awaiting or handling the response ends in the generic
			// unknown-error alert, and finally always ends the throbber transaction begun above.
			try
			{
				_rerollResponse = await Stage.World.GetProfile().RerollGearSubStatsTask(ct, PowerUpTargetGearVo.UniqueID, costIndex);
				ct.ThrowIfCancellationRequested();

				if (_rerollResponse.Status == UserInterfaceRequestResponse.RequestStatus.Success)
				{
					ShowRerolledGearSubStatsPreview();
				}
				else if (_rerollResponse.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
				{
					Root?.TimeoutAlert(true);
				}
				else if (_rerollResponse.SubStatus == GearSubStatsRerollStatus.Success)
				{
					Root?.GetControl<GenericAlert>().Alert(_rerollResponse.Status.ToString(), "", "menu.common_btn_ok", "menu.common_btn_cancel");
				}
				else
				{
					switch (_rerollResponse.SubStatus)
					{
						case GearSubStatsRerollStatus.NotEnoughCurrency:
							if (gearReRollCost.Count > costIndex)
							{
								ChaosOrbCost cost = gearReRollCost[costIndex];
								if (!Root.Profile.HasEnoughCurrency(cost.PrimaryCurrencyId, cost.PrimaryCurrencyQty))
								{
									ShowNotEnoughCurrencyPopUp(cost.PrimaryCurrencyId, cost.PrimaryCurrencyQty);
									break;
								}
								if (cost.SecondaryCurrencyId != null && !Root.Profile.HasEnoughCurrency(cost.SecondaryCurrencyId, cost.SecondaryCurrencyQty))
								{
									ShowNotEnoughCurrencyPopUp(cost.SecondaryCurrencyId, cost.SecondaryCurrencyQty);
									break;
								}
							}
							break;
						// The server refuses a new reroll while an earlier result has not been
						// chosen, so the preview is rebuilt from the profile's pending reroll and
						// the gear's current sub stats and pushed for the player to settle.
						case GearSubStatsRerollStatus.PreviousRerollNotSelected:
							var retrievedSubStats = Root.Profile.RerollGearSubStats;
							var gear = Root.Profile.GetGear(retrievedSubStats.Instance);
							if (gear == null || retrievedSubStats == null) break;
							var stateData = new GearSubStatsRerollPreviewParam(
								new GearSubStatsRerollResponse()
								{
									NewSubStats = retrievedSubStats.SubStats,
									GearUID = retrievedSubStats.Instance,
									OldSubStats = gear.SubStats
								});
							MenuStack.Push(typeof(GearSubStatsRerollPreview), stateData);
							break;
						case GearSubStatsRerollStatus.InternalError:
							Root.GetControl<GenericAlert>().Alert("menu.upgradegear_orb_error_internal_error_body", "menu.upgradegear_orb_error_reroll_failed_title", "menu.common_btn_ok", "menu.common_btn_cancel");
							break;
						case GearSubStatsRerollStatus.GearLevelTooLow:
							Root.GetControl<GenericAlert>().Alert("menu.upgradegear_orb_gear_level_too_low", "menu.upgradegear_orb_error_reroll_failed_title", "menu.common_btn_ok", "menu.common_btn_cancel");
							break;
						case GearSubStatsRerollStatus.InvalidGearUID:
							Root.GetControl<GenericAlert>().Alert("menu.upgradegear_orb_error_invalid_id", "menu.upgradegear_orb_error_reroll_failed_title", "menu.common_btn_ok", "menu.common_btn_cancel");
							break;
						default:
							Root?.GetControl<GenericAlert>().Alert(_rerollResponse.SubStatus.ToString(), "", "menu.common_btn_ok", "menu.common_btn_cancel");
							break;
					}
				}
			}
			catch
			{
				Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body",
						   "menu.error_transaction_unknown_title",
						   "menu.common_btn_ok",
						   "menu.common_btn_cancel");
			}
			finally
			{
				Root?.GetControl<Throbber>().TransactionEnd(nameof(ReRollGearSubStatsRequest));
			}
		}

		/// <summary>
		/// Pushes the preview menu with the stored reroll response.
		/// </summary>
		void ShowRerolledGearSubStatsPreview()
		{
			var stateData = new GearSubStatsRerollPreviewParam(_rerollResponse);
			MenuStack.Push(typeof(GearSubStatsRerollPreview), stateData);
		}

		/// <summary>
		/// The balance is checked again, so nothing is shown when the player already has enough, or
		/// when the currency is RealMoney.
		/// </summary>
		void ShowNotEnoughCurrencyPopUp(string currencyId, int cost)
		{
			PlayerProfileBridge profileBridge = Root.GetBridge<PlayerProfileBridge>();
			NotEnoughCurrencyPopUp popUp = null;
			if (currencyId != "RealMoney" && !profileBridge.HasEnoughCurrency(currencyId, cost))
			{
				popUp = new NotEnoughCurrencyPopUp(currencyId, MenuStack, cost, Root);
				popUp.Name = "mc_popUp";
				Root.LayerPopUps.AddChild(popUp);
				popUp.Show();
			}
		}

		/// <summary>
		/// Both upgrade buttons are enabled or dimmed to half alpha together. The upgrade throbber
		/// is cleared only when the buttons are enabled, and the cost row is shown only when an
		/// upgrade is possible.
		/// </summary>
		void RefreshBtnDisplay(bool isActionBtnOn, bool isSellBtnOn, int actionCost = 0)
		{
			btn_upgrade.MouseEnabled = btn_upgradeX10.MouseEnabled = isActionBtnOn;
			btn_upgrade.MouseChildren = btn_upgradeX10.MouseChildren = isActionBtnOn;
			btn_upgrade.Alpha = btn_upgradeX10.Alpha = isActionBtnOn ? 1.0f : 0.5f;

			if (btn_upgrade.MouseEnabled)
			{
				btn_upgrade.ShowThrobber = false;
			}

			mc_costHolder.Visible = isActionBtnOn;
			tf_cost.Text = TextUtilities.FormatNumber(actionCost);
		}

		/// <summary>
		/// Resets the menu to a no-selection state with empty lists and disabled buttons; the
		/// success path calls it just before reloading the upgraded gear.
		/// </summary>
		void RefreshDisplay()
		{
			PowerUpMaterialIds?.Clear();
			PowerUpPreviewGearVo = null;
			list_mainStats.ItemCount = 0;
			list_subStats.ItemCount = 0;
			tf_explanation.StringID = "menu.upgradegear_tip_no_selection";
			RefreshBtnDisplay(false, false);
		}

		/// <summary>
		/// Upgrade tab: the explanation switches to the max-level tip when the level equals the
		/// max. If the preview changes stats, the sub stat row count follows the preview level,
		/// leaving room for unlocked rows. The x10 button stays hidden while a run's stop button
		/// exists.
		/// </summary>
		void RefreshData()
		{
			if (_currentTab == GearPowerUpTab.Upgrade)
			{
				tf_rerollLabel.Visible = false;
				tf_explanation.StringID = PowerUpTargetGearVo.Level == PowerUpTargetGearVo.MaxLevel ? "menu.upgradegear_tip_max_level" : "menu.upgradegear_tip_with_selection";
				bool hasStatChanged, isSubStatsUnlocked;
				PowerUpPreviewGearVo = _inventoryBridge.PreviewPowerUpGear(PowerUpTargetGearVo.UniqueID, out hasStatChanged, out isSubStatsUnlocked);

				mc_powerUpTarget.GearVO = PowerUpTargetGearVo;
				list_mainStats.ItemCount = 1;
				if (hasStatChanged)
				{
					list_subStats.ItemCount = _inventoryBridge.GetNumSubStatsByLevel(PowerUpPreviewGearVo.Level);
				}
				else
				{
					list_subStats.ItemCount = PowerUpTargetGearVo.SubStats.Count;
				}
				// Cost depends on star and display level, so it is recomputed after every upgrade.
				_upgradeCost = _inventoryBridge.GetgearPowerUpCost(PowerUpTargetGearVo.Star, PowerUpTargetGearVo.DisplayLevel);

				RefreshBtnDisplay(PowerUpTargetGearVo.MaxLevel > PowerUpTargetGearVo.Level, !PowerUpTargetGearVo.Equipped, _upgradeCost);
				btn_upgrade.Visible = true;
				if (btn_stop == null)
					btn_upgradeX10.Visible = true;
				btn_reroll1.Visible = false;
				btn_reroll2.Visible = false;
			}
			else if (_currentTab == GearPowerUpTab.ReRoll)
			{
				mc_powerUpTarget.GearVO = PowerUpTargetGearVo;

				mc_costHolder.Visible = false;
				tf_rerollLabel.Visible = true;
				btn_upgrade.Visible = false;
				btn_upgradeX10.Visible = false;
				btn_reroll1.Visible = false;
				btn_reroll2.Visible = false;

				list_mainStats.ItemCount = 1;
				list_subStats.ItemCount = PowerUpTargetGearVo.SubStats.Count;

				// show reroll button.
				var metaComponent = Stage.World.GetGlobalComponent<MetaComponent>();

				var costValueList = metaComponent.GetGearReRollCostValue();
				if (costValueList.Count > 0)
				{
					btn_reroll1.Visible = true;
					var cost = costValueList.First();
					btn_reroll1.GachaVO = new GachaVO
					{
						PrimaryCurrencyId = cost.PrimaryCurrencyId,
						PrimaryCurrencyQty = cost.PrimaryCurrencyQty,
						SecondaryCurrencyId = cost.SecondaryCurrencyId,
						SecondaryCurrencyQty = cost.SecondaryCurrencyQty,
					};

					if (costValueList.Count > 1)
					{
						btn_reroll2.Visible = true;
						cost = costValueList.Last();
						btn_reroll2.GachaVO = new GachaVO
						{
							PrimaryCurrencyId = cost.PrimaryCurrencyId,
							PrimaryCurrencyQty = cost.PrimaryCurrencyQty,
							SecondaryCurrencyId = cost.SecondaryCurrencyId,
							SecondaryCurrencyQty = cost.SecondaryCurrencyQty,
						};
					}
				}
				tf_explanation.StringID = "menu.upgradegear_orb_desc";
				// Gear below the minimum reroll level keeps the buttons visible but untouchable;
				// for example, with a minimum of 6, level-5 gear cannot start a reroll.
				if (PowerUpTargetGearVo.Level < metaComponent.GetGearReRollMinLevel())
				{
					btn_reroll1.MouseEnabled = false;
					btn_reroll2.MouseEnabled = false;
				}
				else
				{
					btn_reroll1.MouseEnabled = true;
					btn_reroll2.MouseEnabled = true;
				}
			}
		}
	}
}
