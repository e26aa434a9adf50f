/*
 * A menu tab button that switches between a normal background bitmap and a selected bitmap and
 * recolours its label to match. It can also show a red-dot badge, a lock icon, a bottom strip and
 * two highlight overlays. The constructor lays out every child at fixed offsets and starts with
 * all overlays hidden. State changes go through properties that return early when nothing changes.
 * On touch begin the button listens to the stage's captured touch end, so a release anywhere
 * dispatches a touch-out; it can optionally treat touch end as the tap.
 */
using System;

using Game.UI;

using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;


using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Managers;
using UserInterface.Config;
using UserInterface.Controls.CommonMisc;

using Ixtarex.Engine.UI.Flash.Geom;
namespace UserInterface.Controls.CommonButtons
{
    [Ixtarex.Aspects.FastAccess]
    public class CommonTabButton : ButtonBase, IHasRedDot
    {
        private Stage _stage;
        private BitmapBase mc_background;
        private BitmapBase mc_selected;
        protected NewsIcon mc_newsIcon;
        protected AssetBase mc_lock;

        public BitmapBase bottomBg;
        public BitmapBase mc_highlight;
        public BitmapBase mc_highlight2;

        /// <summary>
        /// Selection state is read from the selected bitmap's visibility, so no separate flag can
        /// drift from what is drawn.
        /// </summary>
        public virtual bool IsSelected
        {
            get { return AssetSelected.Visible; }
            set
            {
                if (AssetSelected.Visible == value) return;

                // A selected tab stops taking mouse input, so tapping the active tab again raises
                // no further events.
                MouseEnabled = !value;
                Textfield.TextColor = value ? 0xEAECF6u : 0x73A5DAu;
                AssetSelected.Visible = value;
                AssetBackground.Visible = !value;
                Textfield.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[0];                 //to redraw the filter
                Textfield.Filters = value ? TextColors.LightBlueShadow : new Ixtarex.Engine.UI.Flash.Filters.Filter[0];
            }
        }

        public bool UseTouchEndAsTap { get; set; }

        public bool IsHightLighted
        {
            get { return mc_highlight.Visible; }
            set
            {
                // The setter skips only when both overlays already match, so a pair that is out of
                // step gets brought back in line. The getter reads only the first overlay.
                if(mc_highlight.Visible == value && mc_highlight2.Visible == value) return;
                mc_highlight.Visible = value;
                mc_highlight2.Visible = value;
            }
        }

        public BitmapBase AssetBackground
        {
            get { return mc_background; }
            set { mc_background = value; }
        }

        public BitmapBase AssetSelected
        {
            get { return mc_selected; }
            set { mc_selected = value; }
        }

        public NewsIcon AssetRedDot
        {
            get { return mc_newsIcon; }
            set { mc_newsIcon = value; }
        }

        /// <summary>
        /// Showing the badge starts its animation and hiding it releases it. Because of the early
        /// return, each animation call runs once per real change.
        /// </summary>
        public bool ShowRedDot
        {
            get { return mc_newsIcon.Visible; }
            set
            {
                if(mc_newsIcon.Visible == value) return;
                mc_newsIcon.Visible = value;

                if (mc_newsIcon.Visible)
                {
                    mc_newsIcon.PlayAnimation();
                }
                else
                {
                    mc_newsIcon.ReleaseAnimation();
                }
            }
        }

        protected bool _isUnlocked = true;
		public virtual bool IsUnlocked {
			get{ return _isUnlocked; }
			set{
				if(_isUnlocked == value)
					return;
				_isUnlocked = value;
				mc_lock.Visible = ! _isUnlocked;
				// The chained assignment gives MouseEnabled, Textfield.Visible and MouseChildren
				// the same value as _isUnlocked. A locked tab therefore hides its label, ignores
				// input and shows the lock icon instead.
				MouseChildren = Textfield.Visible = MouseEnabled = _isUnlocked;
            }
        }

        /// <summary>
        /// Passing nulls makes the main constructor fall back to the default tab images from
        /// commonMisc.
        /// </summary>
        public CommonTabButton() : this(null, null)
        {
        }

        public CommonTabButton(string normalImgPath, string selectedImgPath)
        {
            // TAB MC_BACKGROUND
            if (normalImgPath == null) normalImgPath = commonMisc.tab_normal;
            AssetBackground = new BitmapBase(normalImgPath);
            AssetBackground.Name = "mc_background";
            AssetBackground.X = 16;
            mc_content.AddChild(AssetBackground);

            //TAP MC_SELECTED ICON
            if (selectedImgPath == null) selectedImgPath = commonMisc.tab_selected;
            AssetSelected = new BitmapBase(selectedImgPath);
            AssetSelected.Name = "mc_selectedIcon";
            AssetSelected.X = -2;
            AssetSelected.Y = -30;
            AssetSelected.Visible = false;
            mc_content.AddChild(AssetSelected);

            //TEXTFIELD
            Textfield.Name = "tf_label";
			Textfield.Width = AssetSelected.Width;
			Textfield.X = 22;
			// The label sits at half the background height. For Arabic it is moved up 10 more
			// units.
			Textfield.Y = AssetBackground.Height*0.5f;
            if (LocalizationManager.CurrentLanguage.LanguageCode == global::Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode)
            {
                Textfield.Y -= 10;
            }
            Textfield.Width = 280;
            Textfield.FontName = "BebasNeue";
			Textfield.FontSize = 40;
			Textfield.TextColor = 0x73A5DAu;
			Textfield.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[0];		//when enabled used by default text field shadow
            Textfield.UseDefaultShadow = false;
            Textfield.IsUpperCase = true;

            // The label is moved to the top child index so it draws above both bitmaps, which were
            // added before it.
            mc_content.SetChildIndex(Textfield, mc_content.NumChildren - 1);


            //NEW BADGE
            mc_newsIcon = new NewsIcon(NewsIconType.New);
            mc_newsIcon.Name = "mc_newsIcon";
            mc_newsIcon.X = 296;
            mc_newsIcon.Y = 16;
            mc_newsIcon.MouseChildren = false;
            mc_newsIcon.MouseEnabled = false;
            mc_content.AddChild(mc_newsIcon);

            //LOCK ICON
            mc_lock = new AssetBase(menuWorldMap_v2.worldmap_icon_tabs_locked);
            mc_lock.X = 132;
            mc_lock.Y = 18;
            mc_lock.Visible = false;
            // The lock, bottom strip and highlights are added to the button itself rather than
            // mc_content, so they sit outside the content container.
            AddChild(mc_lock);

            bottomBg = new BitmapBase("menuSettings/MyTicket_1.png");
            bottomBg.Name = "mc_bottomBg";
            bottomBg.X = 20;
            bottomBg.Y = 80;
            AddChild(bottomBg);
            bottomBg.Visible = false;

            //highlight glow
            mc_highlight = new BitmapBase(menuHeroInventory.tab_frame_selection);
            mc_highlight.Name = "mc_highlight";
            mc_highlight.X = 375;
            mc_highlight.Y = -20;
            AddChild(mc_highlight);
            mc_highlight.Visible = false;

            mc_highlight2 = new BitmapBase(menuHeroInventory.tab_frame_selection_glow);
            mc_highlight2.Name = "mc_highlight2";
            mc_highlight2.X = 265;
            mc_highlight2.Y = -15;
            AddChild(mc_highlight2);
            mc_highlight2.Visible = false;

            mc_lock.Visible = false;
            mc_newsIcon.Visible = false;

            AnimationEnabled = true;
            // AssetSelected is already hidden at this point, so this setter returns at once. The
            // unselected colour, filters and visibility set above are what actually take effect.
            IsSelected = false;

            SfxTouchEnd = null;

            // The hit area starts at the selected bitmap's offset (-2, -30) and is 300 wide and as
            // tall as that bitmap. UpdateLocalBounds returns it, so touch detection ignores the
            // size of the overlays.
            HitBounds = new Rectangle(AssetSelected.X, AssetSelected.Y, 300, AssetSelected.Height);

            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            // The stage is cached here because Stage is no longer available when the removal
            // handler needs to unsubscribe from it.
            _stage = Stage;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            // This expects the button to have been on a stage, since _stage is set only by the
            // added handler.
            _stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
            _stage = null;
        }

        protected override void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            base.TouchBeginHandler(sender, touchEvent);
            // Removing before adding keeps a single subscription however many touches begin.
            _stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
            _stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
        }

        private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Any captured touch end on the stage sends a synthetic touch-out with zero positions,
            // so the pressed look is cleared even when the release is outside the button. The
            // handler stays attached until the next touch begin re-adds it or the button leaves
            // the stage.
            DispatchTouchOut(new TouchEventArgs(TouchEventArgs.TouchType.TouchOut, true, true, 0, false, new Ixtarex.Engine.Vector2(), new Ixtarex.Engine.Vector2()));
        }


        /// <summary>
        /// Aligns the label to the selected bitmap's left edge and width, replacing the
        /// constructor's fixed X of 22 and width of 280.
        /// </summary>
        public void RepositionText()
        {
            Textfield.Width = AssetSelected.Width;
            Textfield.X = AssetSelected.X;
            Textfield.Y = AssetBackground.Height * 0.5f;
        }

        public Rectangle HitBounds { get; set; }
        public override Rectangle UpdateLocalBounds()
        {
            return HitBounds;
        }

        protected override void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            // When UseTouchEndAsTap is set, the normal tap is suppressed and TouchEndHandler
            // raises the tap instead, so only one of the two paths fires.
            if (!UseTouchEndAsTap) base.TouchTapHandler(sender, touchEvent);
        }

        protected override void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            base.TouchEndHandler(sender, touchEvent);

            // The original touch-end event arguments are forwarded as the tap, after the base end
            // handling has run.
            if (UseTouchEndAsTap)
                DispatchTouchTap(touchEvent);
        }
    }
}
