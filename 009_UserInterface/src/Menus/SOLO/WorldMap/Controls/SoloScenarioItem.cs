/*
 * Builds and drives one slanted scenario panel on the solo world map. Init assembles a display
 * tree with a masked, sheared background, title texts, a star strip, a scrollable mission list,
 * difficulty and drop-info buttons, a rewards strip and a lock overlay. A caller sets ScenarioVO
 * and IsOpen and then calls RefreshControls. That call switches the panel between a closed state,
 * which previews up to three loot icons, and an open state, which shows the mission list and its
 * buttons. Mission rows come from a static pool of SoloMissionItem shared by every panel and are
 * bound to missions by index through the list's ItemData event. The IFastAccess members read and
 * write fields and properties through numeric tokens that axs resolves.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;
using UserInterface.Menus.Controls.CommonMisc;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Utilities;



namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
	/// <summary>
	/// One scenario panel whose layout is fixed in Init; its state is driven by ScenarioVO, IsOpen
	/// and RefreshControls.
	/// </summary>
	public class SoloScenarioItem : Sprite, IHasRedDot, IFastAccess
	{
		#region VARIABLES

		/// <summary>
		/// Panel width. It starts equal to BG_WIDTH_MIN and is used in Init for the mask,
		/// background, frame, overlay and close hit area. Only BgWidth redraws anything after a
		/// change.
		/// </summary>
		protected float _bgWidth = 576.0f;
		/// <summary>
		/// Panel height, shared by every rectangle drawn in Init. The lock icon is centred on it.
		/// </summary>
		protected float _bgHeight = 1010.0f;
		/// <summary>
		/// Fill colour used only when BgWidth redraws the background. Init itself fills the
		/// background with 0x0.
		/// </summary>
		protected uint _bgColor = 0xFFFFFF;

		/// <summary>
		/// Width of the mission list's view rectangles and of its slanted clipping mask.
		/// </summary>
		protected float _listWidth = 910;

		/// <summary>
		/// Container for the panel's content. Overlays, the rewards strip and the news icon are
		/// added to this object after the holder, so they draw above everything inside it.
		/// </summary>
		protected Sprite mc_holder;
		protected Sprite mc_background;
		/// <summary>
		/// Shared clipping shape. It masks the background, picture, separator and disabled overlay,
		/// so all of them follow its slant.
		/// </summary>
		protected Sprite mc_mask;
		protected Sprite mc_frame;
		protected Sprite mc_disabled;
		protected Sprite mc_lock;
		protected BitmapBase mc_bitmap;
		protected TextBase tf_scenarioName;
		protected TextBase tf_missionName;
		protected ScrollableListBase list_missions;
		protected TextBase tf_rewardsLabel;
		protected Sprite list_loots;
		protected LinearStarComponent mc_starComp;
		protected RedDotButton btn_difficulty;
		protected RedDotButton btn_dropInfos;
		/// <summary>
		/// A plain transparent rectangle that covers the panel and serves as its touch area. It is
		/// called a button but is not a ButtonBase.
		/// </summary>
		protected Sprite btn_close;
		protected BitmapBase mc_rewardsFrame;
		protected ButtonBase btn_lore;
		protected BitmapBase mc_separator;
		protected NewsIcon mc_newsIcon;

		/// <summary>
		/// Maps member names to numeric tokens. axs fills it once, on first use.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>Storage of all Mission items in the list</summary>
		internal static List<SoloMissionItem> missionItemPool = new List<SoloMissionItem>();

		/// <summary>
		/// BG_WIDTH_MIN also sets the width of the rewards label.
		/// </summary>
		internal static float BG_WIDTH_MAX = 1526.0f;
		internal static float BG_WIDTH_MIN = 576.0f;
		#endregion


		#region EVENTS

		/// <summary>Raised when the user wants to close the Scenario.</summary>
		public event EventDelegate OnClose;

		#endregion


		#region PROPERTIES

		/// <summary>
		/// Stored only. Apart from token 29, nothing in this class reads or writes it.
		/// </summary>
		public int FocusedMissionIndex { get; set; }

		/// <summary>
		/// The setter redraws the background, mask and frame into the same sprites. Their skew
		/// matrices and mask links therefore carry over from Init. The disabled overlay and the
		/// close area keep the size they were given in Init.
		/// </summary>
		public virtual float BgWidth
		{
			get { return _bgWidth; }
			set
			{
				_bgWidth = value;

				this.mc_background.Graphics.Clear();
				this.mc_mask.Graphics.Clear();
				this.mc_frame.Graphics.Clear();

				Draw.DrawRectangle(_bgWidth, _bgHeight, _bgColor, this.mc_background);
				Draw.DrawRectangle(_bgWidth, _bgHeight, 0x0, this.mc_mask);
				Draw.DrawOutline(_bgWidth, _bgHeight, 0.0f, 0x1A1824, 3f, this.mc_frame);
				// Redrawing also makes the panel visible, even if it was hidden before.
				base.Visible = true;
			}
		}

		bool _isOpen;
		/// <summary>
		/// The setter sets UpdatesDisplay from the previous value, before storing the new one.
		/// UpdatesDisplay is true only when the item was closed just before this write. For
		/// example, false then true gives true, and true then true gives false.
		/// </summary>
		public bool IsOpen
		{
			get { return _isOpen; }
			set
			{
				UpdatesDisplay = !_isOpen;
				_isOpen = value;
			}
		}

		protected ScenarioVO _scenarioVO;
		/// <summary>
		/// Only stores the value. Screen content changes when RefreshControls runs, and new mission
		/// rows take the value from MissionItemCreateFunction.
		/// </summary>
		public ScenarioVO ScenarioVO
		{
			get { return _scenarioVO; }
			set
			{
				_scenarioVO = value;
			}
		}

		/// <summary>
		/// The selected difficulty. DifficultyTouchEndHandler cycles it and copies it into the
		/// scenario VO.
		/// </summary>
		public Difficulty Difficulty = Difficulty.Normal;

		/// <summary>
		/// False if the visual states are not updated during a zone refresh.
		/// </summary>
		public bool UpdatesDisplay { get; private set; }

		/// <summary>
		/// Exposes the difficulty button so other code can reach it. Handlers are still attached
		/// only through AddHandlers.
		/// </summary>
		public ButtonBase ButtonDifficulty { get { return this.btn_difficulty; } }

		public ScrollableListBase ListMissions { get { return this.list_missions; } }

		/// <summary>The lock icon shown over the items that are locked.</summary>
		public Sprite AssetLock { get { return this.mc_lock; } private set { } }

		/// <summary>A dark overlay hiding the contents of the items that are locked.</summary>
		public Sprite AssetDisabledBG { get { return this.mc_disabled; } private set { } }

		/// <summary>Container of the entire scenario item without the star component.</summary>
		public Sprite AssetHolder { get { return this.mc_holder; } private set { } }

		/// <summary>A flash mask hiding the contents of the item from the view.</summary>
		public Sprite AssetMask { get { return this.mc_mask; } private set { } }

		/// <summary>The icon showing the red dot.</summary>
		public NewsIcon AssetRedDot { get { return this.mc_newsIcon; } set { this.mc_newsIcon = value; } }

		/// <summary>
		/// Reads and writes the visibility of the news icon. The animation starts when the icon is
		/// shown and is released when it is hidden.
		/// </summary>
		public bool ShowRedDot
		{
			get { return this.AssetRedDot.Visible; }
			set
			{
				// An unchanged value returns early, so a repeated true does not restart the
				// animation.
				if (this.AssetRedDot.Visible == value) return;
				this.AssetRedDot.Visible = value;
				if (this.AssetRedDot.Visible)
				{
					mc_newsIcon.PlayAnimation();
				}
				else
				{
					mc_newsIcon.ReleaseAnimation();
				}
			}
		}
		#endregion


		#region PUBLIC METHODS

		/// <summary>
		/// Initializes a new instance of the <see cref="SoloScenarioItem" /> class.
		/// </summary>
		public SoloScenarioItem()
		{
			// Init is virtual, so a subclass's override runs here, inside the base constructor,
			// before any field initializers of the subclass have run.
			this.Init();
		}
		/// <summary>
		/// Label IDs for the difficulty button, looked up with (int)Difficulty. Every difficulty
		/// the cycle can reach must therefore cast to an index below four.
		/// </summary>
		private string[] _difficullyLocIds = new string[4]
		{"menu.adventure_difficulty_normal", "menu.adventure_difficulty_epic", "menu.adventure_difficulty_legendary", ""};
		#endregion

		#region PROTECTED METHODS

		/// <summary>
		/// Builds the whole display tree in a fixed order. The mask must exist before the sprites
		/// that take it as their mask, and the display order decides which parts draw over which.
		/// The method ends by subscribing to stage events and to the list's ItemData event.
		/// </summary>
		protected virtual void Init()
		{
			// The panel root takes no mouse input itself. Its children handle touches.
			this.MouseEnabled = false;
			this.Difficulty = Difficulty.Normal;
			

			this.mc_holder = new Sprite();
			this.mc_holder.MouseEnabled = false;
			this.mc_holder.Name = "mc_holder";
			this.AddChild(this.mc_holder);
			
			// The mask is drawn at the full panel size and later sheared like the background, so
			// everything it clips gets the same slanted outline.
			this.mc_mask = Draw.DrawRectangle(_bgWidth, _bgHeight, 0x0);
			this.mc_mask.MouseEnabled = false;
			this.mc_mask.MouseChildren = false;
			this.mc_mask.Name = "mc_mask";
			this.mc_holder.AddChild(this.mc_mask);

			this.mc_background = Draw.DrawRectangle(_bgWidth, _bgHeight, 0x0);
			this.mc_background.Name = "mc_background";
			this.mc_background.Mask = this.mc_mask;
			this.mc_holder.AddChild(this.mc_background);

			// The scenario picture is shifted 120 left and clipped by the slanted mask. Nothing in
			// this file sets its image.
			this.mc_bitmap = new BitmapBase();
			this.mc_bitmap.X = -120.0f;
			this.mc_bitmap.Y = 0.0f;
			this.mc_bitmap.Name = "mc_image";
			this.mc_bitmap.Mask = this.mc_mask;
			this.mc_bitmap.MouseChildren = false;
			this.mc_bitmap.MouseEnabled = false;
			this.mc_holder.AddChild(this.mc_bitmap);

			// The rewards frame, label and loot strip go straight onto the panel, outside the
			// holder, so the holder's masking does not clip them.
			this.mc_rewardsFrame = new BitmapBase(Assets.menuWorldMap.frame_rewards);
			this.mc_rewardsFrame.Name = "mc_shadow";
			this.mc_rewardsFrame.MouseEnabled = false;
			this.mc_rewardsFrame.MouseChildren = false;
			this.mc_rewardsFrame.Y = 730.0f;
			this.mc_rewardsFrame.X = -82.0f;
			this.mc_rewardsFrame.Alpha = 0.75f;
			this.AddChild(this.mc_rewardsFrame);

			this.tf_rewardsLabel = new TextBase();
			this.tf_rewardsLabel.Name = "tf_rewardsLabel";
			this.tf_rewardsLabel.MouseEnabled = false;
			this.tf_rewardsLabel.FontName = "BebasNeue";
			this.tf_rewardsLabel.FontSize = 50;
			this.tf_rewardsLabel.Filters = TextColors.BasicShadow;
			// The label is as wide as the narrowest panel, 576.
			this.tf_rewardsLabel.Width = BG_WIDTH_MIN;
			this.tf_rewardsLabel.TextColor = 0xFFBE4E;
			this.tf_rewardsLabel.X = -70.0f;
			this.tf_rewardsLabel.Y = 825.0f;
			this.tf_rewardsLabel.StringID = "menu.common_rewards";
			this.AddChild(this.tf_rewardsLabel);

			this.list_loots = new Sprite();
			this.list_loots.Name = "list_loots";
			this.list_loots.MouseEnabled = false;
			this.list_loots.MouseChildren = false;
			// Starting X for three loot icons. RefreshLoots moves the strip again once it knows
			// how many icons it shows.
			this.list_loots.X = 70;
			this.list_loots.Y = 920;
			this.AddChild(this.list_loots);

			this.mc_separator = new BitmapBase(Assets.menuWorldMap.worldMap_separator);
			this.mc_separator.Name = "mc_separator";
			this.mc_separator.X = 536.0f;
			this.mc_separator.Y = 217.0f;
			this.mc_separator.Mask = this.mc_mask;
			this.mc_holder.AddChild(this.mc_separator);

			this.tf_scenarioName = new TextBase();
			this.tf_scenarioName.Name = "tf_zoneName";
			// This width is overwritten further down with 530, and that later value is the one
			// that takes effect.
			this.tf_scenarioName.Width = this._bgWidth;
			this.tf_scenarioName.X = 16.0f;
			this.tf_scenarioName.Y = 62.0f;
			this.tf_scenarioName.FontName = "BebasNeue";
			this.tf_scenarioName.FontSize = 80;
			this.tf_scenarioName.TextColor = 0xEAECF6;
			this.tf_scenarioName.Width = 530;
			this.tf_scenarioName.IsUpperCase = true;
			this.mc_holder.AddChild(this.tf_scenarioName);

			this.tf_missionName = new TextBase();
			this.tf_missionName.Name = "tf_missionName";
			this.tf_missionName.Width = this._bgWidth;
			this.tf_missionName.X = 18.0f;
			this.tf_missionName.Y = 140.0f;
			this.tf_missionName.FontName = "Roboto";
			this.tf_missionName.FontSize = 30;
			this.tf_missionName.TextColor = 0xEAECF6;
			// Reads the background's width just after it was drawn, before the skew is applied
			// further down.
			this.tf_missionName.Width = this.mc_background.Width;
			this.tf_missionName.IsUpperCase = false;
			this.tf_missionName.Text = "";
			this.mc_holder.AddChild(this.tf_missionName);

			
			// Star strip with tier 2 of 3 as its starting state. Nothing else in this file changes
			// those tiers.
			this.mc_starComp = new LinearStarComponent(61.0f, true, false);
			this.mc_starComp.MouseEnabled = false;
			this.mc_starComp.MouseChildren = false;
			this.mc_starComp.Name = "mc_starComp";
			this.mc_starComp.Tier = 2;
			this.mc_starComp.TierMax = 3;
			this.mc_starComp.X = 204.0f;
			this.mc_starComp.Y = 124.0f;
			this.mc_holder.AddChild(this.mc_starComp);

			
			// The overlay reaches 80 past the top and left edges of the panel, matching the -80 X
			// origin returned by UpdateLocalBounds. It is masked by the same slanted shape.
			this.mc_disabled = Draw.DrawRectangleWithOutline((-80.0f), (-80.0f), _bgWidth + 80.0f, _bgHeight + 80.0f, 0xDD282A35, 0xDD282A35, 0.0f, true);
			this.mc_disabled.MouseEnabled = false;
			this.mc_disabled.MouseChildren = false;
			this.mc_disabled.Alpha = 0.85f;
			this.mc_disabled.Graphics.EnableAntiAliasing = true;
			this.mc_disabled.Mask = this.mc_mask;
			// This name is the same as the background's name. Any GetChildByName lookup for it on
			// this panel reaches the background's holder first.
			this.mc_disabled.Name = "mc_background";
			this.AddChild(this.mc_disabled);

			this.mc_lock = new BitmapBase(Assets.commonIcons.icon_lock_large);
			this.mc_lock.Name = "mc_lock";
			this.mc_lock.MouseChildren = false;
			this.mc_lock.MouseEnabled = false;
			// Centres the lock icon on the 576 by 1010 panel and then moves it 36 left and 30 up.
			// For example, a 100-wide icon gets 288 - 50 - 36 = 202.
			this.mc_lock.X = _bgWidth*0.5f - this.mc_lock.Width*0.5f - 36;
			this.mc_lock.Y = _bgHeight*0.5f - this.mc_lock.Height*0.5f - 30;
			this.mc_lock.Alpha = 0.5f;
			this.AddChild(this.mc_lock);

			
			// The outline frame is added to the panel after the overlay and lock, so it draws
			// above both.
			this.mc_frame = Draw.DrawOutline(_bgWidth, _bgHeight, 0.0f, 0x1A1824, 3f);
			this.mc_frame.Graphics.EnableAntiAliasing = true;
			this.mc_frame.Name = "mc_cover";
			this.mc_frame.MouseEnabled = false;
			this.mc_frame.MouseChildren = false;
			this.AddChild(this.mc_frame);

			
			// Added to the holder before the lore button, the list and the two header buttons, so
			// those sit above it and receive touches first. The final false argument is passed to
			// Draw unchanged.
			this.btn_close = Draw.DrawRectangleWithOutline(0.0f, 0.0f, _bgWidth, _bgHeight, 0x0, 0x0, 0.0f, false);
			this.btn_close.Name = "btn_close";
			this.mc_holder.AddChild(this.btn_close);

			
			// The lore button stays hidden until RefreshControls opens an unlocked scenario.
			this.btn_lore = new SimpleButton(Assets.commonButton.btn_square_small);
			this.btn_lore.Name = "btn_lore";
			Sprite icon_lore = new BitmapBase(Assets.menuWorldMap.worldMap_icon_lore);
			icon_lore.Name = "icon_lore";
			icon_lore.MouseChildren = false;
			icon_lore.MouseEnabled = false;
			icon_lore.X = 25;
			icon_lore.Y = 25;
			this.btn_lore.Content.AddChild(icon_lore);
			this.btn_lore.X = 130;
			this.btn_lore.Y = 682;
			this.btn_lore.Visible = false;
			this.mc_holder.AddChild(this.btn_lore);

			// Skew
			float angle = (float)(4.5f * (Math.PI * 2) / 360.0f);
			angle = (float)(Math.Tan(-angle));
			// Matrix is read, edited and written back. The edit only takes effect through the
			// final assignment to the Matrix property.
			Matrix saveMtx = this.mc_background.Matrix;
			saveMtx.M12 = angle;
			this.mc_background.Matrix = saveMtx;

			saveMtx = this.mc_mask.Matrix;
			saveMtx.M12 = angle;
			this.mc_mask.Matrix = saveMtx;

			saveMtx = this.mc_frame.Matrix;
			saveMtx.M12 = angle;
			this.mc_frame.Matrix = saveMtx;

			// The touch area is sheared too, so touches match the visible slanted shape.
			saveMtx = this.btn_close.Matrix;
			saveMtx.M12 = angle;
			this.btn_close.Matrix = saveMtx;

			saveMtx = this.mc_disabled.Matrix;
			saveMtx.M12 = angle;
			this.mc_disabled.Matrix = saveMtx;

			/* Adding Missions */ 
			ListSettings missionsListSettings = new ListSettings(new SlidingListAlignStrategy { SlidingFactor = -0.09f }, typeof(SoloMissionItem), new Rectangle(120, -150.0f, _listWidth, 991 - 70), new Rectangle(120, 0, _listWidth, 721), 1.0f, 1, 30f, 0f, false, 0.1f, 0.1f, 0.75f, 20f);
			list_missions = new ScrollableListBase(missionsListSettings);
			list_missions.Name = "list_missions";
			list_missions.X = 422.0f;
			list_missions.Y = 257f;
			// Rows come from the shared pool instead of being created fresh by the list.
			list_missions.CreateItemFunction = MissionItemCreateFunction;


			// The list's hitzone child is redrawn as a 930 by 741 rectangle at (90, -20), using
			// widths 910 + 20 and heights 991 - 100 - 150. It is sheared by the same angle and
			// becomes the mask of the row holder, so rows are clipped to the slanted panel.
			Sprite mask = (Sprite)list_missions.GetChildByName("hitzone");
			// Draws into the existing hitzone sprite instead of creating a new one, so any child
			// lists of that sprite stay the same.
			Draw.DrawRectangle(90, -20, _listWidth + 20, 991 - 100 - 150, 0x0, mask);
			mask.MouseEnabled = false;
			mask.MouseChildren = false;
			mask.Name = "mc_mask";
			Matrix maskMtx = mask.Matrix;
			maskMtx.M12 = angle;
			mask.Matrix = maskMtx;

			Sprite item_holder = (Sprite)list_missions.GetChildByName("holder");
			item_holder.Mask = mask;

			this.mc_holder.AddChild(this.list_missions);
			

			/* RedDot button */
			this.btn_dropInfos = new RedDotButton(Assets.commonButton.btn_large);
			// The drop-info button sits in the header, 400 to the right of the difficulty button,
			// and stays hidden until RefreshControls opens the panel.
			this.btn_dropInfos.Name = "btn_infos";
			this.btn_dropInfos.X = 1070.0f;
			this.btn_dropInfos.Y = 44.0f;
			this.btn_dropInfos.AssetRedDot.X = 364.0f;
			this.btn_dropInfos.AssetRedDot.Y = 12.0f;
			// Centres the label vertically and stretches it across the button's full background
			// width.
			this.btn_dropInfos.Textfield.Y = this.btn_dropInfos.AssetBackground.Height * 0.5f;
			this.btn_dropInfos.Textfield.Width = this.btn_dropInfos.AssetBackground.Width;
            this.btn_dropInfos.Textfield.FontName = "BebasNeue";
			this.btn_dropInfos.Textfield.FontSize = 50;
			this.btn_dropInfos.LabelID = "menu.adventure_loot_information";
			this.btn_dropInfos.Textfield.Filters = TextColors.BasicShadow;
			this.btn_dropInfos.Visible = false;
			this.mc_holder.AddChild(this.btn_dropInfos);

			/* RedDot button */
			this.btn_difficulty = new RedDotButton(Assets.commonButton.btn_large_blue);
			this.btn_difficulty.Name = "btn_difficulty";
			this.btn_difficulty.X = 670.0f;
			this.btn_difficulty.Y = 44.0f;
			this.btn_difficulty.AssetRedDot.X = 364.0f;
			this.btn_difficulty.AssetRedDot.Y = 12.0f;
			this.btn_difficulty.Textfield.Y = this.btn_difficulty.AssetBackground.Height * 0.5f - 2;
			this.btn_difficulty.Textfield.Align = TextFormatAlign.Center;
			this.btn_difficulty.Textfield.Width = 250.0f;
			this.btn_difficulty.Textfield.TextColor = 0xEAECF6;
            this.btn_difficulty.Textfield.FontName = "BebasNeue";
			this.btn_difficulty.Textfield.FontSize = 50;
			this.btn_difficulty.SfxTouchEnd = "sfx_ui_tabs";
			this.btn_difficulty.Textfield.Filters = TextColors.BasicShadow;
			// Starts at the Normal label, matching the Difficulty value set at the top of Init.
			this.btn_difficulty.LabelID = "menu.adventure_difficulty_normal";
			// A second, fixed title sits at the left of the button's content. The changing
			// difficulty label, set through LabelID, sits further right.
			TextBase title = new TextBase();
			title.X = 21;
			title.Y = this.btn_difficulty.AssetBackground.Height * 0.5f - 2;
			title.Align = TextFormatAlign.Left;
			title.Width = 320;
			title.TextColor = 0xA1BFFE;
            title.FontName = "BebasNeue";
			title.FontSize = 41;
			title.StringID = "menu.adventure_btn_difficulty";
			this.btn_difficulty.Content.AddChild(title);
			this.btn_difficulty.Visible = false;
			this.mc_holder.AddChild(this.btn_difficulty);

			// For Modern Standard Arabic, the title and label are moved up and the label shifts
			// right to 123. Every other language uses X 105.
			if (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode)
			{
				title.Y -= 10;
				this.btn_difficulty.Textfield.X = 123;
				this.btn_difficulty.Textfield.Y -= 18;
			}
            else
            {
                this.btn_difficulty.Textfield.X = 105;
            }

            // The list stays hidden until an unlocked panel is opened and RefreshControls runs
            // with UpdatesDisplay set.
            this.list_missions.Visible = false;

			/* New */
			this.mc_newsIcon = new NewsIcon(NewsIconType.New);
			this.mc_newsIcon.Name = "mc_newsIcon";
			this.mc_newsIcon.ScaleX = 1.35f;
			this.mc_newsIcon.ScaleY = 1.35f;
			this.mc_newsIcon.X = 571f;
			this.mc_newsIcon.Y = 5f;
			this.mc_newsIcon.Visible = false;
			// Added last, so the news icon draws above every other part of the panel.
			this.AddChild(this.mc_newsIcon);

			// Listeners
			this.AddedToStage += AddedToStageHandler;
			this.RemovedFromStage += RemovedFromStageHandler;
			this.list_missions.ItemData += MissionItemDataHandler;
		}

		/// <summary>
		/// Removing each handler before adding it keeps one subscription of ItemData and StartDrag,
		/// including the ItemData handler that Init already added. Close and tap handlers are added
		/// only here and removed when the panel leaves the stage.
		/// </summary>
		protected virtual void AddedToStageHandler(object sender, EventArgs e)
		{
			this.list_missions.ItemData -= MissionItemDataHandler;
			this.list_missions.ItemData += MissionItemDataHandler;

			this.list_missions.StartDrag -= MissionsStartDragHandler;
			this.list_missions.StartDrag += MissionsStartDragHandler;

			this.btn_close.TouchEnd += CloseBtnTouchEndHandler;
			// CaptureTouchTap reaches TouchTapBlocker before the tap arrives at its target, so
			// taps from foreign children can be stopped here.
			this.CaptureTouchTap += TouchTapBlocker;
		}

		/// <summary>
		/// Detaches everything AddedToStageHandler attached. Button handlers from AddHandlers stay
		/// until RefreshControls closes the panel.
		/// </summary>
		protected virtual void RemovedFromStageHandler(object sender, EventArgs e)
		{
			this.list_missions.StartDrag -= MissionsStartDragHandler;
			this.list_missions.ItemData -= MissionItemDataHandler;

			this.btn_close.TouchEnd -= CloseBtnTouchEndHandler;
			this.CaptureTouchTap -= TouchTapBlocker;
		}


		#endregion


		#region HELPER METHODS

		/// <summary>
		/// Stop the list's transition effects.
		/// </summary>
		void MissionsStartDragHandler(object sender, EventArgs e)
		{
			// Stopping all three motions hands the list straight to the user's finger. Otherwise
			// an animation still running would fight the drag.
			this.list_missions.StopAnimateToValue();
			this.list_missions.StopThrowEffect();
			this.list_missions.StopToNearest();
		}

		/// <summary>
		/// Returns the first row in the shared pool that has no parent, or adds a new one when all
		/// rows are attached. The pool grows to the largest number of rows displayed at once and
		/// never shrinks.
		/// </summary>
		protected virtual DisplayObject MissionItemCreateFunction(int itemIndex, object[] args)
		{
			SoloMissionItem missionItem = null;

			foreach (var item in missionItemPool)
			{
				if (item.Parent == null)
				{
					missionItem = item;
					break;
				}
			}

			// A reused item takes this scenario's VO as a new one does.
			if (missionItem == null)
			{
				missionItemPool.Add(missionItem = new SoloMissionItem());
			}
			missionItem.ScenarioVO = this._scenarioVO;

			return missionItem;
		}

		/// <summary>
		/// Places reward portrait i at X = 150 * i. For example, index 2 sits at 300. The method is
		/// private and no list in this file is given it as its create function.
		/// </summary>
		private DisplayObject RewardsItemCreateHandler(int itemIndex, object[] args)
		{
			return new RewardPortrait
			{
				Name = "item_" + itemIndex,
				X = 150 * itemIndex
			};
		}

		/// <summary>
		/// Cycles through the difficulties by taking the next enum value, and wraps from Hell back
		/// to Normal. It updates the label, writes the choice into the scenario VO, and resets
		/// ItemCount to MissionCount so every visible row is rebound through
		/// MissionItemDataHandler.
		/// </summary>
		protected virtual void DifficultyTouchEndHandler(object sender, TouchEventArgs touchEven)
		{
			Difficulty = Difficulty == Difficulty.Hell ? Difficulty.Normal : Difficulty + 1;
			btn_difficulty.LabelID = _difficullyLocIds[(int)Difficulty];

			_scenarioVO.Difficulty = Difficulty;
			list_missions.ItemCount = _scenarioVO.MissionCount;
		}

		private void LoreBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The panel must be on the stage. The root manager is found by name among the stage's
			// children.
			RootManager root = (RootManager)this.Stage.GetChildByName(Global.RootName);

			// Shows a generic alert with a fixed text and no callback.
			root.GetControl<GenericAlert>().Alert("", "COMING SOON", "menu.common_btn_ok", "menu.common_btn_cancel", null);
		}

		/// <summary>
		/// Builds a drop-info pop-up from the gameplay bridge's drop table for this scenario's
		/// level type and ID. The pop-up is added to the root's pop-up layer before Show is called.
		/// </summary>
		protected virtual void DropInfoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			RootManager root = (RootManager)this.Stage.GetChildByName(Global.RootName);
			GameplayBridge gameplayBridge = root.GetBridge<GameplayBridge>();
			DropInfosPopUp popUpSoloDropInfos = new DropInfosPopUp(gameplayBridge.GetDropTableInfo(_scenarioVO.LevelType, _scenarioVO.ScenarioID));

			root.LayerPopUps.AddChild(popUpSoloDropInfos);
			popUpSoloDropInfos.Show();
		}

		/// <summary>
		/// Binds row e.ItemIndex to the mission at the same position. ItemCount must therefore
		/// never exceed the number of entries in Missions.
		/// </summary>
		protected virtual void MissionItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			SoloMissionItem tmpItem = (SoloMissionItem)e.DisplayItem;
			tmpItem.MissionVO = this._scenarioVO.Missions[e.ItemIndex];
		}

		/// <summary>
		/// While open, a touch on the close area raises OnClose, if anyone subscribed. While
		/// closed, the same touch is sent on as a TouchTap from this panel.
		/// </summary>
		protected void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (this.IsOpen)
			{
				if (this.OnClose != null)
				{
					this.OnClose(this, new Event(false, false));
				}
			}
			else
			{
				this.DispatchTouchTap(touchEvent);
			}
		}

		/// <summary>Blocks the TouchTaps that come neither from this item nor from its mission items.</summary>
		private void TouchTapBlocker(object sender, TouchEventArgs touchEvent)
		{
			// Walks up from the sender until reaching an object with no parent. A match on a
			// SoloMissionItem, or on a direct child of one, marks the tap as coming from a mission
			// row.
			DisplayObject target = sender as DisplayObject;
			bool found = false;

			while (target.Parent != null)
			{
				if (target is SoloMissionItem || target.Parent is SoloMissionItem)
				{
					found = true;
					break;
				}
				target = target.Parent;
			}

			// Taps sent by the panel itself or from inside a mission row pass through. All other
			// taps stop here and reach no further listener.
			if (sender != this && !found)
			{
				touchEvent.StopImmediatePropaggation();
			}
		}



		/// <summary>
		/// The base version does nothing. Subclasses can override it to change the background, and
		/// the flag is passed through unchanged.
		/// </summary>
		public virtual void RefreshBackground(bool isChina = false)
		{
		}

		/// <summary>
		/// Button handlers are attached only while the panel is open. RefreshControls calls this in
		/// the open branch and calls RemoveHandlers in the closed branch.
		/// </summary>
		protected virtual void AddHandlers()
		{
			this.btn_difficulty.TouchEnd += DifficultyTouchEndHandler;
			this.btn_dropInfos.TouchEnd += DropInfoBtnTouchEndHandler;
			this.btn_lore.TouchEnd += LoreBtnTouchEndHandler;
		}

		protected virtual void RemoveHandlers()
		{
			this.btn_difficulty.TouchEnd -= DifficultyTouchEndHandler;
			this.btn_dropInfos.TouchEnd -= DropInfoBtnTouchEndHandler;
			this.btn_lore.TouchEnd -= LoreBtnTouchEndHandler;
		}

		/// <summary>
		/// Without a scenario VO it does nothing. Otherwise the title always follows the VO. A
		/// locked scenario shows only the lock and overlay and leaves the other controls as they
		/// were. An unlocked one shows either the open controls or the loot preview.
		/// </summary>
		public virtual void RefreshControls()
		{
			if (this._scenarioVO == null)
			{
				return;
			}

			this.tf_scenarioName.StringID = this._scenarioVO.ScenarioNameStrID;

			if (this._scenarioVO.IsUnlocked)
			{
				if (this.IsOpen)
				{
					// The buttons and list are shown, and handlers attached, only when
					// UpdatesDisplay is true, that is, when the last IsOpen write came after a
					// closed state. The loot preview is hidden either way.
					if (UpdatesDisplay)
					{
						// The difficulty button is shown and accepts input only for ELITE level
						// types. The chained assignment sets visibility and both mouse flags to
						// the same value.
						this.btn_difficulty.MouseChildren = this.btn_difficulty.MouseEnabled = this.btn_difficulty.Visible = _scenarioVO.LevelType == LevelType.ELITE;

						this.list_missions.MouseChildren = this.list_missions.MouseEnabled = this.list_missions.Visible = true;

						this.btn_lore.MouseChildren = this.btn_lore.MouseEnabled = this.btn_lore.Visible = true;
						this.btn_dropInfos.MouseChildren = this.btn_dropInfos.MouseEnabled = this.btn_dropInfos.Visible = true;

						AddHandlers();
					}
						

					this.list_loots.Visible = false;
					this.mc_rewardsFrame.Visible = false;
					this.tf_rewardsLabel.Visible = false;

				}
				else
					{
					// Setting the count to zero empties the list before it is hidden.
					this.list_missions.ItemCount = 0;

					this.btn_difficulty.MouseChildren = this.btn_difficulty.MouseEnabled = this.btn_difficulty.Visible = false;

					this.list_missions.MouseChildren = this.list_missions.MouseEnabled = this.list_missions.Visible = false;

					this.btn_lore.MouseChildren = this.btn_lore.MouseEnabled = this.btn_lore.Visible = false;
					this.btn_dropInfos.MouseChildren = this.btn_dropInfos.MouseEnabled = this.btn_dropInfos.Visible = false;

					// Detaches the button handlers and rebuilds the loot preview for the current
					// VO.
					this.RemoveHandlers();
					RefreshLoots();

					list_loots.Visible = true;
					mc_rewardsFrame.Visible = true;
					tf_rewardsLabel.Visible = true;
				}

				// An unlocked scenario in either state hides the lock and its overlay.
				this.mc_lock.Visible = this.mc_disabled.Visible = false;
			}
			else
			{
				this.mc_lock.Visible = this.mc_disabled.Visible = true;
			}
		}

		/// <summary>
		/// Rebuilds the closed-state loot strip with at most three icons, spaced 150 apart. Gear
		/// icons, when the table has any, are the only kind shown. Otherwise the lists are taken in
		/// turn until three icons exist: essences, stones, energy, currencies, champions, champion
		/// shards, then critters. After filling, the strip is shifted so the icons stay centred.
		/// </summary>
		protected virtual void RefreshLoots()
		{
			if (_scenarioVO != null)
			{
				DropTableVO tableVO = _scenarioVO.DropTable;

				// Removing all children first makes NumChildren both the count so far and the slot
				// index for the next icon.
				list_loots.RemoveAllChildren();
				float totalElements = 3;
				float padding = 150;
				float itemWidth = 115;
				float itemHeight = 115;

				if (tableVO.GearIconList.Count > 0)
				{
					for (int i = 0; i < tableVO.GearIconList.Count; i++)
					{
						// The cap is checked before each add, so the strip never holds more than
						// three icons. It also stops reading a list partway through.
						if (list_loots.NumChildren >= totalElements)
							break;

						DropInfosGearItem newItem = new DropInfosGearItem();
						newItem.Name = "item_" + i;
						// Gear icons get an 18 offset inside their slot. The slot is always i
						// here, because the strip was just cleared and each gear entry adds one
						// child.
						newItem.X = list_loots.NumChildren * padding + 18;
						// The gear icon's image path is built from the name in GearIconList.
						newItem.AssetGearIcon.Img = string.Format("_loaded/gear/slots/{0}.png", tableVO.GearIconList[i]);
						newItem.Width = itemWidth;
						newItem.Height = itemHeight;
						list_loots.AddChild(newItem);
					}
				}
				else
				{
					for (int i = 0; i < tableVO.EssenceList.Count; i++)
					{
						if (list_loots.NumChildren >= totalElements)
							break;

						// From here on, names and positions come from NumChildren, not i, because
						// earlier lists may already have filled some slots.
						DropInfoEssenceItem newItem = new DropInfoEssenceItem(tableVO.EssenceList[i]);
						newItem.Name = "item_" + list_loots.NumChildren;
						newItem.X = list_loots.NumChildren * padding;
						newItem.Width = itemWidth;
						newItem.Height = itemHeight;
						list_loots.AddChild(newItem);
					}

					for (int i = 0; i < tableVO.StoneList.Count; i++)
					{
						if (list_loots.NumChildren >= totalElements)
							break;

						DropInfoCurrencyItem newItem = new DropInfoCurrencyItem(tableVO.StoneList[i]);
						newItem.Name = "item_" + list_loots.NumChildren;
						newItem.X = list_loots.NumChildren * padding;
						newItem.Width = itemWidth;
						newItem.Height = itemHeight;
						list_loots.AddChild(newItem);
					}

					for (int i = 0; i < tableVO.EnergyList.Count; i++)
					{
						if (list_loots.NumChildren >= totalElements)
							break;

						DropInfoCurrencyItem newItem = new DropInfoCurrencyItem(tableVO.EnergyList[i]);
						newItem.Name = "item_" + list_loots.NumChildren;
						newItem.X = list_loots.NumChildren * padding;
						newItem.Width = itemWidth;
						newItem.Height = itemHeight;
						list_loots.AddChild(newItem);
					}

					for (int i = 0; i < tableVO.CurrencyList.Count; i++)
					{
						if (list_loots.NumChildren >= totalElements)
							break;

						DropInfoCurrencyItem newItem = new DropInfoCurrencyItem(tableVO.CurrencyList[i]);
						newItem.Name = "item_" + list_loots.NumChildren;
						newItem.X = list_loots.NumChildren * padding;
						newItem.Width = itemWidth;
						newItem.Height = itemHeight;
						// Currency icons are drawn at 0.8 scale and moved inside their item.
						newItem.AssetIcon.ScaleX = 0.8f;
						newItem.AssetIcon.ScaleY = 0.8f;
						newItem.AssetIcon.X = -53f;
						newItem.AssetIcon.Y = -58.0f;
						list_loots.AddChild(newItem);
					}

					for (int i = 0; i < tableVO.ChampionList.Count; i++)
					{
						if (list_loots.NumChildren >= totalElements)
							break;

						// Champion and critter portraits are 5 larger than the other icons and sit
						// 17.5 lower. Champions and critters are offset 18 within their slot,
						// shards 30, and none of them take mouse input.
						DropInfosChampionItem newItem = new DropInfosChampionItem(tableVO.ChampionList[i], true);
						newItem.Name = "item_" + list_loots.NumChildren;
						newItem.MouseEnabled = false;
						newItem.MouseChildren = false;
						newItem.X = list_loots.NumChildren * padding + 18;
						newItem.Y = 17.5f;
                        newItem.Width = itemWidth + 5;
                        newItem.Height = itemHeight + 5;
                        list_loots.AddChild(newItem);
					}

                    for (int i = 0; i < tableVO.ChampionShardsList.Count; i++)
                    {
                        if (list_loots.NumChildren >= totalElements)
                            break;

                        DropInfosChampionShardsItem newItem = new DropInfosChampionShardsItem(tableVO.ChampionShardsList[i], true);
                        newItem.Name = "item_" + list_loots.NumChildren;
                        newItem.MouseEnabled = false;
                        newItem.MouseChildren = false;
                        newItem.X = list_loots.NumChildren * padding + 30;
                        newItem.Y = 17.5f;
                        newItem.Width = itemWidth + 5;
                        newItem.Height = itemHeight + 5;
                        list_loots.AddChild(newItem);
                    }

                    for (int i = 0; i < tableVO.CritterList.Count; i++)
					{
						if (list_loots.NumChildren >= totalElements)
							break;

						DropInfosChampionItem newItem = new DropInfosChampionItem(tableVO.CritterList[i], true);
						newItem.Name = "item_" + list_loots.NumChildren;
						newItem.MouseEnabled = false;
						newItem.MouseChildren = false;
						newItem.X = list_loots.NumChildren * padding + 18;
						newItem.Y = 17.5f;
						newItem.Width = itemWidth + 5;
						newItem.Height = itemHeight + 5;
						list_loots.AddChild(newItem);
					}
				}

				// Centres the strip for short lists. One icon gets X 197, two get 140 and three
				// get 70; for example, two icons at 0 and 150 in a strip at X 140 land at 140 and
				// 290. An empty strip keeps its previous X.
				if (this.list_loots.NumChildren == 1)
				{
					this.list_loots.X = 197;
				}
				else if (this.list_loots.NumChildren == 2)
				{
					this.list_loots.X = 140;
				}
				else if (this.list_loots.NumChildren == 3)
				{
					this.list_loots.X = 70;
				}
			}
		}

		/// <summary>
		/// The reported bounds start at -80 to cover the overlay's left overhang and keep the
		/// panel's own width and height. The overlay's 80 overhang above the top is not included.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return new Rectangle(-80.0f, 0.0f, _bgWidth, _bgHeight);
		}
		#endregion


		/// <summary>
		/// A non-zero level passes the write to the base class with the level reduced by one. At
		/// level zero, each token writes the matching member, in the order set up in axs. Tokens 34
		/// and 35 are read-only and are ignored, and unknown tokens throw FastAccessException.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				this.__SetFastValue(token, level - 1, value);
				return;
			}
			switch (token)
			{
				// Token 1 replaces the whole OnClose delegate list instead of adding to it.
				case 1: OnClose = (EventDelegate)value; break;
				// Tokens 2 to 8 write the fields directly, with no side effects. Writing _isOpen
				// leaves UpdatesDisplay unchanged and _bgWidth triggers no redraw, unlike tokens
				// 30 and 31.
				case 2: _bgWidth = (float)value; break;
				case 3: _bgHeight = (float)value; break;
				case 4: _bgColor = (uint)value; break;
				case 5: _listWidth = (float)value; break;
				case 6: Difficulty = (Difficulty)value; break;
				case 7: _isOpen = (bool)value; break;
				case 8: _scenarioVO = (ScenarioVO)value; break;
				case 9: mc_holder = (Sprite)value; break;
				case 10: mc_background = (Sprite)value; break;
				case 11: mc_mask = (Sprite)value; break;
				case 12: mc_frame = (Sprite)value; break;
				case 13: mc_disabled = (Sprite)value; break;
				case 14: mc_lock = (Sprite)value; break;
				case 15: mc_bitmap = (BitmapBase)value; break;
				case 16: tf_scenarioName = (TextBase)value; break;
				case 17: tf_missionName = (TextBase)value; break;
				case 18: list_missions = (ScrollableListBase)value; break;
				case 19: tf_rewardsLabel = (TextBase)value; break;
				case 20: list_loots = (Sprite)value; break;
				case 21: mc_starComp = (LinearStarComponent)value; break;
				case 22: btn_difficulty = (RedDotButton)value; break;
				case 23: btn_dropInfos = (RedDotButton)value; break;
				case 24: btn_close = (Sprite)value; break;
				case 25: mc_rewardsFrame = (BitmapBase)value; break;
				case 26: btn_lore = (ButtonBase)value; break;
				case 27: mc_separator = (BitmapBase)value; break;
				case 28: mc_newsIcon = (NewsIcon)value; break; case 29: FocusedMissionIndex = (int)value; break;
				// Tokens 30 and up go through the properties, so their setters run: BgWidth
				// redraws, IsOpen updates UpdatesDisplay, and ShowRedDot toggles the animation.
				case 30: BgWidth = (float)value; break;
				case 31: IsOpen = (bool)value; break;
				case 32: ScenarioVO = (ScenarioVO)value; break;
				case 33: UpdatesDisplay = (bool)value; break;
				case 34: break;
				case 35: break;
				// These four properties have empty private setters, so writes through tokens 36 to
				// 39 have no effect.
				case 36: AssetLock = (Sprite)value; break;
				case 37: AssetDisabledBG = (Sprite)value; break;
				case 38: AssetHolder = (Sprite)value; break;
				case 39: AssetMask = (Sprite)value; break;
				case 40: AssetRedDot = (NewsIcon)value; break;
				case 41: ShowRedDot = (bool)value; break;
				default: throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Mirrors SetFastValue. A non-zero level passes the read to the base class with the level
		/// reduced by one. At level zero, the token selects a field or property using the same
		/// numbering, and unknown tokens throw FastAccessException.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level) { object result;
			if (level != 0) result = this.__GetFastValue(token, level - 1);
			else switch (token)
				{
					// Tokens 1 to 29 return the raw fields, and token 29 returns
					// FocusedMissionIndex. Token 7 reads _isOpen directly, which gives the same
					// value as token 31.
					case 1: result = OnClose; break; case 2: result = _bgWidth; break; case 3: result = _bgHeight; break; case 4: result = _bgColor; break; case 5: result = _listWidth; break; case 6: result = Difficulty; break; case 7: result = _isOpen; break; case 8: result = _scenarioVO; break; case 9: result = mc_holder; break; case 10: result = mc_background; break; case 11: result = mc_mask; break; case 12: result = mc_frame; break; case 13: result = mc_disabled; break; case 14: result = mc_lock; break; case 15: result = mc_bitmap; break; case 16: result = tf_scenarioName; break; case 17: result = tf_missionName; break; case 18: result = list_missions; break; case 19: result = tf_rewardsLabel; break; case 20: result = list_loots; break; case 21: result = mc_starComp; break; case 22: result = btn_difficulty; break; case 23: result = btn_dropInfos; break; case 24: result = btn_close; break; case 25: result = mc_rewardsFrame; break; case 26: result = btn_lore; break; case 27: result = mc_separator; break; case 28: result = mc_newsIcon; break; case 29: result = FocusedMissionIndex; break;
					case 30: result = BgWidth; break;
					case 31: result = IsOpen; break;
					case 32: result = ScenarioVO; break;
					case 33: result = UpdatesDisplay; break;
					case 34: result = ButtonDifficulty; break;
					case 35: result = ListMissions; break;
					case 36: result = AssetLock; break;
					case 37: result = AssetDisabledBG; break;
					case 38: result = AssetHolder; break;
					case 39: result = AssetMask; break;
					case 40: result = AssetRedDot; break;
					case 41: result = ShowRedDot; break;
					default: throw new FastAccessException(token);
				} 
			return result;
		}

		/// <summary>
		/// The Synchronized attribute locks this static method on the type, so two threads cannot
		/// build the lazy map at the same time.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static new int axs(FastTokenKey fastTokenKey, int level)
		{
			// The map is built on first use and holds all 41 tokens of this class.
			if (__FastAccessMap == null)
			{
				// The numbers here must match the case labels in SetFastValue and GetFastValue.
				// Renumbering one side alone would send values to the wrong member.
				__FastAccessMap = new Dictionary<FastTokenKey, int>(41)
				{
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "OnClose"), 1 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "_bgWidth"), 2 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "_bgHeight"), 3 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "_bgColor"), 4 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "_listWidth"), 5 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "Difficulty"), 6 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "_isOpen"), 7 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "_scenarioVO"), 8 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "mc_holder"), 9 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "mc_background"), 10 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "mc_mask"), 11 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "mc_frame"), 12 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "mc_disabled"), 13 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "mc_lock"), 14 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "mc_bitmap"), 15 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "tf_scenarioName"), 16 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "tf_missionName"), 17 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "list_missions"), 18 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "tf_rewardsLabel"), 19 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "list_loots"), 20 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "mc_starComp"), 21 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "btn_difficulty"), 22 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "btn_dropInfos"), 23 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "btn_close"), 24 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "mc_rewardsFrame"), 25 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "btn_lore"), 26 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "mc_separator"), 27 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "mc_newsIcon"), 28 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "FocusedMissionIndex"), 29 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "BgWidth"), 30 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "IsOpen"), 31 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "ScenarioVO"), 32 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "UpdatesDisplay"), 33 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "ButtonDifficulty"), 34 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "ListMissions"), 35 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "AssetLock"), 36 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "AssetDisabledBG"), 37 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "AssetHolder"), 38 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "AssetMask"), 39 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "AssetRedDot"), 40 },
					{ new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.SoloScenarioItem", "ShowRedDot"), 41 }
				};
			} int value; if (!__FastAccessMap.TryGetValue(fastTokenKey, out value)) value = Sprite.axs(fastTokenKey, level + 1); else value |= level << 24; return value;
		}
	}
}
