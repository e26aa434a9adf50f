/*
 * Builds and drives a world-map card for one scenario: a sheared, masked panel with titles, a star
 * row, a mission list laid out along a pathway, and buttons for difficulty, drop info and lore.
 * RefreshControls reads ScenarioVO and IsOpen to show the lock overlay, the closed state or the
 * open state. The IsOpen setter makes UpdatesDisplay true only when the card was closed before,
 * and that is when RefreshControls reveals the controls and hooks their handlers. The mission list
 * creates items placed from WorldMapPathway and binds each to a mission, and DrawPaths joins
 * neighbouring items with coloured dashes. The chosen difficulty is written into the ScenarioVO,
 * which DrawPaths, SetCurrentMission and the mission tap handler all read.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using UserInterface;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Menus.TeamSelection;
using UserInterface.Utilities;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
	public class WorldMapScenarioItem : Sprite, IVFXPlayable
	{
		/// <summary>
		/// Raised by CloseBtnTouchEndHandler only while the card is open and at least one handler
		/// is attached.
		/// </summary>
		public event EventDelegate OnClose;

		private VFXManager _vfxManager;

		public VFXManager VfxManager
		{
			get
			{
				return this._vfxManager;
			}
			set
			{
				this._vfxManager = value;
			}
		}

		/// <summary>
		/// Lazily loads the mission positions for this scenario. WorldMapPathway uses a zero-based
		/// index, so ScenarioID "3" reads entry 2. int.Parse throws if the ID is not numeric.
		/// </summary>
		[Category("_PATHWAY_")]
		public Vector2[] Pathway
		{
			get
			{
				if (this._pathway == null)
				{
					this._pathway = WorldMapPathway.GetPathway(int.Parse(this._scenarioVO.ScenarioID) - 1);
				}
				return this._pathway;
			}
			set
			{
				this._pathway = value;
			}
		}

		/// <summary>
		/// A property-grid trigger: assigning any value re-applies _pathway to the mission items
		/// and redraws the dashes. Reading it always returns false.
		/// </summary>
		[Category("_PATHWAY_")]
		public bool ReDrawTrigger
		{
			get
			{
				return false;
			}
			set
			{
				this.RefreshMissionItemPositions();
			}
		}

		public float BgWidth
		{
			get
			{
				return this._bgWidth;
			}
			// Rebuilds the background and mask at the new width and the current height. The
			// background stays hidden, so the mask takes the size change. The frame gets the same
			// 84-unit extra width that Init gives it, because it sits at X = -82.
			set
			{
				this._bgWidth = value;
				this.mc_background.Graphics.Clear();
				this.mc_mask.Graphics.Clear();
				Draw.DrawRectangle(this._bgWidth, this._bgHeight, this._bgColor, this.mc_background);
				Draw.DrawRectangle(this._bgWidth, this._bgHeight, 0u, this.mc_mask);
				this.mc_background.Visible = false;
				((NineSliceBase)this.mc_frame).ResizedWidth = this._bgWidth + 84f;
				base.Visible = true;
			}
		}

		public bool IsOpen
		{
			get
			{
				return this._isOpen;
			}
			// UpdatesDisplay is computed from the old value before it is overwritten. Going from
			// closed to open sets it to true, open to open sets it to false, and any assignment
			// while closed sets it to true.
			set
			{
				this.UpdatesDisplay = !this._isOpen;
				this._isOpen = value;
			}
		}

		public ScenarioVO ScenarioVO
		{
			get
			{
				return this._scenarioVO;
			}
			// Repositions the artwork through the overridable RefreshBackground. The other
			// controls update only when RefreshControls runs.
			set
			{
				this._scenarioVO = value;
				this.RefreshBackground();
			}
		}

		public int Tier
		{
			get
			{
				return this.mc_starComp.Tier;
			}
			set
			{
				this.mc_starComp.Tier = value;
			}
		}

		/// <summary>
		/// Written only by the IsOpen setter; RefreshControls reveals controls and adds button
		/// handlers only while this is true.
		/// </summary>
		public bool UpdatesDisplay
		{
			get;
			private set;
		}

		public ListBase ListMissions
		{
			get
			{
				return this.list_missions;
			}
		}

		public ButtonBase ButtonDifficulty
		{
			get
			{
				return this.btn_difficulty;
			}
		}

		public Sprite AssetLock
		{
			get
			{
				return this.mc_lock;
			}
			private set
			{
			}
		}

		public Sprite AssetDisabledBG
		{
			get
			{
				return this.mc_disabled;
			}
			private set
			{
			}
		}

		public Sprite AssetHolder
		{
			get
			{
				return this.mc_holder;
			}
			private set
			{
			}
		}

		public Sprite AssetMask
		{
			get
			{
				return this.mc_mask;
			}
			private set
			{
			}
		}

		private Sprite mc_paths;

		private Sprite mc_holder;

		private Sprite mc_background;

		private Sprite mc_mask;

		private Sprite mc_frame;

		private Sprite mc_disabled;

		private Sprite mc_lock;

		protected BitmapBase mc_bitmap;

		private TextBase tf_scenarioName;

		private TextBase tf_missionName;

		private TextBase tf_missionDesc;

		private ListBase list_missions;

		private LinearStarComponent mc_starComp;

		private RedDotButton btn_difficulty;

		private RedDotButton btn_dropInfos;

		private NewsIcon mc_somethingNewIcon;

		private WorldDisplay mc_vfxHolder;

		private Sprite btn_close;

		protected ButtonBase btn_lore;

		/// <summary>
		/// Initial size of the card. 576 matches BG_WIDTH_MIN.
		/// </summary>
		private float _bgWidth = 576f;

		private float _bgHeight = 1010f;

		/// <summary>
		/// Fill colour passed to Draw.DrawRectangle only when BgWidth redraws the background. Init
		/// draws the background with 0u.
		/// </summary>
		protected uint _bgColor = 16777215u;

		private Vector2[] _pathway;

		/// <summary>
		/// Label IDs indexed by the integer value of Difficulty in SetDifficulty, so every
		/// difficulty value used must fall within these four entries.
		/// </summary>
		private string[] _difficullyLocIds = new string[]
		{
			"menu.adventure_difficulty_normal",
			"menu.adventure_difficulty_epic",
			"menu.adventure_difficulty_legendary",
			""
		};

		protected Difficulty _difficulty = Difficulty.Normal;

		private bool _isOpen;

		protected ScenarioVO _scenarioVO;

		/// <summary>
		/// Holds the VFX instances taken from VfxManager. PlayVFX releases the previous ones first,
		/// so it normally holds at most one.
		/// </summary>
		private List<VFX> list_vfxInstances = new List<VFX>();

		public WorldMapScenarioItem()
		{
			this.Init();
		}

		/// <summary>
		/// Detaches the handlers that Init attached and returns any VFX instance to the manager.
		/// list_missions is null-checked here, but btn_close is not.
		/// </summary>
		~WorldMapScenarioItem()
		{
			this.btn_close.TouchEnd -= new TouchEventHandler(this.CloseBtnTouchEndHandler);
			this.CaptureTouchTap -= new TouchEventHandler(this.TouchTapBlocker);
			if (this.list_missions != null)
			{
				this.list_missions.ItemData -= new ItemDataDelegate(this.MissionItemDataHandler);
				this.list_missions.ItemSelect -= new ItemSelectDelegate(this.MissionItemSelectHandler);
				this.list_missions.ItemTouchEnd -= new ItemTapDelegate(this.MissionItemTouchEndHandler);
			}
			this.ReleaseVFX();
		}

		/// <summary>
		/// Creates every child in a fixed order. In the display list, children added later draw
		/// above earlier ones. mc_holder carries the card content. mc_disabled, mc_lock, mc_frame
		/// and the news icon are added to this item directly after mc_holder, so they cover it.
		/// </summary>
		protected virtual void Init()
		{
			this.MouseEnabled = false;
			this._difficulty = Difficulty.Normal;
			this.mc_holder = new Sprite();
			this.mc_holder.MouseEnabled = false;
			this.mc_holder.Name = "mc_holder";
			base.AddChild(this.mc_holder);
			// This mask clips the background, the artwork, the description and the disabled
			// overlay. BgWidth redraws it in place, so those masks follow width changes.
			this.mc_mask = Draw.DrawRectangle(this._bgWidth, this._bgHeight, 0u, null);
			this.mc_mask.MouseEnabled = false;
			this.mc_mask.MouseChildren = false;
			this.mc_mask.Name = "mc_mask";
			this.mc_holder.AddChild(this.mc_mask);
			this.mc_background = Draw.DrawRectangle(this._bgWidth, this._bgHeight, 0u, null);
			this.mc_background.Name = "mc_background";
			this.mc_background.MouseEnabled = false;
			this.mc_background.MouseChildren = false;
			this.mc_background.Mask = this.mc_mask;
			this.mc_holder.AddChild(this.mc_background);
			this.mc_bitmap = new BitmapBase();
			this.mc_bitmap.X = -90f;
			this.mc_bitmap.Y = 95f;
			this.mc_bitmap.Name = "mc_image";
			this.mc_bitmap.Mask = this.mc_mask;
			this.mc_bitmap.MouseChildren = false;
			this.mc_bitmap.MouseEnabled = false;
			this.mc_holder.AddChild(this.mc_bitmap);
			this.mc_vfxHolder = new WorldDisplay();
			this.mc_vfxHolder.Name = "mc_vfxHolder";
			this.mc_holder.AddChild(this.mc_vfxHolder);
			Sprite sprite = new BitmapBase(menuGacha.gacha_separator);
			sprite.Name = "mc_separator";
			sprite.X = 70f;
			sprite.Y = 170f;
			this.mc_holder.AddChild(sprite);
			this.tf_scenarioName = new TextBase();
			this.tf_scenarioName.Name = "tf_scenarioName";
			this.tf_scenarioName.Width = this._bgWidth;
			this.tf_scenarioName.X = 5f;
			this.tf_scenarioName.Y = 80f;
			this.tf_scenarioName.FontName = "BebasNeue";
			this.tf_scenarioName.FontSize = 70;
			this.tf_scenarioName.TextColor = 15396086u;
			this.tf_scenarioName.Width = this.mc_background.Width;
			this.tf_scenarioName.IsUpperCase = true;
			this.mc_holder.AddChild(this.tf_scenarioName);
			this.tf_missionName = new TextBase();
			this.tf_missionName.Name = "tf_missionName";
			this.tf_missionName.Width = this._bgWidth;
			this.tf_missionName.X = 5f;
			this.tf_missionName.Y = 130f;
			this.tf_missionName.FontName = "Roboto";
			this.tf_missionName.FontSize = 30;
			this.tf_missionName.TextColor = 15396086u;
			this.tf_missionName.Width = this.mc_background.Width;
			this.tf_missionName.IsUpperCase = false;
			this.tf_missionName.Text = "World";
			this.mc_holder.AddChild(this.tf_missionName);
			this.tf_missionDesc = new TextBase();
			this.tf_missionDesc.Name = "tf_missionDesc";
			this.tf_missionDesc.Width = 900f;
			this.tf_missionDesc.Height = 100f;
			this.tf_missionDesc.X = 840f;
			this.tf_missionDesc.Y = 50f;
			this.tf_missionDesc.FontName = "Roboto";
			this.tf_missionDesc.FontSize = 30;
			this.tf_missionDesc.TextColor = 15396086u;
			this.tf_missionDesc.IsUpperCase = false;
			this.tf_missionDesc.Multiline = true;
			this.tf_missionDesc.AntiSpillType = AntiSpillType.VERTICAL_ENABLED;
			this.tf_missionDesc.Align = TextFormatAlign.LEFT;
			this.tf_missionDesc.VAlign = TextFormatVAlign.BOTTOM;
			// Placeholder text. RefreshControls replaces it with the localized scenario
			// description before showing the field.
			this.tf_missionDesc.Text = "Lorem ipsum dolor sit amet, consectetuer adipiscing elit. \nAenean commodo ligula eget dolor.Aenean massa.";
			this.tf_missionDesc.Visible = false;
			this.tf_missionDesc.Mask = this.mc_mask;
			this.mc_holder.AddChild(this.tf_missionDesc);
			this.mc_starComp = new LinearStarComponent(61f, true, false);
			this.mc_starComp.MouseEnabled = false;
			this.mc_starComp.MouseChildren = false;
			this.mc_starComp.Name = "mc_starComp";
			this.mc_starComp.ScaleX = 1.1f;
			this.mc_starComp.ScaleY = 1.1f;
			this.mc_starComp.Tier = 1;
			this.mc_starComp.TierMax = 3;
			this.mc_starComp.X = 160f;
			this.mc_starComp.Y = 920f;
			this.mc_holder.AddChild(this.mc_starComp);
			// The overlay starts 80 units left of the card and is 80 units wider, so it also
			// covers the area under the frame. It is only visible while the scenario is locked.
			this.mc_disabled = Draw.DrawRectangleWithOutline(-80f, 0f, this._bgWidth + 80f, this._bgHeight, 3710396981u, 3710396981u, 0f, true, null);
			this.mc_disabled.Name = "mc_disabled";
			this.mc_disabled.Mask = this.mc_mask;
			this.mc_disabled.MouseEnabled = false;
			this.mc_disabled.MouseChildren = false;
			base.AddChild(this.mc_disabled);
			this.mc_lock = new BitmapBase(commonIcons.icon_lock_large);
			this.mc_lock.Name = "mc_lock";
			this.mc_lock.MouseChildren = false;
			this.mc_lock.MouseEnabled = false;
			// Centres the lock icon on the card, then moves it 36 left and 30 up.
			this.mc_lock.X = this._bgWidth * 0.5f - this.mc_lock.Width * 0.5f - 36f;
			this.mc_lock.Y = this._bgHeight * 0.5f - this.mc_lock.Height * 0.5f - 30f;
			this.mc_lock.Alpha = 0.5f;
			base.AddChild(this.mc_lock);
			this.mc_frame = new NineSliceBase(menuWorldMap.worldMap_frame_border, this._bgWidth + 84f, this._bgHeight, 2f);
			this.mc_frame.Name = "mc_cover";
			this.mc_frame.X = -82f;
			this.mc_frame.MouseChildren = false;
			this.mc_frame.MouseEnabled = false;
			Colorize.Tint(this.mc_frame, 4944787u, 100);
			base.AddChild(this.mc_frame);
			// A transparent rectangle the size of the card that serves as the card's tap target.
			// Taps on it either close the card or are passed on as a tap on the item.
			this.btn_close = Draw.DrawRectangleWithOutline(0f, 0f, this._bgWidth, this._bgHeight, 0u, 0u, 0f, false, null);
			this.btn_close.Name = "btn_close";
			this.mc_holder.AddChild(this.btn_close);
			this.btn_lore = new SimpleButton(commonButton.btn_square_small);
			this.btn_lore.Name = "btn_lore";
			BitmapBase bitmapBase = new BitmapBase(menuWorldMap.worldMap_icon_lore);
			bitmapBase.Name = "icon_lore";
			bitmapBase.MouseChildren = false;
			bitmapBase.MouseEnabled = false;
			bitmapBase.X = 25f;
			bitmapBase.Y = 25f;
			this.btn_lore.Content.AddChild(bitmapBase);
			this.btn_lore.ScaleX = 0.8f;
			this.btn_lore.ScaleY = 0.8f;
			this.btn_lore.X = 1680f;
			this.btn_lore.Y = 165f;
			this.btn_lore.Visible = false;
			// The value is an angle in radians. Its negated tangent goes into the M12 shear term
			// of the background, the mask and the close rectangle, so the visible card and its tap
			// area slant together.
			float num = 0.07853982f;
			num = (float)Math.Tan((double)(-(double)num));
			Matrix matrix = this.mc_background.Matrix;
			matrix.M12 = num;
			this.mc_background.Matrix = matrix;
			matrix = this.mc_mask.Matrix;
			matrix.M12 = num;
			this.mc_mask.Matrix = matrix;
			matrix = this.btn_close.Matrix;
			matrix.M12 = num;
			this.btn_close.Matrix = matrix;
			// mc_paths and list_missions share the origin (710, 440), so dashes drawn from item
			// coordinates line up with the items. Both are added after btn_close, so they sit
			// above the full-card tap target.
			this.mc_paths = new Sprite();
			this.mc_paths.Name = "mc_paths";
			this.mc_paths.X = 710f;
			this.mc_paths.Y = 440f;
			this.mc_paths.MouseEnabled = false;
			this.mc_paths.MouseChildren = false;
			this.mc_holder.AddChild(this.mc_paths);
			this.list_missions = new ListBase();
			this.list_missions.Name = "list_missions";
			this.list_missions.X = 710f;
			this.list_missions.Y = 440f;
			// With a single selectable item and DeselectOldest, selecting a new mission drops the
			// previous one. MissionItemSelectHandler then syncs the IsSelected flags.
			this.list_missions.MaxSelectableItems = 1;
			this.list_missions.DeselectWhenSelected = false;
			this.list_missions.DeselectOldest = true;
			this.list_missions.CreateItemFunction = new CreateItemDelegate(this.MissionItemCreateFunction);
			this.mc_holder.AddChild(this.list_missions);
			this.btn_dropInfos = new RedDotButton(commonButton.btn_large);
			this.btn_dropInfos.Name = "btn_infos";
			this.btn_dropInfos.X = 1260f;
			this.btn_dropInfos.Y = 165f;
			this.btn_dropInfos.AssetRedDot.X = 364f;
			this.btn_dropInfos.AssetRedDot.Y = 12f;
			this.btn_dropInfos.Textfield.Y = this.btn_dropInfos.AssetBackground.Height * 0.5f;
			this.btn_dropInfos.Textfield.Width = this.btn_dropInfos.AssetBackground.Width;
			this.btn_dropInfos.Textfield.FontName = "BebasNeue";
			this.btn_dropInfos.Textfield.FontSize = 50;
			this.btn_dropInfos.LabelID = "menu.adventure_loot_information";
			this.btn_dropInfos.SfxTouchEnd = "sfx_ui_confirm";
			this.btn_dropInfos.Textfield.Filters = TextColors.BasicShadow;
			this.btn_dropInfos.Visible = false;
			this.mc_holder.AddChild(this.btn_dropInfos);
			this.btn_difficulty = new RedDotButton(commonButton.btn_large);
			this.btn_difficulty.Name = "btn_difficulty";
			this.btn_difficulty.AssetRedDot.X = 364f;
			this.btn_difficulty.AssetRedDot.Y = 12f;
			this.btn_difficulty.Textfield.Y = this.btn_difficulty.AssetBackground.Height * 0.5f - 2f;
			this.btn_difficulty.Textfield.Align = TextFormatAlign.CENTER;
			this.btn_difficulty.Textfield.Width = 320f;
			this.btn_difficulty.Textfield.TextColor = 15396086u;
			this.btn_difficulty.Textfield.FontName = "BebasNeue";
			this.btn_difficulty.Textfield.FontSize = 50;
			this.btn_difficulty.SfxTouchEnd = "sfx_ui_tabs";
			this.btn_difficulty.X = 840f;
			this.btn_difficulty.Y = 165f;
			this.btn_difficulty.Textfield.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(1711276032u), 6f, 6f, 2f, false)
			};
			this.btn_difficulty.LabelID = "menu.adventure_difficulty_normal";
			TextBase textBase = new TextBase();
			textBase.Name = "tf_level";
			textBase.X = 21f;
			textBase.Y = this.btn_difficulty.AssetBackground.Height * 0.5f - 2f;
			textBase.Align = TextFormatAlign.LEFT;
			textBase.Width = 320f;
			textBase.TextColor = 10600446u;
			textBase.FontName = "BebasNeue";
			textBase.FontSize = 41;
			textBase.StringID = "menu.adventure_btn_difficulty";
			this.btn_difficulty.Content.AddChild(textBase);
			this.btn_difficulty.Visible = false;
			this.mc_holder.AddChild(this.btn_difficulty);
			// Arabic text needs different vertical offsets on the difficulty button, so both
			// labels are nudged only for that language.
			if (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode)
			{
				textBase.Y -= 10f;
				this.btn_difficulty.Textfield.X = 15f;
				this.btn_difficulty.Textfield.Y -= 18f;
			}
			this.mc_somethingNewIcon = new NewsIcon(NewsIconType.New);
			this.mc_somethingNewIcon.Name = "mc_somethingNewIcon";
			this.mc_somethingNewIcon.ScaleX = 1.35f;
			this.mc_somethingNewIcon.ScaleY = 1.35f;
			this.mc_somethingNewIcon.X = 571f;
			this.mc_somethingNewIcon.Y = 5f;
			this.mc_somethingNewIcon.Visible = false;
			base.AddChild(this.mc_somethingNewIcon);
			// These subscriptions stay for the life of the item and are removed in the finalizer.
			// The button handlers come and go through AddHandlers and RemoveHandlers instead.
			this.btn_close.TouchEnd += new TouchEventHandler(this.CloseBtnTouchEndHandler);
			this.CaptureTouchTap += new TouchEventHandler(this.TouchTapBlocker);
			this.list_missions.ItemData += new ItemDataDelegate(this.MissionItemDataHandler);
			this.list_missions.ItemSelect += new ItemSelectDelegate(this.MissionItemSelectHandler);
			this.list_missions.ItemTouchEnd += new ItemTapDelegate(this.MissionItemTouchEndHandler);
		}

		/// <summary>
		/// Sets IsSelected on every created item so that only the list's SelectedIndex is marked.
		/// With SelectedIndex -1, no item is marked.
		/// </summary>
		private void MissionItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			for (int i = 0; i < this.list_missions.ItemCount; i++)
			{
				(this.list_missions.GetItemByDataIndex(i) as WorldMapMissionItem).IsSelected = (this.list_missions.SelectedIndex == i);
			}
		}

		/// <summary>
		/// Launches the tapped mission. The scenario, the mission and the level for the current
		/// ScenarioVO.Difficulty are written to GameplayBridge, and the menu mode is switched to
		/// Scenario. If the mission bridge reports a new StartMission dialog, the Dialog menu is
		/// pushed. Otherwise team selection is pushed.
		/// </summary>
		private void MissionItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			WorldMapMissionItem worldMapMissionItem = e.DisplayItem as WorldMapMissionItem;
			if (worldMapMissionItem != null)
			{
				RootManager rootManager = (RootManager)base.Stage.GetChildByName(Global.RootName);
				GameplayBridge.ScenarioID = this.ScenarioVO.ScenarioID;
				GameplayBridge.MissionID = worldMapMissionItem.MissionVO.Mission;
				GameplayBridge.Difficulty = worldMapMissionItem.MissionVO.Difficulties[(int)this.ScenarioVO.Difficulty].Level;
				rootManager.ActiveGameMode = RootManager.MenuGameMode.Scenario;
				rootManager.GetBridge<UserInterface.Bridges.Sound.SoundBridge>().PlaySFX("sfx_ui_confirm");
				if (rootManager.GetBridge<UserInterface.Bridges.Mission.MissionBridge>().HasNewDialog("unassigned", "unassigned") && rootManager.GetBridge<UserInterface.Bridges.Mission.MissionBridge>().GetMissionDialogs("unassigned", "unassigned", Game.DialogComponent.DialogTrigger.StartMission).Count > 0)
				{
					rootManager.MenuStack.Push(typeof(UserInterface.Menus.SOLO.Controls.Dialog), Game.DialogComponent.DialogTrigger.StartMission);
					return;
				}
				rootManager.MenuStack.Push(typeof(UserInterface.Menus.TeamSelection.TeamSelection), null);
			}
		}

		/// <summary>
		/// The list calls this for each new item. The item is placed at the pathway point with the
		/// same index, so the pathway must have at least MissionCount points. The table is read
		/// directly, so a Pathway assigned through the setter only applies after
		/// RefreshMissionItemPositions.
		/// </summary>
		protected DisplayObject MissionItemCreateFunction(int itemIndex, object[] args)
		{
			WorldMapMissionItem worldMapMissionItem = new WorldMapMissionItem();
			worldMapMissionItem.Name = "item_" + itemIndex;
			Vector2 vector = WorldMapPathway.GetPathway(int.Parse(this.ScenarioVO.ScenarioID) - 1)[itemIndex];
			worldMapMissionItem.X = vector.X;
			worldMapMissionItem.Y = vector.Y;
			return worldMapMissionItem;
		}

		/// <summary>
		/// Cycles the difficulty one step and wraps from Hell back to Normal. The new difficulty is
		/// marked as seen only when a RootManager is reachable, but SetDifficulty runs either way.
		/// </summary>
		protected virtual void DifficultyTouchEndHandler(object sender, TouchEventArgs touchEven)
		{
			RootManager rootManager = (RootManager)base.Stage?.GetChildByName(Global.RootName);
			if (rootManager != null)
			{
				GameplayBridge bridge = rootManager.GetBridge<GameplayBridge>();
				this._difficulty = (this._difficulty == Difficulty.Hell) ? Difficulty.Normal : this._difficulty + 1;
				bridge.SetDifficulyExposed(LevelType.Mission, this.ScenarioVO.ScenarioID, this._difficulty);
			}
			this.SetDifficulty(this._difficulty);
		}

		/// <summary>
		/// Shows a generic alert with a fixed text and OK/cancel label IDs.
		/// </summary>
		private void LoreBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			((RootManager)base.Stage.GetChildByName(Global.RootName)).GetControl<GenericAlert>().Alert("COMING SOON", "", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false, false);
		}

		/// <summary>
		/// Opens a pop-up built from the scenario's drop table and records the table as seen. It
		/// also clears the red dot that RefreshControls set from local storage.
		/// </summary>
		private void DropInfoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			RootManager rootManager = (RootManager)base.Stage.GetChildByName(Global.RootName);
			if (rootManager != null)
			{
				GameplayBridge bridge = rootManager.GetBridge<GameplayBridge>();
				DropInfosPopUp dropInfosPopUp = new DropInfosPopUp(bridge.GetDropTableInfo(this._scenarioVO.LevelType, this._scenarioVO.ScenarioID, "", null));
				rootManager.LayerPopUps.AddChild(dropInfosPopUp);
				dropInfosPopUp.Show();
				bridge.SetLootTableExposed(this._scenarioVO.LevelType, this._scenarioVO.ScenarioID);
				this.btn_dropInfos.ShowRedDot = false;
			}
		}

		/// <summary>
		/// Binds the item at e.ItemIndex to the mission with the same index and redraws it. The
		/// item starts unselected, and SetCurrentMission or a tap selects it later.
		/// </summary>
		private void MissionItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			WorldMapMissionItem worldMapMissionItem = (WorldMapMissionItem)e.DisplayItem;
			worldMapMissionItem.ScenarioVO = this._scenarioVO;
			worldMapMissionItem.MissionVO = this._scenarioVO.Missions[e.ItemIndex];
			worldMapMissionItem.RefreshDisplay();
			worldMapMissionItem.IsSelected = false;
		}

		/// <summary>
		/// When the card is open, this raises OnClose. If no handler is attached, the tap does
		/// nothing. When the card is closed, the touch is re-dispatched as a tap on this item, so
		/// the whole card acts as its own open button.
		/// </summary>
		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (this.IsOpen)
			{
				if (this.OnClose != null)
				{
					this.OnClose(this, new Event(false, false));
					return;
				}
			}
			else
			{
				base.DispatchTouchTap(touchEvent);
			}
		}

		/// <summary>
		/// Stops the tap from spreading when it comes from a child, unless the child is a mission
		/// item or sits directly inside one. Taps raised by this item itself pass through.
		/// </summary>
		private void TouchTapBlocker(object sender, TouchEventArgs touchEvent)
		{
			if (sender != this)
			{
				DisplayObject displayObject = sender as DisplayObject;
				if (displayObject != null && (displayObject is WorldMapMissionItem || displayObject.Parent is WorldMapMissionItem))
				{
					return;
				}
				touchEvent.StopImmediatePropaggation();
			}
		}

		/// <summary>
		/// Overridable hook. Once a scenario is set, this base version resets the artwork to (-90,
		/// 0), replacing the Y of 95 from Init.
		/// </summary>
		protected virtual void RefreshBackground()
		{
			if (this._scenarioVO != null)
			{
				this.mc_bitmap.X = -90f;
				this.mc_bitmap.Y = 0f;
			}
		}

		/// <summary>
		/// Picks the looping background effect by ScenarioID. IDs 1, 6 and 7 and any unlisted ID
		/// use the dragon shrine effect, all at (890, 450) and scale 100.
		/// </summary>
		public void PlayBackgroundVFX()
		{
			if (this._scenarioVO != null)
			{
				switch (this._scenarioVO.ScenarioID)
				{
				case "1":
					this.PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_dragon_shrine.bdae", 890f, 450f, 100f);
					return;
				case "2":
					this.PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_train.bdae", 890f, 450f, 100f);
					return;
				case "3":
					this.PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_ancient_temple.bdae", 890f, 450f, 100f);
					return;
				case "4":
					this.PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_arena.bdae", 890f, 450f, 100f);
					return;
				case "5":
					this.PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_leviathan.bdae", 890f, 450f, 100f);
					return;
				case "6":
					this.PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_dragon_shrine.bdae", 890f, 450f, 100f);
					return;
				case "7":
					this.PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_dragon_shrine.bdae", 890f, 450f, 100f);
					return;
				}
				this.PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_dragon_shrine.bdae", 890f, 450f, 100f);
			}
		}

		/// <summary>
		/// Changes only the first VFX instance. It does nothing when no effect is playing.
		/// </summary>
		public void ChangeVFXClip(string clipName, bool isLoop)
		{
			if (this.list_vfxInstances.Count > 0)
			{
				this.list_vfxInstances[0].AnimatorComponent.CurrentClipName = clipName;
				this.list_vfxInstances[0].AnimatorComponent.Loop = isLoop;
			}
		}

		/// <summary>
		/// AddHandlers is called on each open pass of RefreshControls where UpdatesDisplay is true,
		/// and RemoveHandlers on each closed pass.
		/// </summary>
		private void AddHandlers()
		{
			this.btn_difficulty.TouchEnd += new TouchEventHandler(this.DifficultyTouchEndHandler);
			this.btn_dropInfos.TouchEnd += new TouchEventHandler(this.DropInfoBtnTouchEndHandler);
			this.btn_lore.TouchEnd += new TouchEventHandler(this.LoreBtnTouchEndHandler);
		}

		private void RemoveHandlers()
		{
			this.btn_difficulty.TouchEnd -= new TouchEventHandler(this.DifficultyTouchEndHandler);
			this.btn_dropInfos.TouchEnd -= new TouchEventHandler(this.DropInfoBtnTouchEndHandler);
			this.btn_lore.TouchEnd -= new TouchEventHandler(this.LoreBtnTouchEndHandler);
		}

		/// <summary>
		/// Starts the badge animation when shown and releases it when hidden, so a hidden badge
		/// does not keep animating.
		/// </summary>
		public void RefreshNewsIcon(bool isShown)
		{
			this.mc_somethingNewIcon.Visible = isShown;
			if (this.mc_somethingNewIcon.Visible)
			{
				this.mc_somethingNewIcon.PlayAnimation();
				return;
			}
			this.mc_somethingNewIcon.ReleaseAnimation();
		}

		/// <summary>
		/// Texts are refreshed for any non-null scenario. A locked scenario only shows the overlay
		/// and lock and leaves the other controls as they were. An unlocked and open scenario fills
		/// the list and the dashes on every call, but reveals the buttons only when UpdatesDisplay
		/// is true. An unlocked but closed scenario empties the list and hides and unhooks
		/// everything.
		/// </summary>
		public void RefreshControls()
		{
			if (this._scenarioVO != null)
			{
				this.tf_scenarioName.StringID = this._scenarioVO.ScenarioNameStrID;
				this.tf_missionDesc.Text = LocalizationManager.FromStringID("menu.world_desc_" + this._scenarioVO.ScenarioID);
				this.tf_missionName.Text = LocalizationManager.ParseStringID("menu.adventure_world", new object[]
				{
					this._scenarioVO.ScenarioID
				});
				if (this._scenarioVO.IsUnlocked)
				{
					if (this.IsOpen)
					{
						// Setting ItemCount makes the list create and bind the items. This must
						// happen before DrawPaths, which reads the item positions.
						this.list_missions.ItemCount = this._scenarioVO.MissionCount;
						this.DrawPaths();
						if (this.UpdatesDisplay)
						{
							this.tf_missionDesc.Visible = true;
							// The difficulty button is shown and made interactive only for
							// scenarios whose LevelType is not HARD_SCENARIO.
							this.btn_difficulty.Visible = (this.btn_difficulty.MouseChildren = (this.btn_difficulty.MouseEnabled = (this._scenarioVO.LevelType != LevelType.HARD_SCENARIO)));
							this.mc_paths.Visible = (this.list_missions.Visible = (this.list_missions.MouseChildren = (this.list_missions.MouseEnabled = true)));
							this.btn_lore.Visible = (this.btn_lore.MouseChildren = (this.btn_lore.MouseEnabled = true));
							this.btn_dropInfos.Visible = (this.btn_dropInfos.MouseChildren = (this.btn_dropInfos.MouseEnabled = true));
							if (base.Stage != null)
							{
								// The red dot stays on until this scenario's key, LevelType plus
								// "_" plus ScenarioID, appears in the stored list of seen loot
								// tables.
								List<string> data = LocalStorageManager.GetData<List<string>>("HISTORY.SOLO_EXPOSED_LOOT_TABLE", new List<string>());
								this.btn_dropInfos.ShowRedDot = !data.Contains(this.ScenarioVO.LevelType + "_" + this.ScenarioVO.ScenarioID);
							}
							this.AddHandlers();
						}
					}
					else
					{
						this.list_missions.ItemCount = 0;
						this.tf_missionDesc.Visible = false;
						this.btn_difficulty.Visible = (this.btn_difficulty.MouseChildren = (this.btn_difficulty.MouseEnabled = false));
						this.mc_paths.Visible = (this.list_missions.Visible = (this.list_missions.MouseChildren = (this.list_missions.MouseEnabled = false)));
						// Clears the selection so that reopening starts with no mission marked
						// until SetCurrentMission or a tap picks one.
						this.list_missions.SelectedIndex = -1;
						this.btn_lore.Visible = (this.btn_lore.MouseChildren = (this.btn_lore.MouseEnabled = false));
						this.btn_dropInfos.Visible = (this.btn_dropInfos.MouseChildren = (this.btn_dropInfos.MouseEnabled = false));
						this.btn_dropInfos.ShowRedDot = false;
						this.RemoveHandlers();
					}
					this.mc_disabled.Visible = (this.mc_lock.Visible = false);
					return;
				}
				this.mc_disabled.Visible = (this.mc_lock.Visible = true);
			}
		}

		/// <summary>
		/// Draws one dash for each pair of neighbouring items, so 5 missions give 4 dashes and
		/// fewer than 2 give none. A dash starts at the earlier item and is rotated toward the next
		/// one. It uses one colour if that earlier mission is unlocked at the current difficulty
		/// and another if it is not.
		/// </summary>
		private void DrawPaths()
		{
			this.mc_paths.RemoveAllChildren();
			if (this.list_missions.ItemCount < 2)
			{
				return;
			}
			for (int i = 0; i < this.list_missions.ItemCount - 1; i++)
			{
				WorldMapMissionItem worldMapMissionItem = this.list_missions.GetItemByDataIndex(i) as WorldMapMissionItem;
				WorldMapMissionItem worldMapMissionItem2 = this.list_missions.GetItemByDataIndex(i + 1) as WorldMapMissionItem;
				float distance = PositionUtilities.GetDistance(worldMapMissionItem.X, worldMapMissionItem.Y, worldMapMissionItem2.X, worldMapMissionItem2.Y);
				float rotationAngle = PositionUtilities.GetRotationAngle(worldMapMissionItem.X, worldMapMissionItem.Y, worldMapMissionItem2.X, worldMapMissionItem2.Y);
				uint num = worldMapMissionItem.MissionVO.Unlocked[(int)this.ScenarioVO.Difficulty] ? 4293763679u : 4286605036u;
				// The rectangle spans y -2 to 2, so the 4-unit line is centred on the line between
				// the two items before it is rotated.
				Sprite dash = Draw.DrawRectangleWithOutline(0f, -2f, distance, 4f, num, num, 5f, true, null);
				dash.X = worldMapMissionItem.X;
				dash.Y = worldMapMissionItem.Y;
				dash.RotationZ = rotationAngle;
				this.mc_paths.AddChild(dash);
			}
		}

		/// <summary>
		/// Scans from the last mission backwards and selects the highest-index mission unlocked at
		/// the current difficulty. For unlocked flags [true, true, false, false], it selects index
		/// 1. If none is unlocked, the selection stays unchanged.
		/// </summary>
		public void SetCurrentMission()
		{
			for (int i = this.list_missions.ItemCount - 1; i >= 0; i--)
			{
				if ((this.list_missions.GetItemByDataIndex(i) as WorldMapMissionItem).MissionVO.Unlocked[(int)this.ScenarioVO.Difficulty])
				{
					this.list_missions.SelectedIndex = i;
					return;
				}
			}
		}

		/// <summary>
		/// Staggers the reveal. Item i fades in over 50 after a delay of 150*i. A second tween with
		/// no properties and a duration of 150*i+150 acts as a timer, and on completion it blinks
		/// the item to 0.25 alpha and back once. Dash j fades in over 150 after 150*j+150. For i =
		/// 2, the fade starts at 300 and the blink at 450.
		/// </summary>
		public void PlayFirstEntranceAnimation()
		{
			TweenDelegate complete = delegate(ITween tween, object param)
			{
				TweenMax.To(tween.Target, 200, new
				{
					alpha = 0.25f,
					repeat = 1,
					yoyo = true
				}, int.MinValue, null);
			};
			for (int i = 0; i < this.list_missions.ItemCount; i++)
			{
				DisplayObject item = this.list_missions.GetItemByDataIndex(i);
				item.Alpha = 0f;
				TweenMax.To(item, 50, new
				{
					delay = 150 * i,
					alpha = 1
				}, int.MinValue, null);
				TweenMax.To(item, 150 * i + 150, new
				{
					onComplete = complete
				}, int.MinValue, null);
			}
			// Assumes mc_paths holds ItemCount-1 dashes, which DrawPaths guarantees for two or
			// more items.
			for (int j = 0; j < this.list_missions.ItemCount - 1; j++)
			{
				DisplayObject childAt = this.mc_paths.GetChildAt(j);
				childAt.Alpha = 0f;
				TweenMax.To(childAt, 150, new
				{
					delay = 150 * j + 150,
					alpha = 1
				}, int.MinValue, null);
			}
		}

		/// <summary>
		/// Also used by DifficultyTouchEndHandler. The chosen difficulty is written into
		/// ScenarioVO, and then the list, the selection and the dashes are rebuilt so the unlock
		/// flags for that difficulty take effect. The red dot appears only for a difficulty that is
		/// new and not yet seen, and only when a RootManager is reachable.
		/// </summary>
		public void SetDifficulty(Difficulty diff)
		{
			this._difficulty = diff;
			this.btn_difficulty.LabelID = this._difficullyLocIds[(int)this._difficulty];
			RootManager rootManager = (RootManager)base.Stage?.GetChildByName(Global.RootName);
			if (rootManager != null)
			{
				this.btn_difficulty.ShowRedDot = (!rootManager.GetBridge<GameplayBridge>().IsDifficulyExposed(LevelType.Mission, this.ScenarioVO.ScenarioID, this._difficulty) && rootManager.GetBridge<GameplayBridge>().IsNewDifficulty(LevelType.Mission, this.ScenarioVO.ScenarioID, this._difficulty));
			}
			this.ScenarioVO.Difficulty = this._difficulty;
			this.list_missions.ItemCount = this._scenarioVO.MissionCount;
			this.SetCurrentMission();
			this.DrawPaths();
		}

		/// <summary>
		/// Reads the _pathway field directly, so Pathway must already have been read or assigned,
		/// and it must hold at least MissionCount points.
		/// </summary>
		private void RefreshMissionItemPositions()
		{
			for (int i = 0; i < this._scenarioVO.MissionCount; i++)
			{
				DisplayObject displayObject = this.list_missions.GetItemByDataIndex(i) as WorldMapMissionItem;
				Vector2 vector = this._pathway[i];
				displayObject.X = vector.X;
				displayObject.Y = vector.Y;
			}
			this.DrawPaths();
		}

		/// <summary>
		/// Forwards to the four-argument overload using the filename, position and scale.
		/// </summary>
		public void PlayVFX(string filename, float posX = 0f, float posY = 0f, float scale = 100f, float rotationX = 0f, float rotationY = 0f, VFXManager vfxManager = null)
		{
			this.PlayVFX(filename, posX, posY, scale);
		}

		/// <summary>
		/// Only one effect plays at a time, because earlier instances are released first. Without a
		/// VfxManager, nothing is created or released.
		/// </summary>
		public void PlayVFX(string filename, float posX, float posY, float scale)
		{
			this.ReleaseVFX();
			if (this.VfxManager != null)
			{
				VFX instance = this.VfxManager.GetInstance(filename, VFXManager.ReleaseMode.ON_STOP);
				instance.Name = "mc_instance";
				instance.UniformScale = scale;
				instance.Loop = true;
				instance.X = posX;
				instance.Y = posY;
				this.mc_vfxHolder.AddChild(instance);
				this.list_vfxInstances.Add(instance);
			}
		}

		/// <summary>
		/// Returns each tracked instance to the manager and empties the holder. If VfxManager is
		/// null, the tracked list is left as it is.
		/// </summary>
		public void ReleaseVFX()
		{
			if (this.VfxManager != null)
			{
				foreach (VFX instance in this.list_vfxInstances)
				{
					this.VfxManager.ReleaseInstance(instance);
				}
				this.list_vfxInstances.Clear();
				this.mc_vfxHolder.RemoveAllChildren();
			}
		}

		/// <summary>
		/// The bounds start 135 units left of the origin so that the frame and overlay, drawn at
		/// negative X, are included in the item's size.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return new Rectangle(-135f, 0f, this._bgWidth, this._bgHeight);
		}

		/// <summary>
		/// Width limits that other code in the assembly can read. The minimum equals the initial
		/// _bgWidth.
		/// </summary>
		internal static float BG_WIDTH_MAX = 1866f;

		internal static float BG_WIDTH_MIN = 576f;
	}
}
