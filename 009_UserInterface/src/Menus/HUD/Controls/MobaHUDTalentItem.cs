/*
 * Displays one talent choice in the MOBA HUD: a frame, a selection highlight, a scaled skill icon
 * under a top frame, and a description line. RefreshData stores the talent, sets its name text,
 * and reloads the icon only when the icon path changed. LoadSkillIcon swaps in a fresh image
 * loader and tints it with a gradient map chosen by the talent's element. RefreshDisplay mirrors
 * the layout for even rows so the icons alternate sides.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Anim;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Utilities;
using TextColors = UserInterface.Config.TextColors;
using Ixtarex.Engine.UI.Flash.Filters;
using Math = System.Math;
using UserInterface.Managers;

namespace UserInterface.Menus.HUD.Controls
{
    public class MobaHUDTalentItem : ButtonBase
    {
		#region Private Members
		
        /// <summary>
        /// Measured once in the constructor, before any RefreshDisplay flip, and returned by
        /// UpdateLocalBounds. Later mirroring therefore never changes the reported bounds.
        /// </summary>
        private Rectangle _boundRect;

        private MOBATalent _talent;

        private AssetBase mc_background;        
        private Sprite mc_iconHolder;        
        private AssetBase mc_foreground;        
        /// <summary>
        /// Replaced by every LoadSkillIcon call, so AssetSkillIcon may return a different object
        /// after a reload.
        /// </summary>
        private ImageLoaderBase mc_skillIcon;
        private AssetBase mc_selected;        
	    private TextBase tf_desc;

        #endregion

        #region Properties

        public MOBATalent Talent
        {
            get { return _talent; }
        }

        public bool IsSelected
        {
            get { return mc_selected.Visible; }
            set { mc_selected.Visible = value; }
        }

        public Sprite AssetIconHolder
        {
            get { return mc_iconHolder; }
        }

        public Sprite AssetSkillIcon
        {
            get { return mc_skillIcon; }
        }

        #endregion

        #region Constructors

        public MobaHUDTalentItem()
        {
            mc_background = new AssetBase(Assets.menuHUDmoba.hudmoba_frame_skillChoice) {Name = "mc_background"};
            mc_content.AddChild(mc_background);

            mc_selected = new AssetBase(Assets.menuHUDmoba.hudmoba_frame_skillChoice_selected) {Name = "mc_selected"};
            mc_content.AddChild(mc_selected);

            mc_iconHolder = new Sprite { Name = "mc_iconHolder", X = 0f, Y = 60, ScaleX = 0.65f, ScaleY = 0.65f };
            mc_content.AddChild(mc_iconHolder);

            // An offset of -86, about half of 175, centres the loader on the icon holder's origin.
            mc_skillIcon = new ImageLoaderBase(0, 0, 175, 175) { Name = "mc_skillIcon", X = -86, Y = -86 };
            mc_iconHolder.AddChild(mc_skillIcon);

            mc_foreground = new AssetBase(Assets.menuHUD.hud_skill_top) { Name = "mc_foreground", X = -105, Y = -104 };
            mc_iconHolder.AddChild(mc_foreground);

            tf_desc = new TextBase
            {
                Name = "tf_desc",
                Text = "",
                FontName = "Roboto",
                FontSize = 26,
                TextColor = 0xEAECF6u,
                Filters = TextColors.LightBlueShadowLarge,
                Y = -2,
                Width = 400,
                Height = mc_background.Height,
				MaxLines = 3,
                AntiSpillType = AntiSpillType.None
            };
            mc_content.AddChild(tf_desc);

            // On iOS only, the background is set as the object to colour-filter.
            if (GameApplication.Instance.PlatformId == PlatformId.iOS)
                ObjectToColorFilter = mc_background;

            // Later layout changes in RefreshDisplay leave this rectangle unchanged.
            _boundRect = mc_background.GetBounds(mc_content);
        }

        #endregion

        #region Methods

	    /// <summary>
	    /// Because this is async void, callers cannot await it. The text updates at once, while the
	    /// icon may finish loading after the method returns.
	    /// </summary>
	    public async void RefreshData(MOBATalent talent)
	    {
            _talent = talent;

		    tf_desc.StringID = _talent.TalentName;

		    // Skips the reload when the current loader already has this talent's icon path.
		    if(mc_skillIcon.Path != talent.IconPath)
		    {  
                await LoadSkillIcon();
            }
        }

	    public void RefreshDisplay(bool isEven)
	    {
            if (isEven)
            {
                // Mirrors the frame through a negative width and shifts X so it still covers 0 to
                // width. For example, width 300 gives X 300 and Width -300. Because Math.Abs is
                // used, calling this again gives the same result.
                mc_background.X = Math.Abs(mc_background.Width);
                mc_background.Width = -mc_background.X;

                mc_selected.X = Math.Abs(mc_selected.Width);
                mc_selected.Width = -mc_selected.X;
                // In both layouts the highlight is offset 20 left and 27 up from the frame.
                mc_selected.X -= 20;
                mc_selected.Y = -27;

                tf_desc.Align = TextFormatAlign.Right;
                tf_desc.X = 20;

                // After the flip the background spans from 0 to its positive width, so this puts
                // the icon at the far edge, on the opposite side from odd rows.
                mc_iconHolder.X = Math.Abs(mc_background.Width);
            }
            else
            {
                // Undoes the even-row mirroring: X returns to 0 and the width becomes positive
                // again.
                mc_background.X = 0;
                mc_background.Width = Math.Abs(mc_background.Width);

                mc_selected.X = 0;
                mc_selected.Width = Math.Abs(mc_selected.Width);
                mc_selected.X -= 20;
                mc_selected.Y = -27;

                tf_desc.Align = TextFormatAlign.Left;
                tf_desc.X = 90;

                mc_iconHolder.X = 0;
            }
        }

        /// <summary>
        /// Reads _talent, so RefreshData must have set a talent before this is called.
        /// </summary>
        public async System.Threading.Tasks.Task LoadSkillIcon()
        {
            //Save a ref to the old mc until the new one has loaded otherwise we could get a "one frame black flash"
            DisplayObject oldIconLoader = mc_skillIcon;
            mc_skillIcon = new ImageLoaderBase(0, 0, 175, 175) { Name = "mc_skillIcon", X = -86, Y = -86 };
            // Index 1 places the new loader above the old icon but below the top frame, so the
            // frame stays in front while both icons exist.
            mc_iconHolder.AddChildAt(mc_skillIcon, 1);
            var imgResult = await mc_skillIcon.Load(_talent.IconPath);
            if (!imgResult.Success)
                await mc_skillIcon.Load("skills/critter/critter_skillUp.png");

            mc_skillIcon.CacheAsBitmap = true;
            mc_skillIcon.Filters = new Filter[] { };
            // Remove Old MC after the new one is ready
            if (oldIconLoader != null && oldIconLoader.Parent != null)
                oldIconLoader.Parent.RemoveChild(oldIconLoader);
            // Element.None gets no tint at all. Any other element without a listed case keeps the
            // gradientMap_none path.
            if (_talent.Element != Element.None)
            {
                var bitmapPath = Assets.commonMisc.gradientMap_none;
                switch(_talent.Element)
                {
                    case Element.Dark: bitmapPath = Assets.commonMisc.gradientMap_dark; break;
                    case Element.Fire: bitmapPath = Assets.commonMisc.gradientMap_fire; break;
                    case Element.Light: bitmapPath = Assets.commonMisc.gradientMap_light; break;
                    case Element.Nature: bitmapPath = Assets.commonMisc.gradientMap_nature; break;
                    case Element.Water: bitmapPath = Assets.commonMisc.gradientMap_water; break;
                }
                var colorMap = new BitmapBase(bitmapPath);
                // The gradient bitmap recolours the icon through a colour-map filter.
                mc_skillIcon.Filters = new Filter[] { new ColorMapFilter(colorMap.Bitmap.BitmapData) };
            }
            else
                mc_skillIcon.Filters = new Filter[] { };
        }
        #endregion

        /// <summary>
        /// Returns the fixed rectangle instead of measuring the current children.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return _boundRect;
        }
    }
}
