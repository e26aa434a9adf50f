/*
 * Shows one champion as a touchable portrait button. The constructor builds a fixed display tree:
 * an empty-slot background, a scaled holder (portrait, star row, borders, element badge with
 * level, selection overlays, debug text) and a separate icon holder for status badges. Assigning
 * ChampionVO runs RefreshData, which copies the record through the property setters and stacks the
 * badges by which ones are visible; a null record turns the item into an empty slot. Portraits
 * load either at once from a bitmap asset or asynchronously through the image loader, with a
 * translucent rectangle shown while no image is ready. Init and Destroy pair the touch
 * subscriptions, and a hold, or a tap when UseTapEvent is on, pushes a preview menu for the
 * current record.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Components;
using UserInterface.Controls.StarComponent;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Inventory;
using UserInterface.Utilities;
using System;
using UserInterface.Assets;
using UserInterface.Config;
using Game;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.Graphics;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Controls.ChampionPortraitItem
{
    public class ChampionPortraitItem : ButtonBase, IFastAccess
    {
        /// <summary>
        /// The fast-access lookup its subclasses fall back to: the portrait keeps no fast member of its
        /// own, so a name goes on to ButtonBase's lookup as it is.
        /// </summary>
        protected static int drh(FastTokenKey fastTokenKey, int level) => dte(fastTokenKey, level);

        #region Members & Properties

        /// <summary>
        /// Unscaled offsets of the empty background from the holder's top-left corner; they are
        /// multiplied by the background's current scale, so at the default HolderScale of 0.765 the
        /// background sits 35 * 0.765 = 26.775 left of the holder.
        /// </summary>
        private const float EMPTY_BG_OFFSET_X = 35;
        private const float EMPTY_BG_OFFSET_Y = 39;

        private bool _useTapEvent;

        /// <summary>
        /// Read by RefreshData; null means the item is shown as an empty slot.
        /// </summary>
        protected Bridges.PlayerProfile.VO.ChampionVO _championVO;
        private bool _isHoldDisabled;
        private bool _isEmpty;
        private bool _isLocked;
        private bool _isLending;
        protected bool _isGrayedOut;
        private bool _isMainSelected;
        private bool _isSelectedIconInverted;
        private string _portrait;
        private Element _element;
        private int _level;
        private int _maxLevel;
        private bool _mobaIconVisible;
        private bool _arenaDefenseIconVisible;
        private bool _guildwarDefenseIconVisible;
        private bool _showLeaderSkillIcon;
        private bool _showDebugName;

        public float IconHolderY;
        /// <summary>
        /// Maps each Element to the asset name of its badge; the constructor fills six entries, and
        /// the Element setter indexes it directly, so an element missing here makes that setter
        /// throw KeyNotFoundException.
        /// </summary>
        protected Dictionary<Element, string> _elementAssets;

        protected TextBase tf_debug;
        protected TextBase tf_level;
        protected BitmapBase mc_mainSelected;
        protected BitmapBase mc_awakenedBorder;
        protected AssetBase mc_awakenedGlow;
        protected BitmapBase mc_elementIndicator;
        protected LinearStarComponent mc_starComponent;
        protected DotThrobber mc_loading;
        protected Sprite mc_loadingPortrait;
        protected ImageLoaderBase mc_portrait;
        protected AssetBase mc_portraitBitmap;
        protected AssetBase mc_border;
        protected AssetBase mc_sagaBorder;
        protected Sprite mc_selected;
        protected BitmapBase mc_lendingChampion;
        protected BitmapBase mc_socialRep;
        protected BitmapBase mc_locked;
        protected BitmapBase mc_leaderSkillIcon;
        protected BitmapBase mc_selectedIcon;
        protected Sprite mc_holder;
        protected BitmapBase mc_mobaIcon;
        protected BitmapBase mc_arenaDefenseIcon;
        protected BitmapBase mc_guildwarDefenseIcon;
        protected BitmapBase mc_starComponentGradient;
        protected BitmapBase mc_emptyBackground;
        protected Sprite mc_IconHolder;

        public Sprite Holder { get { return mc_holder; } }

        /// <summary>
        /// Every assignment reruns RefreshData, even with the same record, so this is also how
        /// callers force a redraw.
        /// </summary>
        public ChampionVO ChampionVO { get { return _championVO; } set { _championVO = value; RefreshData(); } }

        public int UniqueID { get; set; }

        public bool IsHoldDisabled { get { return _isHoldDisabled; } set { _isHoldDisabled = value; } }

        /// <summary>
        /// The setter toggles the whole item between the empty background and the champion display.
        /// </summary>
        public bool IsEmpty
        {
            get { return _isEmpty; }
            set
            {
                _isEmpty = value;
                RefreshEmptyDisplay();
            }
        }

        /// <summary>
        /// The lock badge yields to the lending badge; both setters recompute it from both flags,
        /// so they can be set in either order.
        /// </summary>
        public bool IsLocked
        {
            get { return _isLocked; }
            set
            {
                _isLocked = value;
                mc_locked.Visible = _isLocked && (!_isLending);
            }
        }

        public bool IsLending
        {
            get { return _isLending; }
            set
            {
                _isLending = value;
                mc_lendingChampion.Visible = _isLending;
                mc_locked.Visible = _isLocked && (!_isLending);
            }
        }

        /// <summary>
        /// Desaturate filters the whole item; clearing replaces Filters with an empty array, which
        /// also drops any other filter set on the item.
        /// </summary>
        public bool IsGrayedOut
        {
            get { return _isGrayedOut; }
            set
            {
                _isGrayedOut = value;

                if (_isGrayedOut)
                    Colorize.Desaturate( this );
                else
                    Filters = new Filter[] { };
            }
        }

        public bool UseMobaStat { get; set; }

        /// <summary>
        /// No backing field: the visibility of the dark selection overlay is the state itself.
        /// </summary>
        public bool IsSelected
        {
            get { return mc_selected.Visible; }
            set { mc_selected.Visible = value; }
        }
        
        /// <summary>
        /// Shows the frame above and below the portrait and picks which icon the selection overlay
        /// shows.
        /// </summary>
        public bool IsMainSelected
        {
            get { return _isMainSelected; }
            set
            {
                _isMainSelected = value;
                mc_mainSelected.Visible = _isMainSelected;

                RefreshSelectedIconDisplay();
            }
        }

        /// <summary>
        /// Swaps which of the two icons goes with the main-selected state; see
        /// RefreshSelectedIconDisplay.
        /// </summary>
        public bool IsSelectedIconInverted
        {
            get { return _isSelectedIconInverted; }
            set
            {
                _isSelectedIconInverted = value;

                RefreshSelectedIconDisplay();
            }
        }

        /// <summary>
        /// An unchanged name returns early so no reload starts; otherwise the old bitmap data is
        /// cleared first so the previous face is not shown while the new one loads, and
        /// LoadPortrait starts without being awaited.
        /// </summary>
        public string Portrait
        {
            get { return _portrait; }
            set
            {
                if (_portrait == value)
                    return;

                mc_portrait.Bitmap.BitmapData = null;

                _portrait = value;
                LoadPortrait();
            }
        }

        public Element Element
        {
            get { return _element; }
            set
            {
                _element = value;

                // The badge image comes from _elementAssets, filled in the constructor.
                mc_elementIndicator.Img = _elementAssets[_element];
            }
        }

        public int Star
        {
            get { return mc_starComponent.Tier; }
            set { mc_starComponent.Tier = value; }
        }

        /// <summary>
        /// Reads 2 whatever is assigned; writes are discarded, so the constructor's EmptyStar = 0
        /// changes nothing.
        /// </summary>
        public int EmptyStar
        {
            get { return 2; }
            set { }
        }

        /// <summary>
        /// Only the level text is refreshed; MaxLevel is stored but not drawn.
        /// </summary>
        public int Level
        {
            get { return _level; }
            set
            {
                _level = value;

                RefreshLevelDisplay();
            }
        }

        public int MaxLevel
        {
            get { return _maxLevel; }
            set { _maxLevel = value; }
        }

        /// <summary>
        /// Scales the holder, the icon holder and the empty background together so badges and
        /// backdrop stay aligned with the portrait, then re-anchors the background with the scaled
        /// offsets; the getter reports the holder's X scale.
        /// </summary>
        public float HolderScale
        {
            get { return mc_holder.ScaleX; }
            set
            {
                mc_holder.ScaleX =
                mc_holder.ScaleY =
                mc_IconHolder.ScaleX =
                mc_IconHolder.ScaleY =
                mc_emptyBackground.ScaleX =
                mc_emptyBackground.ScaleY = value;

                mc_emptyBackground.X = mc_holder.X - EMPTY_BG_OFFSET_X * mc_emptyBackground.ScaleX;
                mc_emptyBackground.Y = mc_holder.Y - EMPTY_BG_OFFSET_Y * mc_emptyBackground.ScaleY;
            }
        }

        public bool MobaIconVisible
        {
            get { return _mobaIconVisible; }
            set
            {
                _mobaIconVisible = value;
                mc_mobaIcon.Visible = value;
            }
        }

        /// <summary>
        /// Both the stored flag and the icon need ShowArenaDefenseIcon at the moment of setting;
        /// changing ShowArenaDefenseIcon later has no effect until this setter runs again, as
        /// RefreshData does.
        /// </summary>
        public bool ArenaDefenseIconVisible
        {
            get { return _arenaDefenseIconVisible; }
            set
            {
                _arenaDefenseIconVisible = value && ShowArenaDefenseIcon;
                mc_arenaDefenseIcon.Visible = value && ShowArenaDefenseIcon;
            }
        }

        /// <summary>
        /// Same rule as the arena icon: the flag is stored only when ShowGuildwarDefenseIcon is
        /// already on.
        /// </summary>
        public bool GuildwarDefenseIconVisible
        {
            get { return _guildwarDefenseIconVisible; }
            set
            {
                _guildwarDefenseIconVisible = value && ShowGuildwarDefenseIcon;
                mc_guildwarDefenseIcon.Visible = _guildwarDefenseIconVisible;
            }
        }

        public bool ShowArenaDefenseIcon { get; set; }

        public bool ShowGuildwarDefenseIcon { get; set; }

        public bool SocialRepVisible
        {
            get
            {
                return mc_socialRep.Visible;
            }
            set
            {
                mc_socialRep.Visible = value;
            }
        }

        /// <summary>
        /// The icon also needs a record with a leader skill; with no record the null-conditional
        /// yields null, which is not true, so it stays hidden.
        /// </summary>
        public bool ShowLeaderSkillIcon
        {
            get { return _showLeaderSkillIcon; }
            set { _showLeaderSkillIcon = value; mc_leaderSkillIcon.Visible = value && ChampionVO?.HasLeaderSkill == true; }
        }

        /// <summary>
        /// The getter adds a check that the root profile is a developer, but the setter writes the
        /// raw value straight to the debug text's visibility; RefreshEmptyDisplay is where the
        /// checked getter is applied.
        /// </summary>
        public bool ShowDebugName { get { return _showDebugName && Root?.Profile.IsDeveloper == true; } set { _showDebugName = tf_debug.Visible = value; } }

        public bool UseBitmapBase { get; set; }

        /// <summary>
        /// Used only on the bitmap path of LoadPortrait, set as the asset's native scale before
        /// loading.
        /// </summary>
        public float NativeBitmapScale = 1f;

        /// <summary>
        /// Field initializers run before the constructor body, so these 210 values size both
        /// portrait displays and the loading rectangle; later changes only affect the size
        /// LoadPortrait forces on the bitmap.
        /// </summary>
        public int BitmapWidth = 210;

        public int BitmapHeight = 210;

        public bool UseTapEvent { get { return _useTapEvent; } set { _useTapEvent = value; } }

        /// <summary>
        /// Returned by UpdateLocalBounds; set from the border's bounds in the constructor and in
        /// OffsetContent.
        /// </summary>
        public Rectangle BoundsRect { get; protected set; }

        public Sprite IconHolder { get { return mc_IconHolder; } }

        /// <summary>
        /// The menu type pushed on hold; subclasses or callers can swap in another preview.
        /// </summary>
        public Type ChampionPreviewType { get; set; } = typeof(ChampionPreview);

        /// <summary>
        /// These accessors expose child displays to callers; only StarAsset accepts a new value,
        /// the others ignore writes.
        /// </summary>
        public BitmapBase StarComponentGradientAsset {get { return mc_starComponentGradient; } set { } }

        public LinearStarComponent StarAsset { get { return mc_starComponent; } set { mc_starComponent = value; } }

        public Sprite ElementAsset { get { return mc_elementIndicator; } set { } }

        public Sprite PortraitAsset { get { return mc_portrait; } set { } }

        public BitmapBase MobaIconAsset { get { return mc_mobaIcon; } set { } }

        public BitmapBase ArenaDefenseIconAsset { get { return mc_arenaDefenseIcon; } set { } }

        #endregion

        /// <summary>
        /// Children are drawn in the order added, so the background is lowest, the holder above it
        /// and the icon holder on top; inside the holder the border is added after the portrait so
        /// the frame overlays the image.
        /// </summary>
        public ChampionPortraitItem()
        {
            _useTapEvent = false;

            _elementAssets = new Dictionary<Element, string>();
            _elementAssets[Element.Dark] = uiHeroPortrait.portrait_element_dark;
            _elementAssets[Element.Fire] = uiHeroPortrait.portrait_element_fire;
            _elementAssets[Element.Light] = uiHeroPortrait.portrait_element_light;
            _elementAssets[Element.Nature] = uiHeroPortrait.portrait_element_nature;
            _elementAssets[Element.Water] = uiHeroPortrait.portrait_element_water;
            _elementAssets[Element.Neutral] = uiHeroPortrait.portrait_element_neutral;

            mc_emptyBackground = new BitmapBase(uiHeroPortrait.portrait_empty);
            mc_emptyBackground.Name = "mc_emptyBackground";
            AddChild(mc_emptyBackground);

            mc_holder = new Sprite();
            mc_holder.Name = "mc_holder";
            AddChild(mc_holder);

            // Two portrait displays share the same spot: the bitmap version stays hidden until the
            // bitmap path of LoadPortrait succeeds, while the loader is used otherwise.
            mc_portraitBitmap = new AssetBase(BitmapWidth, BitmapHeight, true);
            mc_portraitBitmap.Name = "mc_portraitBitmap";
            mc_portraitBitmap.X = 17;
            mc_portraitBitmap.Y = 17;
            mc_portraitBitmap.Visible = false;
            mc_holder.AddChild(mc_portraitBitmap);

            mc_portrait = new ImageLoaderBase(new Rectangle(0, 0, BitmapWidth, BitmapHeight));
            mc_portrait.Name = "mc_portrait";
            mc_portrait.X = 17;
            mc_portrait.Y = 17;
            mc_holder.AddChild(mc_portrait);

            // A 60% opaque rectangle over the portrait, shown by DisplayLoading while no image is
            // ready.
            mc_loadingPortrait = Draw.DrawRectangle(BitmapWidth, BitmapHeight);
            mc_loadingPortrait.Name = "mc_loadingPortrait";
            mc_loadingPortrait.X = mc_portrait.X;
            mc_loadingPortrait.Y = mc_portrait.Y;
            mc_loadingPortrait.Alpha = 0.6f;
            mc_holder.AddChild(mc_loadingPortrait);

            mc_starComponentGradient = new BitmapBase(uiHeroPortrait.portrait_gradient);
            mc_starComponentGradient.Name = "mc_starComponentGradient";
            mc_starComponentGradient.X = 17f;
            mc_starComponentGradient.Y = 190f;
            mc_holder.AddChild(mc_starComponentGradient);

            mc_starComponent = new LinearStarComponent(28f, false, true);
            mc_starComponent.Name = "mc_starComponent";
            mc_starComponent.X = 37;
            mc_starComponent.Y = 222;
            mc_starComponent.ScaleX = 0.9f;
            mc_starComponent.ScaleY = 0.9f;
            // Later overwritten by Star = 1 at the end of the constructor.
            mc_starComponent.Tier = 6;
            mc_holder.AddChild(mc_starComponent);

            mc_border = new AssetBase(uiHeroPortrait.portrait_bg);
            mc_border.Name = "mc_border";
            mc_holder.AddChild(mc_border);

            mc_awakenedBorder = new BitmapBase(uiHeroPortrait.portrait_bg_awaken);
            mc_awakenedBorder.Name = "mc_awakenedBorder";
            mc_awakenedBorder.Visible = false;
            mc_holder.AddChild(mc_awakenedBorder);

            // The glow is a child of the awakened border, so it shows and hides with it and
            // extends outside the border.
            mc_awakenedGlow = new AssetBase(uiHeroPortrait.portrait_bg_awaken_glow);
            mc_awakenedGlow.Name = "mc_glow";
            mc_awakenedGlow.X = -41f;
            mc_awakenedGlow.Y = -40f;
            mc_awakenedBorder.AddChild(mc_awakenedGlow);

            mc_elementIndicator = new BitmapBase(uiHeroPortrait.portrait_element);
            mc_elementIndicator.Name = "mc_elementIndicator";
            mc_elementIndicator.X = 185;
            mc_elementIndicator.Y = 197;
            mc_holder.AddChild(mc_elementIndicator);

            // Child of the element badge, so the level number moves with the badge.
            tf_level = new TextBase();
            tf_level.Name = "tf_level";
            tf_level.X = -20;
            tf_level.Y = 28;
            tf_level.Width = 92;
            tf_level.FontName = "LatinTitle";
            tf_level.FontSize = 55;
            tf_level.TextColor = 0xEAECF6u;
            tf_level.Align = TextFormatAlign.CENTER;
            tf_level.UseDefaultShadow = false;
            mc_elementIndicator.AddChild(tf_level);

            mc_mainSelected = new BitmapBase(uiHeroPortrait.portrait_selected);
            mc_mainSelected.Name = "mc_mainSelected";
            mc_mainSelected.X = -22f;
            mc_mainSelected.Y = -33f;
            mc_mainSelected.Visible = false;
            mc_holder.AddChild(mc_mainSelected);

            // A second copy of the selection frame 269 below the first; as a child of
            // mc_mainSelected it toggles together with it.
            var bottomBitmap = new BitmapBase(uiHeroPortrait.portrait_selected);
            bottomBitmap.Name = "bottomBitmap";
            bottomBitmap.Y = 269f;
            mc_mainSelected.AddChild(bottomBitmap);

            mc_selected = new Sprite();
            mc_selected.Name = "mc_selected";
            mc_holder.AddChild(mc_selected);

            // The overlay is the only child of mc_selected at this point, so the icon below is
            // centred on the 241 by 255 overlay.
            var _selectedOverlay = Draw.DrawRectangle(241, 255, 0x282A35u);
            _selectedOverlay.Name = "selectedOverlay";
            _selectedOverlay.Alpha = 0.85f;
            mc_selected.AddChild(_selectedOverlay);

            mc_selectedIcon = new BitmapBase(uiHeroPortrait.icon_portrait_selection);
            mc_selectedIcon.Name = "mc_selectedIcon";
            mc_selectedIcon.ScaleX = 1.4f;
            mc_selectedIcon.ScaleY = 1.4f;
            mc_selectedIcon.Center();
            mc_selectedIcon.X = mc_selected.Width * 0.5f;
            mc_selectedIcon.Y = mc_selected.Height * 0.5f;
            mc_selected.AddChild(mc_selectedIcon);

            // A sibling of the holder rather than a child, so badges draw above the portrait and
            // can be hidden separately for empty slots; all badges start near (-17, -20) and
            // RefreshData spreads them out.
            mc_IconHolder = new Sprite();
            mc_IconHolder.Name = "mc_IconHolder";
            AddChild(mc_IconHolder);

            mc_locked = new BitmapBase(menuHeroInventory.icon_lock);
            mc_locked.Name = "mc_locked";
            mc_locked.X = -17;
            mc_locked.Y = -20;
            mc_locked.ScaleX = mc_locked.ScaleY = 1.5f;
            mc_locked.Visible = false;
            mc_IconHolder.AddChild(mc_locked);

            mc_lendingChampion = new BitmapBase(menuHeroInventory.icon_sharedChampion);
            mc_lendingChampion.Name = "mc_lendingChampion";
            mc_lendingChampion.X = -19;
            mc_lendingChampion.Y = -20;
            mc_lendingChampion.ScaleX = mc_lendingChampion.ScaleY = 1.5f;
            mc_lendingChampion.Visible = false;
            mc_IconHolder.AddChild(mc_lendingChampion);

            mc_socialRep = new BitmapBase(menuHeroInventory.icon_socialHub_champion);
            mc_socialRep.Name = "mc_socialRep";
            mc_socialRep.X = -17;
            mc_socialRep.Y = -20;
            mc_socialRep.ScaleX = mc_socialRep.ScaleY = 1.5f;
            mc_socialRep.Visible = false;
            mc_IconHolder.AddChild(mc_socialRep);

            mc_mobaIcon = new BitmapBase(menuHeroInventory.icon_moba);
            mc_mobaIcon.Name = "mc_mobaIcon";
            mc_mobaIcon.X = -17;
            mc_mobaIcon.Y = -20;
            mc_mobaIcon.ScaleX = 1.5f;
            mc_mobaIcon.ScaleY = 1.5f;
            mc_mobaIcon.Visible = false;
            mc_IconHolder.AddChild(mc_mobaIcon);

            mc_arenaDefenseIcon = new BitmapBase(menuHeroInventory.icon_arenaChampion);
            mc_arenaDefenseIcon.Name = "mc_arenaDefenseIcon";
            mc_arenaDefenseIcon.X = -5;
            mc_arenaDefenseIcon.Y = -20;
            mc_arenaDefenseIcon.ScaleX = 1.5f;
            mc_arenaDefenseIcon.ScaleY = 1.5f;
            mc_arenaDefenseIcon.Visible = false;
            mc_IconHolder.AddChild(mc_arenaDefenseIcon);

            mc_guildwarDefenseIcon = new BitmapBase(menuHeroInventory.icon_guildDefense);
            mc_guildwarDefenseIcon.Name = "mc_guildwarDefenseIcon";
            mc_guildwarDefenseIcon.X = -5;
            mc_guildwarDefenseIcon.Y = -20;
            mc_guildwarDefenseIcon.ScaleX = 1.5f;
            mc_guildwarDefenseIcon.ScaleY = 1.5f;
            mc_guildwarDefenseIcon.Visible = false;
            mc_IconHolder.AddChild(mc_guildwarDefenseIcon);

            mc_leaderSkillIcon = new BitmapBase(menuTeamSelection.icon_btn_leader);
            mc_leaderSkillIcon.Name = "mc_leaderSkillIcon";
            mc_leaderSkillIcon.X = -17;
            mc_leaderSkillIcon.Y = -20;
            mc_leaderSkillIcon.Visible = false;
            mc_IconHolder.AddChild(mc_leaderSkillIcon);

            tf_debug = new TextBase();
            tf_debug.Name = "tf_debug";
            tf_debug.X = 15;
            tf_debug.Y = 0;
            tf_debug.FontName = "Roboto";
            tf_debug.FontSize = 30;
            tf_debug.TextColor = 0xEAECF6u;
            tf_debug.Width = 210;
            tf_debug.Height = 240;
            tf_debug.Multiline = true;
            tf_debug.AntiSpillType = AntiSpillType.CLIP;
            mc_holder.AddChild(tf_debug);

            // Shifts both holders up and left by half the border size so the portrait is centred
            // on the item's origin; a border 260 wide gives X = -130.
            mc_holder.X = mc_IconHolder.X = mc_border.Width * -0.5f;
            mc_holder.Y = mc_IconHolder.Y = IconHolderY = mc_border.Height * -0.5f;

            // Placed once the holder's position is known; HolderScale below repeats this at its
            // new scale.
            mc_emptyBackground.X = mc_holder.X - EMPTY_BG_OFFSET_X * mc_emptyBackground.ScaleX;
            mc_emptyBackground.Y = mc_holder.Y - EMPTY_BG_OFFSET_Y * mc_emptyBackground.ScaleY;

            // Added last, so it draws over everything in the holder.
            mc_sagaBorder = new AssetBase(menuSaga.saga_frame_portrait);
            mc_sagaBorder.Name = "mc_sagaBorder";
            mc_sagaBorder.X = -45;
            mc_sagaBorder.Y = -42;
            mc_sagaBorder.Visible = false;
            mc_holder.AddChild(mc_sagaBorder);

            // Runs the setters' display logic to reach a known initial state; HolderScale goes
            // last before the bounds so they are measured at the scaled size.
            Star = 1;
            EmptyStar = 0;
            ShowDebugName = false;
            IsMainSelected = false;
            IsSelected = false;
            HolderScale = 0.765f;

            // Hit area and bounds both come from the border in item space, so touches on badges or
            // glow outside the border do not count.
            HitRect = mc_border.GetBounds(this);
            BoundsRect = mc_border.GetBounds(this);
        }

        #region BaseClass Implementation on Init/Destroy

        /// <summary>
        /// Reapplies the empty state on entry because the debug-name check depends on Root, which
        /// the constructor cannot use.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            RefreshEmptyDisplay();

            // Only an empty string triggers the default portrait; a portrait that was never set is
            // null and is left as is.
            if (Portrait == "")
                Portrait = Assets._loaded.portrait_default;

            // Destroy removes exactly these two handlers, keeping subscriptions balanced across
            // repeated Init and Destroy.
            TouchHold += TouchHoldHandler;
            TouchTap += TouchTapHandler;
        }

        protected override void Destroy()
        {
            base.Destroy();

            // Clears any desaturation left by IsGrayedOut.
            this.Filters = new Filter[] { };

            TouchHold -= TouchHoldHandler;
            TouchTap -= TouchTapHandler;
        }

        /// <summary>
        /// Returns the stored border rectangle instead of measuring children, so overlays, glow and
        /// badges do not enlarge the layout bounds.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return BoundsRect;
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// Finds the root manager by name on the stage; nothing happens without a root, while
        /// holding is disabled, or when there is no record, otherwise a preview of the record is
        /// pushed with the current UseMobaStat choice.
        /// </summary>
        protected virtual void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
        {
            var root = (RootManager)Stage.GetChildByName(Global.RootName);

            if (root == null || _isHoldDisabled || ChampionVO == null)
                return;

            root.MenuStack.Push(ChampionPreviewType, new ChampionPreviewParams(ChampionVO, UseMobaStat));
        }

        /// <summary>
        /// Taps reuse the hold path only when enabled, so the same checks and preview apply.
        /// </summary>
        protected virtual void TouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_useTapEvent)
                TouchHoldHandler(sender, touchEvent);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// An empty slot shows only the background and hides the debug text; a filled one shows
        /// both holders and lets the developer-checked ShowDebugName decide the debug text.
        /// </summary>
        protected virtual void RefreshEmptyDisplay()
        {
            if (_isEmpty)
            {
                mc_emptyBackground.Visible = true;
                mc_holder.Visible = 
                mc_IconHolder.Visible = false;
                tf_debug.Visible = false;
            }
            else
            {
                mc_emptyBackground.Visible = false;
                mc_holder.Visible = 
                mc_IconHolder.Visible = true;
                tf_debug.Visible = ShowDebugName;
            }
        }

        protected virtual void RefreshLevelDisplay()
        {
            tf_level.Text = _level.ToString();
        }

        /// <summary>
        /// async void, so callers cannot wait for the image. The bitmap path checks the asset under
        /// the "_loaded/" prefix and either loads it at once or falls back to the loading rectangle
        /// and the debug name, which RefreshData sets to the hero ID.
        /// </summary>
        public async void LoadPortrait()
        {
            if (UseBitmapBase)
            {
                if (!mc_portraitBitmap.Exists("_loaded/" + _portrait))
                {
                    ShowDebugName = true;
                    DisplayLoading(true);
                }
                else
                {
                    ShowDebugName = false;
                    DisplayLoading(false);

                    // Native scale is set before loading, then the displayed size is forced to
                    // BitmapWidth by BitmapHeight.
                    mc_portraitBitmap.NativeScale = NativeBitmapScale;
                    mc_portraitBitmap.LoadBitmap("_loaded/" + _portrait);
                    mc_portraitBitmap.Width = BitmapWidth;
                    mc_portraitBitmap.Height = BitmapHeight;
                    mc_portraitBitmap.Visible = true;
                }
            }
            else
            {
                // The loader path awaits the load, then shows or hides the loading rectangle and
                // debug name by the result.
                ImageLoadingResult loadingResult = await mc_portrait.Load(_portrait);

                if (loadingResult.Success)
                {
                    ShowDebugName = false;
                    DisplayLoading(false);
                }
                else
                {
                    ShowDebugName = true;
                    DisplayLoading(true);
                }
            }
        }

        /// <summary>
        /// Moves both holders horizontally from the centred position by offset, leaving Y alone,
        /// then re-measures hit area and bounds from the border so touches follow the new position.
        /// </summary>
        public virtual void OffsetContent(float offset = 0)
        {
            mc_holder.X = mc_IconHolder.X = mc_border.Width * -0.5f + offset;

            HitRect = mc_border.GetBounds(this);
            BoundsRect = mc_border.GetBounds(this);
        }

        /// <summary>
        /// With no record the item becomes an empty slot and returns, leaving every other display
        /// as it was.
        /// </summary>
        protected virtual void RefreshData()
        {
            if (_championVO == null)
            {
                IsEmpty = true;
                return;
            }

            // Reset to the base position because the leader-skill and social shifts below add 55
            // each time, which would pile up over repeated refreshes.
            mc_locked.Y = -20f;

            tf_debug.Text = _championVO.HeroID;

            IsEmpty = false;
            UniqueID = _championVO.UniqueID;
            Element = _championVO.Element;
            Portrait = _championVO.Portrait;
            Star = _championVO.DisplayStar;
            // Fields are written directly and the text refreshed once, giving the same result as
            // the Level setter.
            _level = _championVO.DisplayLevel;
            _maxLevel = _championVO.MaxLevel;
            RefreshLevelDisplay();

            MobaIconVisible = _championVO.IsMOBACompatible;
            SocialRepVisible = _championVO.IsRep;
            // Also hidden for rep champions; setting IsLocked or IsLending later recomputes it
            // without this rep check.
            mc_locked.Visible = IsLocked && (!IsLending) && (!_championVO.IsRep);
            mc_leaderSkillIcon.Visible = _championVO.HasLeaderSkill && ShowLeaderSkillIcon;

            // The social badge moves to the second slot, 40, when the lending badge holds the top
            // slot at -20.
            mc_socialRep.Y = mc_lendingChampion.Visible ? 40 : -20;
            ArenaDefenseIconVisible = ShowArenaDefenseIcon && _championVO.IsArenaDefenseMember;
            GuildwarDefenseIconVisible = ShowGuildwarDefenseIcon && _championVO.IsGuildwarDefenseMember;

            // Stacks the moba badge under whatever is above it: with lending and social both shown
            // they take -20 and 40, so moba goes to 100.
            if (mc_locked.Visible)
                mc_mobaIcon.Y = 30;
            else if (mc_lendingChampion.Visible)
                mc_mobaIcon.Y = mc_socialRep.Visible ? 100 : 30;
            else
                mc_mobaIcon.Y = mc_socialRep.Visible ? 40 : -20;

            // The leader icon takes the top slot, so social and moba badges drop by 60 and the
            // lock by 55; a social badge alone also pushes the lock down.
            if (mc_leaderSkillIcon.Visible)
            {
                mc_socialRep.Y += 60;
                mc_mobaIcon.Y += 60;
                mc_locked.Y += 55;
            }
            else if (SocialRepVisible)
            {
                mc_locked.Y += 55;
            }

            // The arena badge moves to a second column at 35 when any left-column badge shows; the
            // guild war badge sits 55 further right only when the arena badge is visible, e.g. 35
            // and 90.
            mc_arenaDefenseIcon.X = mc_lendingChampion.Visible || MobaIconVisible || SocialRepVisible || mc_locked.Visible || mc_leaderSkillIcon.Visible || mc_socialRep.Visible ? 35 : -5;
            mc_guildwarDefenseIcon.X = mc_arenaDefenseIcon.Visible ? mc_arenaDefenseIcon.X + 55f : mc_arenaDefenseIcon.X;

            // The saga frame showed for one saga that the game's sagas (Normal, Outer, Queen) do
            // not hold, so every portrait hides it.
            switch (_championVO.Saga)
            {
                default:
                    mc_sagaBorder.Visible = false;
                    break;
            }

            // Awakened takes precedence over weak, and both decide the star style as well as the
            // awakened border.
            if (_championVO.Awakened)
            {
                mc_awakenedBorder.Visible = true;
                mc_starComponent.Type = StarType.Awakened;
            }
            else if (_championVO.IsWeak)
            {
                mc_awakenedBorder.Visible = false;
                mc_starComponent.Type = StarType.Weak;
            }
            else
            {
                mc_awakenedBorder.Visible = false;
                mc_starComponent.Type = StarType.Regular;
            }
        }

        /// <summary>
        /// Acts as an exclusive or: the power-up icon shows when exactly one of main-selected and
        /// inverted is on, the plain selection icon when both or neither are.
        /// </summary>
        private void RefreshSelectedIconDisplay()
        {
            if ((_isMainSelected && !IsSelectedIconInverted) ||
                (!_isMainSelected && IsSelectedIconInverted))
            {
                mc_selectedIcon.Img = uiHeroPortrait.icon_portrait_powerup;
            }
            else
            {
                mc_selectedIcon.Img = uiHeroPortrait.icon_portrait_selection;
            }
        }

        /// <summary>
        /// Shows or hides the translucent rectangle over the portrait while an image is missing.
        /// </summary>
        private void DisplayLoading(bool visible)
        {
            mc_loadingPortrait.Visible = visible;
        }

        #endregion
    }
}
