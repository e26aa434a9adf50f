/*
 * Shows one adventure-map mission node as a side pop-up with its title, node name, description,
 * mission image, a horizontally scrolling strip of possible drops, and Battle, optional Rush and
 * Close buttons. The owner sets the VO properties and TitleStr, then calls Show. Show writes them
 * into the text fields, enables buttons from the completion and unlock flags of the chosen
 * difficulty level, applies the rush layout, fills the drop strip and slides the content in.
 * Battle opens a start-mission dialog or team selection. Rush either plays at once, asks for
 * confirmation or flashes a notice, while Close and taps outside report MISSION_POPUP_END through
 * UpdateMenuState. The IFastAccess methods read and write members by integer token, and azx maps
 * member names to those tokens.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Menus.TeamSelection;
using UserInterface.Utilities;
namespace UserInterface.Menus.SOLO.Adventure.Controls
{
	/// <summary>
	/// Most visuals go into mc_content, inherited from ContainerBase, which is what Show and Hide
	/// slide and fade; mc_block and mc_rushUnavailable are added to the pop-up itself and stay put.
	/// </summary>
	public class AdventureMissionPopUp : ContainerBase, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Callback to the owning menu, called with MISSION_POPUP_IDLE from the intro tween and
		/// MISSION_POPUP_END on close or an outside tap; UnregisterEventListeners sets it to null,
		/// so every caller copies it to a local and checks for null first.
		/// </summary>
		internal UpdateMenuState UpdateMenuState
		{
			get;
			set;
		}
		internal GetCurrentMenuState GetCurrentMenuState
		{
			get;
			set;
		}
		/// <summary>
		/// Show, RefreshRush and the rush handler read AdventureMapNodeVo, MissionVo and
		/// DifficultyVo without null checks, so these must be set before Show.
		/// </summary>
		public AdventureMapNodeVO AdventureMapNodeVo
		{
			get;
			set;
		}
		public MissionVO MissionVo
		{
			get;
			set;
		}
		public DifficultyVO DifficultyVo
		{
			get;
			set;
		}
		public AdventureMapVO AdventureMapVo
		{
			get;
			set;
		}
		/// <summary>
		/// May be null, in which case RefreshDropInfo adds only its two spacers.
		/// </summary>
		public DropTableVO DropTableVo
		{
			get;
			set;
		}
		/// <summary>
		/// Copied into tf_title only when Show runs; setting it afterwards does not change the
		/// visible title.
		/// </summary>
		public string TitleStr
		{
			get
			{
				return _titleStr;
			}
			set
			{
				_titleStr = value;
			}
		}
		public PurchaseButton BattleButton
		{
			get
			{
				return btn_battle;
			}
		}
		private string _titleStr;
		private Sprite mc_block;
		private AssetBase mc_background;
		private CloseButton btn_close;
		private PurchaseButton btn_battle;
		private PurchaseButton3 btn_rush;
		private TextBase tf_title;
		private TextBase tf_nodeName;
		private TextBase tf_desc;
		private TextBase tf_rewards;
		private AssetBase mc_missionImg;
		private ScrollPaneBase mc_scrollPane;
		private BitmapBase mc_titleBackground;
		private Sprite mc_rushUnavailable;
		private TextBase tf_rushUnavailable;
		/// <summary>
		/// Static and lazily filled by azx, so one name-to-token map is shared by every instance.
		/// </summary>
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// Only the background is made here, before Init, because Init sizes the touch block and
		/// text widths from mc_background's width and height.
		/// </summary>
		public AdventureMissionPopUp()
		{
			mc_background = new AssetBase(menuWorldMap_v2.worldmap_bg_popup);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
		}
		override protected void Init()
		{
			base.Init();
			// Rectangle 100 units wider than the background with alpha just above zero, inserted
			// at index 0 so it sits below every other child.
			mc_block = Draw.DrawRectangle(0f, 0f, mc_background.Width + 100f, mc_background.Height);
			mc_block.Alpha = 0.0001f;
			base.AddChildAt(mc_block, 0);
			this.mc_missionImg = new AssetBase();
			mc_missionImg.Name = "mc_missionImg";
			mc_missionImg.X = 16f;
			mc_missionImg.Y = 16f;
			mc_content.AddChild(mc_missionImg);
			this.mc_titleBackground = new BitmapBase(menuWorldMap_v2.worldmap_bg_popup_titleBg);
			mc_titleBackground.Name = "mc_titleBackground";
			mc_titleBackground.X = 16f;
			mc_titleBackground.Y = 16f;
			mc_titleBackground.ScaleY = 1.1f;
			mc_content.AddChild(mc_titleBackground);
			this.tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.Width = mc_background.Width;
			// For Modern Standard Arabic the title sits at Y 45 instead of 75, and the title and
			// node name are right-aligned instead of left-aligned.
			tf_title.Y = (((Managers.LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode)) ? 45 : 75);
			tf_title.X = 40f;
			this.tf_title.FontName = "BebasNeue";
			this.tf_title.FontSize = 70;
			tf_title.Filters = TextColors.LightBlueShadowLarge;
			this.tf_title.Align = ((((Managers.LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode)) ? TextFormatAlign.Right: TextFormatAlign.Left));
			mc_content.AddChild(tf_title);
			this.tf_nodeName = new TextBase();
			tf_nodeName.Name = "tf_nodeName";
			tf_nodeName.Width = mc_background.Width - 100f;
			tf_nodeName.Height = 91f;
			tf_nodeName.X = 40f;
			tf_nodeName.Y = 110f;
			this.tf_nodeName.FontName = "BebasNeue";
			this.tf_nodeName.TextColor = 9869556u;
			this.tf_nodeName.FontSize = 40;
			tf_nodeName.Filters = TextColors.BasicShadow;
			this.tf_nodeName.Align = ((((Managers.LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode)) ? TextFormatAlign.Right: TextFormatAlign.Left));
			this.tf_nodeName.VAlign = TextFormatVAlign.Bottom;
			mc_content.AddChild(tf_nodeName);
			this.tf_desc = new TextBase();
			tf_desc.Name = "tf_desc";
			tf_desc.Width = mc_background.Width - 100f;
			tf_desc.Height = 100f;
			tf_desc.X = 40f;
			tf_desc.Y = 320f;
			this.tf_desc.Align = TextFormatAlign.Left;
			this.tf_desc.VAlign = TextFormatVAlign.Bottom;
			this.tf_desc.FontName = "Roboto";
			this.tf_desc.TextColor = 9869556u;
			this.tf_desc.FontSize = 35;
			this.tf_desc.Multiline = true;
			mc_content.AddChild(tf_desc);
			this.tf_rewards = new TextBase();
			tf_rewards.Name = "tf_rewards";
			tf_rewards.Width = mc_background.Width;
			tf_rewards.Y = 460f;
			this.tf_rewards.FontName = "BebasNeue";
			this.tf_rewards.FontSize = 40;
			tf_rewards.Filters = TextColors.LightBlueShadowLarge;
			mc_content.AddChild(tf_rewards);
			this.mc_scrollPane = new ScrollPaneBase();
			mc_scrollPane.Name = "mc_scrollPane";
			this.mc_scrollPane.ScrollHorizontally = true;
			this.mc_scrollPane.ScrollVertically = false;
			mc_scrollPane.X = 20f;
			mc_scrollPane.Y = 490f;
			// Relies on ScrollPaneBase having children named mc_bounds and mc_mask; the as-casts
			// give null otherwise and the next assignments would throw.
			Sprite scrollBounds = mc_scrollPane.GetChildByName("mc_bounds") as Sprite;
			scrollBounds.Width = 616f;
			scrollBounds.Height = 190f;
			DisplayObject scrollMask = mc_scrollPane.GetChildByName("mc_mask") as Sprite;
			// The mask starts 4 units left of the bounds and is 620 wide, so its right edge lines
			// up with the 616-wide bounds.
			scrollMask.X = 0f - 4f;
			scrollMask.Width = 620f;
			scrollMask.Height = scrollBounds.Height;
			mc_content.AddChild(mc_scrollPane);
			this.btn_battle = new PurchaseButton(commonButton.btn_large_orange, 110f, 110f, 268f, 11f, 200f, 64f, 10f, 90f, 64f, false, 0.74f);
			btn_battle.Name = "btn_battle";
			btn_battle.X = 115f;
			btn_battle.Y = 720f;
			btn_battle.ScaleX = 0.8f;
			btn_battle.ScaleY = 0.8f;
			btn_battle.SfxTouchEnd = "sfx_ui_button_special";
			mc_content.AddChild(btn_battle);
			this.btn_rush = new PurchaseButton3(commonButton.btn_large, 0.74f);
			btn_rush.Name = "btn_rush";
			btn_rush.X = 157f;
			btn_rush.Y = 740f;
			btn_rush.ScaleX = btn_rush.ScaleY = 0.94f;
			btn_rush.SfxTouchEnd = "sfx_ui_button_special";
			// Hidden until RefreshRush turns it on for the speed-stone layout.
			btn_rush.Visible = false;
			mc_content.AddChild(btn_rush);
			this.btn_close = new CloseButton();
			btn_close.Name = "btn_close";
			btn_close.X = 581f;
			btn_close.Y = 67f;
			btn_close.ScaleX = 0.9f;
			btn_close.ScaleY = 0.9f;
			btn_close.SfxTouchEnd = "sfx_ui_back";
			mc_content.AddChild(btn_close);
			// Notice flashed when Rush is tapped on a level that is not both completed and
			// unlocked; it starts at alpha 0 with mouse input off and a 2 by 2 hit rect.
			this.mc_rushUnavailable = new Sprite();
			mc_rushUnavailable.Name = "mc_rushUnavailable";
			mc_rushUnavailable.X = 0f;
			mc_rushUnavailable.Y = 570f;
			mc_rushUnavailable.Alpha = 0f;
			mc_rushUnavailable.MouseChildren = (mc_rushUnavailable.MouseEnabled = false);
			mc_rushUnavailable.HitRect = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0f, 0f, 2f, 2f);
			base.AddChild(mc_rushUnavailable);
			var barkBackground = new NineSliceBase(menuTutorial.tutorial_bark, 630f, 200f, 2f);
			barkBackground.Name = "mc_background";
			mc_rushUnavailable.AddChild(barkBackground);
			this.tf_rushUnavailable = new TextBase();
			tf_rushUnavailable.Name = "tf_rushUnavailable";
			tf_rushUnavailable.Width = 500f;
			tf_rushUnavailable.Height = 140f;
			tf_rushUnavailable.X = 60f;
			tf_rushUnavailable.Y = 20f;
			this.tf_rushUnavailable.FontName = "Roboto";
			this.tf_rushUnavailable.FontSize = 30;
			this.tf_rushUnavailable.TextColor = 15396086u;
			this.tf_rushUnavailable.Multiline = true;
			this.tf_rushUnavailable.StringID = "menu.teamselection_speed_stone_error_not_completed_cheater";
			mc_rushUnavailable.AddChild(tf_rushUnavailable);
		}
		override protected void Destroy()
		{
			base.Destroy();
		}
		/// <summary>
		/// The outside-tap handler is attached to Parent in Show rather than here.
		/// </summary>
		override protected void RegisterEventListeners()
		{
			base.RegisterEventListeners();
			btn_close.TouchEnd += new TouchEventHandler(CloseTouchEndHandler);
			btn_battle.TouchEnd += new TouchEventHandler(BattleTouchEnd);
			btn_rush.TouchEnd += new TouchEventHandler(RushTouchEndHandler);
		}
		override protected void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			btn_close.TouchEnd -= new TouchEventHandler(CloseTouchEndHandler);
			btn_battle.TouchEnd -= new TouchEventHandler(BattleTouchEnd);
			btn_rush.TouchEnd -= new TouchEventHandler(RushTouchEndHandler);
			// Removes the handler Show added; clearing both delegates afterwards makes later tween
			// callbacks or taps find UpdateMenuState null and do nothing.
			Parent.TouchTap -= new TouchEventHandler(StageTouchTapHandler);
			this.GetCurrentMenuState = null;
			this.UpdateMenuState = null;
		}
		private void BattleTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			// Relies on enum order: every state from QueueStart upward blocks a
			// battle and shows an alert instead.
			if (Root.GetBridge<MultiplayerBridge>().CurrentMobaState >= MobaStates.QueueStart)
			{
				// The alert replaces the battle start entirely; nothing is pushed while queued.
				Root.GetControl<GenericAlert>().Alert("coop.error_not_while_queued_body", "coop.error_not_while_queued_title", "menu.common_btn_ok", "menu.common_btn_cancel");
				return;
			}
			var missionBridge = Root.GetBridge<MissionBridge>();
			// The dialog menu is pushed only when the bridge reports a new dialog and also returns
			// at least one StartMission dialog for the "unassigned" keys; otherwise team selection
			// opens directly.
			if (missionBridge.HasNewDialog("unassigned", "unassigned") && missionBridge.GetMissionDialogs("unassigned", "unassigned", Game.DialogComponent.DialogTrigger.StartMission).Count > 0)
			{
				Root.MenuStack.Push(typeof(Dialog), Game.DialogComponent.DialogTrigger.StartMission);
			} 
			else
			{
				Root.MenuStack.Push(typeof(TeamSelection.TeamSelection), null);
			}
		}
		private void RushTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The difficulty Level indexes both flag arrays, the same lookup Show and RefreshRush
			// use, so it must be within both arrays' bounds.
			var completed = MissionVo.IsCompleted[(int)DifficultyVo.Level];
			var unlocked = MissionVo.Unlocked[(int)DifficultyVo.Level];
			if (!completed || !unlocked)
			{
				// Cancels any running fade of the notice before creating a fresh token, so
				// repeated taps restart the flash from alpha 0 rather than stacking tweens.
				if (_cancellationToken.HasBeenInvoked == false)
				{
					_cancellationToken.Invoke();
				}
				_cancellationToken = new Ixtarex.Engine.UI.Animation.TweenCancellationToken();
				// Chained as the fade-in's callback; it tweens the notice back to alpha 0 over 300
				// under the same token, so a later tap can cancel it.
				TweenDelegate hideTween = delegate(ITween tween, object param)
				{
					TweenLite.To(mc_rushUnavailable, 300, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 0f, null, null, null, null, null, 3000, 0, false, false, null, null, null, null, null, null, null, null, null, null), int.MinValue, _cancellationToken);
				};
				mc_rushUnavailable.Alpha = 0f;
				// Fade-in to alpha 1 over 300, followed by hideTween.
				TweenLite.To(mc_rushUnavailable, 300, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 1f, null, null, null, null, null, 0, 0, false, false, null, hideTween, null, null, null, null, null, null, null, null), int.MinValue, _cancellationToken);
				return;
			} 
			// With rush confirmation off for missions the level plays at once under the
			// "RushMission" throbber transaction and the result goes to
			// RushConfirmationPopUp.RushCallback; otherwise the confirmation pop-up is pushed and
			// does the rest.
			if (Root.Profile.IsRushConfirmationActive(Game.LevelType.Mission) == false)
			{
				Root.GetControl<Throbber>().TransactionBegin("RushMission");
				Root.GetBridge<UserInterface.Bridges.Gameplay.GameplayBridge>().PlayLevel(delegate(Game.StartMissionResult result)
				{
					RushConfirmationPopUp.RushCallback(result);
				});
				return;
			}
			Root.MenuStack.Push(typeof(RushConfirmationPopUp), null);
		}
		/// <summary>
		/// Receives every tap on Parent; the pop-up ends only when the target is neither this
		/// pop-up, one of its descendants, nor an AdventureMapNode, so tapping a map node does not
		/// close it here.
		/// </summary>
		private void StageTouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
			var isChild = DisplayObjectUtilities.IsDisplayObjectChildOf(touchEvent.Target, this);
			var isMapNode = touchEvent.Target is AdventureMapNode;
			if (touchEvent.Target != this && !isChild && !isMapNode)
			{
				var updateMenuState = UpdateMenuState;
				if (updateMenuState != null)
				{
					updateMenuState.Invoke(AdventureMenuState.MISSION_POPUP_END, null);
				}
			}
		}
		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			var updateMenuState = UpdateMenuState;
			if (updateMenuState != null)
			{
				updateMenuState.Invoke(AdventureMenuState.MISSION_POPUP_END, null);
			}
		}
		public override void Show()
		{
			// Every VO-driven field is written before base.Show and before the intro tween starts.
			tf_title.Text = _titleStr;
			tf_rewards.StringID = "menu.adventure_possible_rewards";
			tf_nodeName.StringID = AdventureMapNodeVo.NodeNameStrID;
			tf_desc.StringID = AdventureMapNodeVo.NodeDescStrID;
			mc_missionImg.LoadBitmap(AdventureMapNodeVo.MissionImg);
			btn_battle.Cost = DifficultyVo.EnergyQty;
			btn_battle.CurrencyId = "Energy";
			btn_battle.CostAsset.FontSize = 70;
			btn_battle.LabelAsset.FontSize = 70;
			btn_battle.LabelID = "menu.common_btn_battle";
			btn_battle.LabelAsset.Visible = true;
			var completed = MissionVo.IsCompleted[(int)DifficultyVo.Level];
			var unlocked = MissionVo.Unlocked[(int)DifficultyVo.Level];
			// & binds tighter than ||, so this is (!completed & unlocked) || (IsRepeatable &
			// completed); for example unlocked and not completed gives true, while completed on a
			// non-repeatable mission gives false.
			btn_battle.MouseEnabled = !completed & unlocked || MissionVo.IsRepeatable & completed;
			// RefreshRush may move the scroll pane and shrink the layout; RefreshDropInfo then
			// appends items to the pane's content.
			RefreshRush();
			RefreshDropInfo();
			// Content starts offset by its own width at half alpha and tweens to X -10 and alpha 1
			// over 350 with exponential ease-out.
			mc_content.X = mc_content.Width;
			mc_content.Alpha = 0.5f;
			TweenLite.To(mc_content, 350, new TweenLiteArgs(-10f, null, null, null, null, null, null, null, null, 1f, null, null, null, null, null, 0, 0, false, false, Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseOut, null, null, null, null, null, null, null, null, null), int.MinValue, null);
			// This tween on the pop-up changes no properties; its callback OnIntroStart reports
			// MISSION_POPUP_IDLE.
			TweenLite.To(this, 10, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, 0, true, false, null, OnIntroStart, null, null, null, null, null, null, null, null), int.MinValue, null);
			base.Show();
			// UnregisterEventListeners removes this handler from Parent.
			Parent.TouchTap += new TouchEventHandler(StageTouchTapHandler);
		}
		/// <summary>
		/// Appends one item per drop entry in a fixed order: gear sets, champions, critters,
		/// champion shards, essences, stones, currencies, then gold. It then adds two invisible 2
		/// by 2 spacers, one at X -35 and one at the content's current right edge, which widen the
		/// scrollable area at both ends.
		/// </summary>
		private void RefreshDropInfo()
		{
			var dropTable = DropTableVo;
			Sprite spacer;
			if (dropTable != null)
			{
				var gearSets = dropTable.GearSetList;
				foreach (var gearSet in gearSets)
				{
					var rootManager = Root;
					GearVO previewGear;
					// Preview gear falls back to null when Root or the inventory bridge is
					// missing, and the item is still added.
					if (rootManager == null)
					{
						previewGear = null;
					} 
					else
					{
						var inventoryBridge = rootManager.GetBridge<InventoryBridge>();
						if (inventoryBridge == null)
						{
							previewGear = null;
						} 
						else
						{
							// Slot defaults to 0 and rarity to Common when unset, but
							// GearsMaxTiers is read with .Value and so must have a value.
							previewGear = inventoryBridge.GetPreviewGear(gearSet.GearSetType, gearSet.GearSlot ?? 0, gearSet.GearsMaxTiers.Value, gearSet.GearsMaxRarity ?? Game.Rarity.Type.Common);
						}
					} 
					AddDropInfoItem(new DropInfosGearSetItem(gearSet, true, previewGear));
				}
				var champions = dropTable.ChampionList;
				foreach (var champion in champions)
				{
					// Champion, critter and shard items pass offsets 20 and 22; gear, essence and
					// currency items use the defaults of 0.
					AddDropInfoItem(new DropInfosChampionItem(champion, true), 20f, 22f);
				}
				var critters = dropTable.CritterList;
				foreach (var critter in critters)
				{
					AddDropInfoItem(new DropInfosChampionItem(critter, true), 20f, 22f);
				}
				var championShards = dropTable.ChampionShardsList;
				foreach (var shards in championShards)
				{
					AddDropInfoItem(new DropInfosChampionShardsItem(shards, true), 20f, 22f);
				}
				var essences = dropTable.EssenceList;
				foreach (string essence in essences)
				{
					AddDropInfoItem(new DropInfoEssenceItem(essence));
				}
				var stones = dropTable.StoneList;
				foreach (string stone in stones)
				{
					AddDropInfoItem(new DropInfoCurrencyItem(stone));
				}
				var currencies = dropTable.CurrencyList;
				foreach (string currency in currencies)
				{
					AddDropInfoItem(new DropInfoCurrencyItem(currency));
				}
				var golds = dropTable.GoldList;
				foreach (string gold in golds)
				{
					AddDropInfoItem(new DropInfoCurrencyItem(gold));
				}
			}
			spacer = Draw.DrawRectangle(2f, 2f);
			spacer.X = 0 - 35f;
			spacer.Alpha = 0f;
			mc_scrollPane.Content.AddChild(spacer);
			spacer = Draw.DrawRectangle(2f, 2f);
			spacer.X = mc_scrollPane.Content.Width;
			spacer.Alpha = 0f;
			mc_scrollPane.Content.AddChild(spacer);
		}
		/// <summary>
		/// Forces each item to 140 by 140 and places it by child count read before AddChild: X =
		/// NumChildren*165 + 95 + yOffset and Y = 92 + yOffset. For example, with two children
		/// already present and yOffset 22, X is 2*165+95+22 = 447 and Y is 114.
		/// </summary>
		private void AddDropInfoItem(Sprite Item, float xOffset = 0, float yOffset = 0)
		{
			Item.Width = 140f;
			Item.Height = 140f;
			Item.Y = 92f + yOffset;
			Item.X = mc_scrollPane.Content.NumChildren * 165 + 95 + yOffset;
			mc_scrollPane.Content.AddChild(Item);
		}
		/// <summary>
		/// Switches to the extended layout only when a CRM component exists for the profile's
		/// FedId, speed stones are active and the mission is repeatable. That layout uses the wider
		/// background, shifts and shrinks the content and shows the rush button; otherwise the Init
		/// layout stays.
		/// </summary>
		private void RefreshRush()
		{
			// The ?. gives null when World.CRM is null, which skips the extended layout.
			var crm = base.Stage.World.CRM?.GetUserComponent<Game.GameCrmComponent>(Root.Profile.FedId);
			if (crm != null && crm.AreSpeedStonesActive() && MissionVo.IsRepeatable)
			{
				mc_background.LoadBitmap(menuWorldMap_v2.worldmap_bg_popup_extended);
				mc_missionImg.X = 46f;
				mc_missionImg.ScaleX = mc_missionImg.ScaleY = 0.9f;
				mc_titleBackground.X = 46f;
				tf_title.X = 70f;
				tf_nodeName.X = 70f;
				tf_desc.X = 70f;
				tf_desc.Y = 285f;
				this.tf_desc.FontSize = 32;
				tf_rewards.Y = 410f;
				mc_scrollPane.X = 30f;
				mc_scrollPane.Y = 430f;
				btn_battle.X = 135f;
				btn_battle.Y = 630f;
				btn_battle.ScaleX = btn_battle.ScaleY = 0.75f;
				btn_close.X = 551f;
				Sprite scrollBounds = mc_scrollPane.GetChildByName("mc_bounds") as Sprite;
				scrollBounds.Width = 580f;
				DisplayObject scrollMask = mc_scrollPane.GetChildByName("mc_mask") as Sprite;
				scrollMask.X = 20f;
				scrollMask.Width = 555f;
				btn_rush.Visible = true;
				this.btn_rush.PrimaryCurrencyId = "SpeedStone";
				this.btn_rush.PrimaryCurrencyQty = DifficultyVo.SpeedStonesQty;
				this.btn_rush.SecondaryCurrencyId = "Energy";
				this.btn_rush.SecondaryCurrencyQty = DifficultyVo.EnergyQty;
				btn_rush.LabelAsset.Visible = true;
				this.btn_rush.CostAsset.FontSize = 60;
				this.btn_rush.CostAsset2.FontSize = 60;
				this.btn_rush.LabelAsset.FontSize = 70;
				this.btn_rush.LabelAsset.StringID = "menu.common_btn_rush";
				this.btn_rush.RefreshDisplay();
				// RefreshDisplay runs first so LabelAsset.TextWidth reflects the rush label; the
				// costs are then placed 50 and 165 units past the label width.
				this.btn_rush.AlignCost(50 + this.btn_rush.LabelAsset.TextWidth);
				this.btn_rush.AlignCost2(165 + this.btn_rush.LabelAsset.TextWidth);
				var completed = MissionVo.IsCompleted[(int)DifficultyVo.Level];
				var unlocked = MissionVo.Unlocked[(int)DifficultyVo.Level];
				// The button stays visible but at half alpha unless the level is both unlocked and
				// completed; a tap in that state shows the notice instead of rushing.
				btn_rush.Alpha = (((unlocked & completed)) ? 1f : 0.5f);
			}
		}
		/// <summary>
		/// Slides the content out by its width and fades it to alpha 0 over 350; the completion
		/// callback removes the pop-up from its parent only if it still has one.
		/// </summary>
		public override void Hide()
		{
			TweenLite.To(mc_content, 350, new TweenLiteArgs(mc_content.Width, null, null, null, null, null, null, null, null, 0f, null, null, null, null, null, 0, 0, false, false, null, delegate(ITween tween, object param)
				{
					if (this.Parent != null)
					{
						this.Parent.RemoveChild(this);
					}
				}, null, null, null, null, null, null, null, null), int.MinValue, null);
			Stage.TouchTap -= new TouchEventHandler(StageTouchTapHandler);
		}
		/// <summary>
		/// Reports MISSION_POPUP_IDLE to the owner if the callback is still set.
		/// </summary>
		private void OnIntroStart(ITween tween, object param)
		{
			var updateMenuState = UpdateMenuState;
			if (updateMenuState != null)
			{
				updateMenuState.Invoke(AdventureMenuState.MISSION_POPUP_IDLE, null);
			}
		}
		/// <summary>
		/// Level 0 addresses this class's own members, while higher levels are decremented and
		/// forwarded to __n93c51a8a61f0a7dde6eca4fe. Token 24 is BattleButton, which has no setter,
		/// so it is accepted and ignored; unknown tokens throw FastAccessException.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			switch (token)
			{
				case 24:
					break;
				case 1:
{
					_titleStr = (string)value;
					break;
}
				case 2:
{
					mc_block = (Sprite)value;
					break;
}
				case 3:
{
					mc_background = (AssetBase)value;
					break;
}
				case 4:
{
					btn_close = (CloseButton)value;
					break;
}
				case 5:
{
					btn_battle = (PurchaseButton)value;
					break;
}
				case 6:
{
					btn_rush = (PurchaseButton3)value;
					break;
}
				case 7:
{
					tf_title = (TextBase)value;
					break;
}
				case 8:
{
					tf_nodeName = (TextBase)value;
					break;
}
				case 9:
{
					tf_desc = (TextBase)value;
					break;
}
				case 10:
{
					tf_rewards = (TextBase)value;
					break;
}
				case 11:
{
					mc_missionImg = (AssetBase)value;
					break;
}
				case 12:
{
					mc_scrollPane = (ScrollPaneBase)value;
					break;
}
				case 13:
{
					mc_titleBackground = (BitmapBase)value;
					break;
}
				case 14:
{
					mc_rushUnavailable = (Sprite)value;
					break;
}
				case 15:
{
					tf_rushUnavailable = (TextBase)value;
					break;
}
				case 16:
{
					UpdateMenuState = (UpdateMenuState)value;
					break;
}
				case 17:
{
					GetCurrentMenuState = (GetCurrentMenuState)value;
					break;
}
				case 18:
{
					AdventureMapNodeVo = (AdventureMapNodeVO)value;
					break;
}
				case 19:
{
					MissionVo = (MissionVO)value;
					break;
}
				case 20:
{
					DifficultyVo = (DifficultyVO)value;
					break;
}
				case 21:
{
					AdventureMapVo = (AdventureMapVO)value;
					break;
}
				case 22:
{
					DropTableVo = (DropTableVO)value;
					break;
}
				case 23:
{
					TitleStr = (string)value;
					break;
}
				default:
{
					throw new Ixtarex.Aspects.FastAccessException(token);
				}
			}
		}
		/// <summary>
		/// Level 0 returns this class's members by the same token numbers as SetFastValue, with 24
		/// returning btn_battle through BattleButton. Other levels go to
		/// __n7e112281d370f3d69a0cd4d1 with level minus one, and unknown level-0 tokens throw.
		/// </summary>
		object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
		{
			if (level == 0)
			{
				switch (token)
				{
					case 1:
					{
						return _titleStr;
					}
				case 2:
{
					return mc_block;
}
				case 3:
{
					return mc_background;
}
				case 4:
{
					return btn_close;
}
				case 5:
{
					return btn_battle;
}
				case 6:
{
					return btn_rush;
}
				case 7:
{
					return tf_title;
}
				case 8:
{
					return tf_nodeName;
}
				case 9:
{
					return tf_desc;
}
				case 10:
{
					return tf_rewards;
}
				case 11:
{
					return mc_missionImg;
}
				case 12:
{
					return mc_scrollPane;
}
				case 13:
{
					return mc_titleBackground;
}
				case 14:
{
					return mc_rushUnavailable;
}
				case 15:
{
					return tf_rushUnavailable;
}
				case 16:
{
					return UpdateMenuState;
}
				case 17:
{
					return GetCurrentMenuState;
}
				case 18:
{
					return AdventureMapNodeVo;
}
				case 19:
{
					return MissionVo;
}
				case 20:
{
					return DifficultyVo;
}
				case 21:
{
					return AdventureMapVo;
}
				case 22:
{
					return DropTableVo;
}
				case 23:
{
					return TitleStr;
}
				case 24:
{
					return BattleButton;
}
				default:
{
					throw new Ixtarex.Aspects.FastAccessException(token);
				}
				}
				
			}
			return __n7e112281d370f3d69a0cd4d1(token, level - 1);
		}
		/// <summary>
		/// MethodImplOptions.Synchronized on a static method serializes calls, so the map is built
		/// once even if the first calls overlap. Known names return their token with the level in
		/// bits 24 and up; for example "btn_rush" at level 2 gives 6 | (2 &lt;&lt; 24) = 33554438.
		/// Unknown names go to ContainerBase.dsk with level plus one.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		static new protected int azx(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			if (null == __FastAccessMap)
			{
				// Capacity 24 matches the 24 entries, and the numbers must stay in step with the
				// switch cases in SetFastValue and GetFastValue.
				__FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(24)
				{
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "_titleStr")] = 1,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "mc_block")] = 2,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "mc_background")] = 3,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "btn_close")] = 4,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "btn_battle")] = 5,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "btn_rush")] = 6,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "tf_title")] = 7,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "tf_nodeName")] = 8,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "tf_desc")] = 9,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "tf_rewards")] = 10,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "mc_missionImg")] = 11,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "mc_scrollPane")] = 12,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "mc_titleBackground")] = 13,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "mc_rushUnavailable")] = 14,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "tf_rushUnavailable")] = 15,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "UpdateMenuState")] = 16,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "GetCurrentMenuState")] = 17,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "AdventureMapNodeVo")] = 18,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "MissionVo")] = 19,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "DifficultyVo")] = 20,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "AdventureMapVo")] = 21,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "DropTableVo")] = 22,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "TitleStr")] = 23,
					[new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.Controls.AdventureMissionPopUp", "BattleButton")] = 24
				}
				;
			}
			int token;
			if (false == __FastAccessMap.TryGetValue(fastTokenKey, out token))
			{
				return ContainerBase.dsk(fastTokenKey, level + 1);
			}
			token |= level << 24;
			return token;
		}
	}
}
