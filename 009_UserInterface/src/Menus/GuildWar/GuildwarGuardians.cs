/*
 * Shows the attack and defense guild war guardians as lists of skill rows, where the player picks
 * one skill per unlocked row, upgrades the next row and sends the picks to the server. OnPush
 * fetches GuildWarDataComponent. OnFocusIn then copies the profile's guardian data into local
 * selection lists and selects the first tab. From there TabsItemSelectHandler spawns the 3D model
 * and calls RefreshTabDisplay, whose RefreshData sets currentRow and the row count that
 * GuardiansOnItemDataHandler fills in. The local selection lists are the editable state, and the
 * apply button is enabled only while they differ from the profile's stored picks. Upgrade and
 * apply requests run fire-and-forget behind throbber transactions, and on success they rebuild
 * both local lists from the profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Threading;
using System.Threading.Tasks;

using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using static Ixtarex.Engine.UI.Controls.ListView;
using static Ixtarex.Engine.UI.Controls.ScrollPane;
using Ixtarex.Engine.UI.Animation;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Animation.Easing;

using Game;

using Ixtarex.Util;

using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Bridges;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Sound;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.GuildWar.Controls;
using UserInterface.Menus.Help;
using UserInterface.Utilities;

namespace UserInterface.Menus.GuildWar
{
	class GuildwarGuardians : MenuBase
	{
		/// <summary>
		/// Shared ticker; Update is hooked to its Tick only while the menu has focus.
		/// </summary>
		internal static Ticker ticker = Ticker.Instance;

		#region Properties
		public GuardiansTab CurrentTab { get; private set; }
		public string BackgroundVFXPath { get; private set; }

		/// <summary>
		/// Local, editable copy of the attack guardian's selected skill IDs, one per unlocked row
		/// and indexed by row. It is rebuilt from the profile on focus and after successful
		/// requests, and changed by SelectGuardianSkillMethod.
		/// </summary>
		public List<string> AttackSelectedSkills { get; set; } = new List<string>();
		public List<string> DefenseSelectedSkills { get; set; } = new List<string>();

		#endregion

		#region Protected Members

		/// <summary>
		/// Maps tab index to tab: list_tabs.SelectedIndex and the tab creation handler both index
		/// this list, so Attack is tab 0 and Defense is tab 1.
		/// </summary>
		private List<GuardiansTab> _activeTabs;

		/// <summary>
		/// Snapshots of the profile's guardian state, replaced after each successful request; their
		/// SelectedSkills are the baseline the local lists are compared against.
		/// </summary>
		private PlayerProfileComponent.GuildWarGuardian attackGuardianData;
		private PlayerProfileComponent.GuildWarGuardian defenseGuardianData;

		/// <summary>
		/// Row the profile reports as the next to upgrade for the current tab, or null; it drives
		/// IsCurrentRow and the scroll target after an upgrade.
		/// </summary>
		private int? currentRow;
		/// <summary>
		/// Skill options indexed as [row][option]; its length is the number of rows in
		/// List_guardians.
		/// </summary>
		private SkillData[][] GuardianData;

		GuildWarDataComponent guildwarDataComponent;

		#endregion

		#region UI Members

		private ListBase list_tabs;

		private TextBase tf_levelUnlocked;

		private TextBase tf_desc;
		private ScrollPaneBase mc_scrollPane;
		private ListBase List_guardians;

		private SimpleButton btn_apply;

		private SimpleButton btn_hint;

		private SlideZone mc_modelHitzone;
		#endregion

		#region Methods
		public GuildwarGuardians() : base()
		{
			Name = "menu_guildwarGuardians";

			TitleStrId = "guildwar.guardian_title";

			ViewId = "menu_guild_war_attack";

			Currencies = new List<string>() { "WarToken" };

			BackgroundType = BackgroundType.SeeThrough;
			_activeTabs = new List<GuardiansTab> { GuardiansTab.Attack, GuardiansTab.Defense };
		}

		#region Creation/Targeting

		protected override void Init()
		{
			base.Init();

			// Invisible touch area over the 3D model: dragging rotates the model and tapping plays
			// an animation.
			mc_modelHitzone = new SlideZone(800, 900);
			mc_modelHitzone.Name = "mc_championHitzone";
			mc_modelHitzone.X = 1220;
			mc_modelHitzone.Y = 150;
			mc_modelHitzone.MoveMethod = ModelTouchMoveHandler;
			AddChild(mc_modelHitzone);

			mc_scrollPane = new ScrollPaneBase();
			mc_scrollPane.Name = "mc_scrollPane";
			mc_scrollPane.ThrowMultiplier = 0;
			mc_scrollPane.ScrollHorizontally = false;
			mc_scrollPane.Y = 110;

			// Set MC_Mask 
			Sprite _mask = mc_scrollPane.GetChildByName("mc_mask") as Sprite;
			_mask.Y -= 0;
			_mask.Width = 1380;
			_mask.Height = 935;

			// The bounds stay Visible with Alpha 0, so they take no space on screen, but their
			// height (920) is what ScrollPaneScrollHandler measures the content against.
			DisplayObject _bounds = (mc_scrollPane.GetChildByName("mc_bounds") as Sprite);
			_bounds.Width = 1280;
			_bounds.Y = 20;
			_bounds.Height = 920;
			_bounds.Alpha = 0.0f;
			_bounds.Visible = true;

			_mask.MouseChildren = false;
			_mask.MouseEnabled = false;

			mc_scrollPane.AddChild(_mask);

			mc_scrollPane.Change = ScrollPaneScrollHandler;

			AddChild(mc_scrollPane);




			// Invisible 1x1 sprite placed at the content's origin.
			Sprite zeroPoint = new Sprite();
			zeroPoint.Name = "zeroPoint";
			zeroPoint.Graphics.BeginFill(0xFF0000);
			zeroPoint.Graphics.DrawRect(0, 0, 1, 1);
			zeroPoint.Graphics.EndFill();
			zeroPoint.Alpha = 0;
			mc_scrollPane.Content.AddChild(zeroPoint);

			tf_desc = new TextBase();
			tf_desc.Name = "tf_desc";
			tf_desc.Align = TextFormatAlign.Left;
			tf_desc.X = 30;
			tf_desc.Y = 0;
			tf_desc.Width = 1000;
			tf_desc.Height = 120;
			tf_desc.FontName = "Roboto";
			tf_desc.FontSize = 30;
			tf_desc.TextColor = 0x9698F4;
			tf_desc.Multiline = true;
			tf_desc.StringID = "guildwar.guardian_description";
			mc_scrollPane.Content.AddChild(tf_desc);

			//Fill
			List_guardians = new ListBase();
			List_guardians.Name = "List_guardians";
			List_guardians.X = 30;
			List_guardians.Y = 130;
			List_guardians.CreateItemFunction = GuardianCreationHandler;
			mc_scrollPane.Content.AddChild(List_guardians);

			btn_apply = new SimpleButton(Assets.commonButton.btn_large_orange, false, 0.74f);
			btn_apply.Name = "btn_apply";
			btn_apply.X = 1378;
			btn_apply.Y = 900;
			btn_apply.Textfield.Y = 64;
			btn_apply.LabelID = "guildwar.guardian_set_skills";
			this.AddChild(btn_apply);

			BitmapBase _bottomFrame = new BitmapBase(Assets.commonMisc.bottom_frame);
			_bottomFrame.Name = "mc_background";
			// Pins the frame to the bottom of the master stage; the tab list is placed 4 pixels
			// above the frame's top edge.
			_bottomFrame.Y = Global.Master.Height - _bottomFrame.Height;
			this.AddChild(_bottomFrame);

			// Tabs List
			list_tabs = new ListBase();
			list_tabs.Name = "list_tabs";
			list_tabs.X = 5;
			list_tabs.Y = _bottomFrame.Y - 4;
			list_tabs.CreateItemFunction = TabsItemCreationHandler;
			this.AddChild(list_tabs);

			btn_hint = new SimpleButton(Assets.commonButton.button_help, true);
			btn_hint.Name = "btn_hint";
			btn_hint.X = 1980;
			btn_hint.Y = 175;
			btn_hint.SfxTouchEnd = null;
			this.AddChild(btn_hint);
		}


		/// <summary>
		/// Creates an empty row and stacks it 355 pixels below the previous one, so row 2 sits at Y
		/// 710; its data is filled later by GuardiansOnItemDataHandler.
		/// </summary>
		private DisplayObject GuardianCreationHandler(int itemIndex, object[] args)
		{
			var item = new GuardianLevelItem
			{
				Name = "item_" + itemIndex,
				Y = itemIndex * 355,
			};

			return item;
		}

		#endregion

		#region Events

		/// <summary>
		/// Every handler added here is removed in UnregisterFocusedListeners, so events reach this
		/// menu only while it has focus.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			// Tabs list
			list_tabs.ItemSelect += TabsItemSelectHandler;
			list_tabs.ItemDeselect += TabsItemDeselectHandler;

			List_guardians.ItemData += GuardiansOnItemDataHandler;

			btn_apply.TouchEnd += onApplyTouchEndHandler;

			btn_hint.TouchEnd += HelpTouchEndHandler;

			mc_modelHitzone.TouchTap += ModelTouchTapHandler;
			// Listens on the whole stage and filters by target in StageTouchEndHandler.
			Stage.TouchEnd += StageTouchEndHandler;

			ticker.Tick += Update;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			list_tabs.ItemSelect -= TabsItemSelectHandler;
			list_tabs.ItemDeselect -= TabsItemDeselectHandler;

			List_guardians.ItemData -= GuardiansOnItemDataHandler;

			btn_apply.TouchEnd -= onApplyTouchEndHandler;

			btn_hint.TouchEnd -= HelpTouchEndHandler;

			mc_modelHitzone.TouchTap -= ModelTouchTapHandler;
			Stage.TouchEnd -= StageTouchEndHandler;

			ticker.Tick -= Update;
		}

		private Ixtarex.Engine.Vector2 move = new Ixtarex.Engine.Vector2(0f, 0f);
		/// <summary>
		/// Scrolls by a fixed step each tick the mouse wheel is non-zero. A negative wheel moves
		/// the pane by (0, -100) and a positive one by (0, +100); the size of the wheel value is
		/// ignored. The reused move vector is reset to 0 first.
		/// </summary>
		private void Update(object sender, EventArgs e)
		{
			if (InputManager.Mouse != null && InputManager.Mouse.Wheel != 0)
			{
				move.Y = 0;
				if (InputManager.Mouse.Wheel < 0)
				{
					move.Y -= 100;
					this.mc_scrollPane.MoveBy(move);
				}
				else
				{
					move.Y += 100;
					this.mc_scrollPane.MoveBy(move);
				}
			}
		}

		/// <summary>
		/// A player who no longer has a clan gets the kicked popup, and nothing is loaded.
		/// </summary>
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			GameClanComponent gameClanComponent = this.Stage?.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
			if (Root != null && gameClanComponent != null && !gameClanComponent.HasClan)
			{
				ShowKickedPopup();
				return;
			}

			// Reloads only when the flag says the data is stale, then marks it fresh.
			if (!IsDataUpToDate)
			{
				IsDataUpToDate = true;
				// guildwarDataComponent is assigned in OnPush, so this relies on the menu having
				// been pushed first.
				GuardianData = guildwarDataComponent.GuardianSkills;
				attackGuardianData = Root.Profile.GuildWarAttackGuardian;
				AttackSelectedSkills.Clear();
				foreach (var skill in attackGuardianData.SelectedSkills)
				{
					AttackSelectedSkills.Add(skill);
				}
				defenseGuardianData = Root.Profile.GuildWarDefenseGuardian;
				DefenseSelectedSkills.Clear();
				foreach (var skill in defenseGuardianData.SelectedSkills)
				{
					DefenseSelectedSkills.Add(skill);
				}
				// Creating the tab buttons and selecting index 0 (Attack) is the only place this
				// class picks the initial tab; TabsItemSelectHandler then spawns the model and
				// fills the rows.
				list_tabs.ItemCount = _activeTabs.Count;
				list_tabs.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Enters the guardians room in the animation bridge and fetches the global guild war data
		/// that the rows and prices read.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);

			Root?.GetBridge<AnimationBridge>().SetCurrentRoom(RoomTypes.Guardians, true);

			this.guildwarDataComponent = Stage.World.GetGlobalComponent<GuildWarDataComponent>();
		}

		/// <summary>
		/// Removes the model in character slot 0 (the slot SpawnCharacter uses) and leaves the
		/// guardians room.
		/// </summary>
		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
			Root?.GetBridge<AnimationBridge>().UnspawnCharacterAt(0);
			Root?.GetBridge<AnimationBridge>().SetCurrentRoom(RoomTypes.Guardians, false);
		}

		#region player's model touch 
		private void ModelTouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
			Root?.GetBridge<AnimationBridge>().PlayAnimationAt(MorphemeMessage.Victory, 0);
		}

		private void ModelTouchMoveHandler(Ixtarex.Engine.Vector2 deltaPos)
		{
			// Only the horizontal drag distance turns the model in slot 0.
			Root?.GetBridge<AnimationBridge>().RotatePositionAt(0, deltaPos.X);
		}

		/// <summary>
		/// Forwards touches that end on the model hit zone to the HUD gamepad component as
		/// stage-relative coordinates. For example, position (1000, 500) on a 2000x1000 stage
		/// becomes (0.5, 0.5).
		/// </summary>
		private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (touchEvent.Target != mc_modelHitzone) return;

			Stage.World.SceneComponents.GetChildByName("UI").GetComponent<Game.HudGamepadComponent>()
				.ScreenTouch(touchEvent.StagePos / Stage.StageSize, true);
		}
		#endregion


		private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			var helpMenuParameters = new HintParams("guildwar_guardian");
			MenuStack.Push(typeof(Hints), helpMenuParameters);
		}
		#endregion
		#region ScrollPane

		/// <summary>
		/// Locks scrolling once the content fits within the bounds plus 15 pixels of tolerance. If
		/// the content plus a 180 margin is still shorter, it also centers the content vertically.
		/// Example with bounds 920 and content 500: 680 &lt; 920, so Y = (920 - 680) / 2 = 120.
		/// Content of 760 locks, but 940 is not below 920, so it is not moved.
		/// </summary>
		private void ScrollPaneScrollHandler(object sender)
		{
			Sprite _bounds = (mc_scrollPane.GetChildByName("mc_bounds") as Sprite);

			if (mc_scrollPane.Content.Height <= _bounds.Height + 15f)
			{
				mc_scrollPane.IsLocked = true;
				if (mc_scrollPane.Content.Height + 180 < _bounds.Height)
				{
					float _offsetY = (_bounds.Height - (mc_scrollPane.Content.Height + 180));
					_offsetY *= 0.5f;
					mc_scrollPane.Content.Y = _offsetY;
				}
			}
		}
		#endregion
		#region Skills
		/// <summary>
		/// Row upgrade callback given to each GuardianLevelItem. It repeats the clan check, then
		/// starts the upgrade request with the throbber anchored to that row's button.
		/// </summary>
		private void UnlockTouchEndHandler(int index, VFXButton button)
		{
			GameClanComponent gameClanComponent = this.Stage?.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);

			if (Root != null && gameClanComponent != null && !gameClanComponent.HasClan)
			{
				ShowKickedPopup();
				return;
			}

			MoreAsync.FireAndForgetTask(UpgradeGuardiansRequest(button, taskTokenSource.Token));

		}

		/// <summary>
		/// Sends the current tab's local picks to the server after the same clan check as the other
		/// entry points.
		/// </summary>
		private void onApplyTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			GameClanComponent gameClanComponent = this.Stage?.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
			if (Root != null && gameClanComponent != null && !gameClanComponent.HasClan)
			{
				ShowKickedPopup();
				return;
			}

			MoreAsync.FireAndForgetTask(ApplyGuardiansRequest(taskTokenSource.Token));
		}

		/// <summary>
		/// Fills one row. A row is unlocked when its index is below the number of skills the
		/// profile has selected. SelectedSkillIndex is the position of the locally picked ID among
		/// that row's options, or -1 when the row has no pick or the ID is not among the options.
		/// </summary>
		private void GuardiansOnItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			if (!(e.DisplayItem is GuardianLevelItem slot)) return;

			var selectedGuardian = CurrentTab == GuardiansTab.Attack ? attackGuardianData : defenseGuardianData;

			var SelectedSkillList = CurrentTab == GuardiansTab.Attack ? AttackSelectedSkills : DefenseSelectedSkills;
			slot.SelectedSkillIndex = (e.ItemIndex < SelectedSkillList.Count ? Array.FindIndex(GuardianData[e.ItemIndex], x => x.SkillID == SelectedSkillList[e.ItemIndex]) : -1);
			slot.ItemIndex = e.ItemIndex;
			slot.SkillData = GuardianData[e.ItemIndex];
			slot.IsUnlocked = e.ItemIndex < selectedGuardian.SelectedSkills.Count;
			slot.IsCurrentRow = e.ItemIndex == currentRow;
			// Rows beyond LevelsPerRow are shown at level 1.
			slot.SkillLevel = e.ItemIndex < selectedGuardian.LevelsPerRow.Count ? selectedGuardian.LevelsPerRow[e.ItemIndex] : 1;

			slot.SelectSkillMethod = SelectGuardianSkillMethod;
			slot.ShowDetailsMethod = ShowDetailsGuardianSkillMethod;
			slot.UpgradeMethod = UnlockTouchEndHandler;

			// Locked rows are priced at level 0, which is their unlock cost; unlocked rows are
			// priced at their current level.
			int skillLevel = 0;
			if (!slot.IsUnlocked)
			{
				skillLevel = 0;
			}
			else
			{
				skillLevel = slot.SkillLevel;
			}

			slot.upgradeCost = GetUpgradePrice(e.ItemIndex, skillLevel);

			slot.Refresh(Root);

			// For an unlocked row that is not the next to upgrade but still has a price, the
			// button shows a requirement instead of the price. Row 0 is reported as tier 5 and
			// other rows as their index. For example, row 2 at level 3 asks for tier 2 at level 4,
			// while row 0 asks for its own level. With fewer than 4 levels, row 0 shows the locked
			// description instead.
			if (slot.IsUnlocked && !slot.IsCurrentRow && slot.upgradeCost != null)
			{
				int tier = e.ItemIndex;
				if (tier == 0)
				{
					tier = 5;
				}

				if (selectedGuardian.LevelsPerRow.Count < 4 && e.ItemIndex == 0)
				{
					slot.UpgradeButton.Label = LocalizationManager.ParseStringID("guildwar.guadian_set_locked_desc", tier);
				}
				else
				{
					slot.UpgradeButton.Label = LocalizationManager.ParseStringID(
						"guildwar.guardian_get_skill_set_to_level",
						new Dictionary<string, object>
						{
							{ "previousTier", tier },
							{ "requiredLevel", slot.SkillLevel + (e.ItemIndex == 0 ? 0 : 1) }
						});
				}
			}
			else
			{
				// With no price (level past the cost table) the row shows the maxed text;
				// otherwise it shows the formatted cost.
				slot.UpgradeButton.Label = slot.upgradeCost != null ? TextUtilities.FormatNumber(slot.upgradeCost.Value) : LocalizationManager.FromStringID("menu.common_maxed");
			}
		}

		/// <summary>
		/// Opens the detail popup with the row's level, or 0 for a locked row. For an unlocked row
		/// it expects LevelsPerRow to have an entry at that index.
		/// </summary>
		private void ShowDetailsGuardianSkillMethod(int index, string id)
		{
			var parameters = new Dictionary<string, object>();

			var selectedGuardian = CurrentTab == GuardiansTab.Attack ? attackGuardianData : defenseGuardianData;
			var skillLevel = (index < selectedGuardian.SelectedSkills.Count ? selectedGuardian.LevelsPerRow[index] : 0);
			parameters.Add("id", id);
			parameters.Add("level", skillLevel);

			Root?.MenuStack.Push(typeof(GuardianSkillDetailsPopup), parameters);
		}

		/// <summary>
		/// Replaces the local pick for a row; index must already exist in the list, or the List
		/// indexer throws. The apply button is then re-evaluated.
		/// </summary>
		private void SelectGuardianSkillMethod(int index, string id)
		{
			if (CurrentTab == GuardiansTab.Attack)
			{
				AttackSelectedSkills[index] = id;
			}
			else
			{
				DefenseSelectedSkills[index] = id;
			}
			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_tabs");
			CheckSelecetButtonAvailability();
		}
		#endregion

		#region Tabs
		/// <summary>
		/// Tab buttons sit 296 pixels apart, so the Defense tab is at X 296.
		/// </summary>
		private DisplayObject TabsItemCreationHandler(int itemIndex, object[] args)
		{
			var item = new CommonTabButton();
			item.Name = "item_" + itemIndex;

			item.X = (itemIndex * 296);
			item.SfxTouchEnd = "sfx_ui_tabs";

			switch (_activeTabs[itemIndex])
			{
				case GuardiansTab.Attack:
					item.LabelID = "menu.common_champion_stat_attack";
					break;
				case GuardiansTab.Defense:
					item.LabelID = "menu.common_champion_stat_defense";
					break;

			}
			return item;
		}

		/// <summary>
		/// Sets CurrentTab before respawning the model and refreshing, because both read it to
		/// choose the role and the guardian data.
		/// </summary>
		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			CurrentTab = _activeTabs[list_tabs.SelectedIndex];

			SpawnCharacter();
			RefreshTabDisplay();


			if (e.DisplayItem is CommonTabButton item)
			{
				item.IsSelected = true;
			}
		}

		private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			if (e.DisplayItem is CommonTabButton item)
			{
				item.IsSelected = false;
			}
		}

		#endregion

		#region request

		/// <summary>
		/// Sends an upgrade request and brackets it with the "UnlockGuardians" throbber
		/// transaction. On success it rebuilds both local lists from the profile. If the upgraded
		/// row was still locked, it plays the unlock animation and returns, leaving refresh and
		/// scroll to UnlockAnimationFinished. Otherwise it refreshes and scrolls to the new current
		/// row. The bare catch also takes cancellation from ThrowIfCancellationRequested, ends the
		/// transaction and shows the generic error. The finally still runs on the early return.
		/// </summary>
		private async Task UpgradeGuardiansRequest(VFXButton button, CancellationToken ct)
		{
			try
			{
				Root?.GetControl<Throbber>().TransactionBegin("UnlockGuardians", button);

				var response = await Stage.World.GetProfile().UpgradeGuardianTask(ct);
				ct.ThrowIfCancellationRequested();

				Root?.GetControl<Throbber>().TransactionEnd("UnlockGuardians");
				switch (response.Status)
				{
					case UserInterfaceRequestResponse.RequestStatus.SUCCESS:
						attackGuardianData = Root.Profile.GuildWarAttackGuardian;
						AttackSelectedSkills.Clear();
						Root?.GetBridge<SoundBridge>().PlaySFX("sfx_skills_upgrade");

						foreach (var skill in attackGuardianData.SelectedSkills)
						{
							AttackSelectedSkills.Add(skill);
						}
						defenseGuardianData = Root.Profile.GuildWarDefenseGuardian;
						DefenseSelectedSkills.Clear();
						foreach (var skill in defenseGuardianData.SelectedSkills)
						{
							DefenseSelectedSkills.Add(skill);
						}

						var item = List_guardians.GetItemByDataIndex(currentRow.Value) as GuardianLevelItem;
						if (item != null && !item.IsUnlocked)
						{
							UnlockAnimation(item);
							return;
						}

						RefreshTabDisplay();

						if (currentRow != null)
						{	// Calculate Position of the unlocked item
							var supportItem = List_guardians.GetItemByDataIndex(currentRow.Value) as GuardianLevelItem;
							// Scrolls the content so the row reaches the top, capped at -963. For
							// example, a row at Y 1065 gives -1065, which becomes -963, and row 1
							// gives -355.
							float _offReqPos = -supportItem.Y;
							_offReqPos = Math.Max(-963, _offReqPos);
							var tween_settings_pos2 = new { Y = _offReqPos, ease = new EaseDelegate(Exponential.EaseIn) };
							TweenMax.To(mc_scrollPane.Content, 350, tween_settings_pos2);
						}

						Root?.GetBridge<AnimationBridge>().PlayAnimationAt(MorphemeMessage.Victory, 0);
						break;

					// Only the not-enough-currency failure gets a response: a popup for WarToken
					// on the popup layer. Other failure statuses show nothing.
					case UserInterfaceRequestResponse.RequestStatus.Failure:
						if (response.UpgradeGuardianStatus == PlayerProfileComponent.UpgradeGuardianResponse.UpgradeGuardianResponseStatus.NOT_ENOUGH_CURRENCY)
						{
							var _popup = new NotEnoughCurrencyPopUp("WarToken", MenuStack, null, Root, null);
							_popup.Name = "mc_popUp";
							Root.LayerPopUps.AddChild(_popup);
							_popup.Show();
						}
						break;

					case UserInterfaceRequestResponse.RequestStatus.Timeout:
						Root?.TimeoutAlert();
						break;
				}
			}
			catch
			{
				Root?.GetControl<Throbber>().TransactionEnd("UnlockGuardians");
				Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body",
						"menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel",
						null, false, false, null, null);
			}
			finally
			{
				CheckSelecetButtonAvailability();
			}
		}


		/// <summary>
		/// Debug commands that fire a server reset of one guardian; they do nothing when no profile
		/// exists and do not refresh this menu.
		/// </summary>
		[Debug("Guildwar")]
		public static void GW_ResetGuardianAttack()
		{
			var gamePlayerProfile = GameApplication.Instance.World.GetProfile();
			if (gamePlayerProfile == null) return;
			MoreAsync.FireAndForgetTask(gamePlayerProfile.DebugResetAttackGuardianTask());
		}

		[Debug("Guildwar")]
		public static void GW_ResetGuardianDefense()
		{
			var gamePlayerProfile = GameApplication.Instance.World.GetProfile();
			if (gamePlayerProfile == null) return;
			MoreAsync.FireAndForgetTask(gamePlayerProfile.DebugResetDefenseGuardianTask());
		}

		// UNLOCK
		private void UnlockAnimation(GuardianLevelItem item)
		{
			Root?.GetControl<Throbber>().TransactionBegin("UnlockAnimationGuardians", item.UpgradeButton, true);
			item.UnlockAnimationFinishedMethod = UnlockAnimationFinished;
			item.UnlockAnimation();
		}

		/// <summary>
		/// Runs after the unlock animation: ends the transaction, then does the same refresh,
		/// scroll and victory animation as the non-animated upgrade path.
		/// </summary>
		private void UnlockAnimationFinished(int itemIndex, string id)
		{
			Root?.GetControl<Throbber>().TransactionEnd("UnlockAnimationGuardians");
			RefreshTabDisplay();
			if (currentRow != null)
			{	// Calculate Position of the unlocked item
				var item = List_guardians.GetItemByDataIndex(currentRow.Value) as GuardianLevelItem;
				float _offReqPos = -item.Y;
				_offReqPos = Math.Max(-963, _offReqPos);
				var tween_settings_pos2 = new { Y = _offReqPos, ease = new EaseDelegate(Exponential.EaseIn) };
				TweenMax.To(mc_scrollPane.Content, 350, tween_settings_pos2);
			}
			Root?.GetBridge<AnimationBridge>().PlayAnimationAt(MorphemeMessage.Victory, 0);
		}

		/// <summary>
		/// Reads the cost table as [level][row] and returns null once level reaches the table
		/// length, which the rows show as maxed. With 5 levels, level 4 returns priceData[4][row]
		/// and level 5 returns null.
		/// </summary>
		private int? GetUpgradePrice(int row, int level)
		{
			var priceData = guildwarDataComponent.GuardianUpgradeCost;
			if (priceData.Length > level)
			{
				return priceData[level][row].Amount;
			}
			return null;
		}


		/// <summary>
		/// Sends only the current tab's picks. Success reloads both guardians from the profile and
		/// refreshes, timeout shows the timeout alert, and other statuses do nothing. Any exception
		/// shows the generic error, and the finally always ends the transaction and re-checks the
		/// button.
		/// </summary>
		private async Task ApplyGuardiansRequest(CancellationToken ct)
		{
			try
			{
				Root?.GetControl<Throbber>().TransactionBegin("ApplySelectedGuardians", btn_apply);

				PlayerProfileComponent.SetGuardianSkillsResponse res;
				if (this.CurrentTab == GuardiansTab.Attack)
				{
					res = await this.Stage.World.GetProfile().SetAttackGuardianSkillsTask(ct, AttackSelectedSkills);
				}
				else
				{
					res = await this.Stage.World.GetProfile().SetDefenseGuardianSkillsTask(ct, DefenseSelectedSkills);
				}
				ct.ThrowIfCancellationRequested();


				switch (res.Status)
				{
					case UserInterfaceRequestResponse.RequestStatus.SUCCESS:
						attackGuardianData = Root.Profile.GuildWarAttackGuardian;
						AttackSelectedSkills.Clear();
						foreach (var skill in attackGuardianData.SelectedSkills)
						{
							AttackSelectedSkills.Add(skill);
						}
						defenseGuardianData = Root.Profile.GuildWarDefenseGuardian;
						DefenseSelectedSkills.Clear();
						foreach (var skill in defenseGuardianData.SelectedSkills)
						{
							DefenseSelectedSkills.Add(skill);
						}
						RefreshData();
						break;

					case UserInterfaceRequestResponse.RequestStatus.Timeout:
						Root?.TimeoutAlert();
						break;
				}

			}
			catch
			{
				Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body",
						"menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel",
						null, false, false, null, null);
			}
			finally
			{
				Root?.GetControl<Throbber>().TransactionEnd("ApplySelectedGuardians");
				CheckSelecetButtonAvailability();
			}
		}

		/// <summary>
		/// Recomputes the next upgrade row for the current tab, then sets the row count to the
		/// number of rows in GuardianData, which GuardiansOnItemDataHandler fills.
		/// </summary>
		private void RefreshData()
		{
			currentRow = Root.Profile.FindGuardianSkillRowToUpgrade(CurrentTab == GuardiansTab.Attack ? attackGuardianData : defenseGuardianData);
			List_guardians.ItemCount = GuardianData.Length;
		}

		/// <summary>
		/// Enables apply only when the local picks differ from the profile's stored picks element
		/// by element, including in length. For example, ["a","b"] against ["a","c"] enables it,
		/// and equal lists disable it.
		/// </summary>
		private void CheckSelecetButtonAvailability()
		{
			var _SelectedSkillList = CurrentTab == GuardiansTab.Attack ? AttackSelectedSkills : DefenseSelectedSkills;
			var _GuasrdianSkillList = CurrentTab == GuardiansTab.Attack ? attackGuardianData.SelectedSkills : defenseGuardianData.SelectedSkills;
			btn_apply.MouseEnabled = !Enumerable.SequenceEqual(_SelectedSkillList, _GuasrdianSkillList);
		}

		/// <summary>
		/// The background path is fixed, so the background VFX is spawned only on the first call
		/// and BackgroundVFXPath skips later spawns. The guardian model goes in slot 0 as the
		/// Player role on the attack tab and the Enemy role on the defense tab.
		/// </summary>
		private async void SpawnCharacter()
		{
			var bgPath = "3d/VFX/menus/inventory/vfx_menus_inventory_background_forest.bdae";
			if (bgPath != BackgroundVFXPath)
			{
				BackgroundVFXPath = bgPath;
				await Root?.GetBridge<AnimationBridge>().SpawnPooledVFXAt(1, bgPath);
			}

			var championVO = Root?.GetBridge<InventoryBridge>()?.GetPreviewChampion("guildwarguardian_neutral");
			var role = CurrentTab == GuardiansTab.Attack ? Game.CharacterRole.Player : Game.CharacterRole.Enemy;
			Root?.GetBridge<AnimationBridge>().SpawnAllyEnemyCharacterAt(championVO.HeroID, 0,
				role, MorphemeMessage.Victory);
		}
		#endregion

		/// <summary>
		/// RefreshData runs first, so currentRow and the rows are current before the button check.
		/// </summary>
		private void RefreshTabDisplay()
		{
			RefreshData();
			CheckSelecetButtonAvailability();
		}

		private void ShowKickedPopup()
		{
			Root.GetControl<GenericAlert>().Alert("guild.got_kicked_desc", "guild.got_kicked_title", "menu.common_btn_ok", "menu.common_btn_no", KickedFromGuildPopUpCloseHandler, false, false);
		}

		/// <summary>
		/// Closing the kicked popup pops every menu above the root class.
		/// </summary>
		private void KickedFromGuildPopUpCloseHandler(object sender, PopUpAnswer args)
		{
			if (Root == null) return;
			MenuStack.PopAllAbove(Root.RootClass);
		}
		#endregion
	}
}
