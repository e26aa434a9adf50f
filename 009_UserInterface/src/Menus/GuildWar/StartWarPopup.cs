/*
 * Shows a full-screen guild war announcement: the player's guild banner and the opponent's banner
 * meet around a VS icon with particle effects, and an OK button closes it. Init builds every
 * display object with placeholder text and the banners hidden, and suspends notifications under
 * the popup's Name. Show fills in the real guild and opponent data and then shows the popup.
 * PlayAnimation starts a chain of delayed tween callbacks: a one-shot VFX, then the banner
 * slide-in, then the button reveal. Hide and Destroy resume notifications under the same Name, and
 * Destroy kills the delayed callbacks that carry this popup as their cancelation token.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using Newtonsoft.Json.Linq;
using Game;
using System.Collections.Generic;
using UserInterface.Assets;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.GuildWar
{
    class StartWarPopup : PopUpMenu, IVFXPlayable
    {
        /// <summary>
        /// Milliseconds from PlaySignature1 to PlayBanner. With the default of 2000 and the 80 ms
        /// delay in PlayAnimation, the banners start about 2080 ms after PlayAnimation is called.
        /// </summary>
        public int _DELAY_FOR_BANNER_ { get; set; } = 2000;

        /// <summary>
        /// Exposes the OK button so callers can reach it. The private setter replaces btn_confirm
        /// itself, so listeners registered on the old button stay on that button.
        /// </summary>
        public SimpleButton CloseButton
        {
            get { return btn_confirm; }
            private set { btn_confirm = value; }
        }

        //CONTAINERS

        WorldDisplay mc_vfxHolder = new WorldDisplay();
        /// <summary>
        /// Holds the instances created by PlayVFX so that ReleaseVFX can return them to the
        /// manager. After each PlayVFX call that finds a manager, it holds one entry.
        /// </summary>
        List<VFX> list_vfxInstances = new List<VFX>();

        Sprite mc_btnHolder;
        SimpleButton btn_confirm;
        Sprite mc_bannerHolder;

        Sprite mc_guildHolder;
        TextBase tf_guilsAlias;
        TextBase tf_guildName;
        TextBase tf_guildLevel;

        Sprite mc_opponentHolder;
        TextBase tf_opponentGuilsAlias;
        TextBase tf_opponentGuildName;
        TextBase tf_opponentGuildLevel;
        Sprite mc_vs;
        /// <summary>
        /// A second copy of the VS icon, stacked above the first and starting fully transparent.
        /// </summary>
        BitmapBase vfx_vs;

        /// <summary>
        /// A pool that supplies the looping ashes effect. It is created in Init, and Destroy
        /// returns vfx_burning to it before clearing both references.
        /// </summary>
        VFXPool cmp_vfxPool;
        VFX vfx_burning;

        /// <summary>
        /// Caches the manager used by PlayVFX and ReleaseVFX. Once it is set, neither method looks
        /// it up on the root again.
        /// </summary>
        public VFXManager VfxManager
        {
            get { return _vfxManager; }
            set { _vfxManager = value; }
        }
        VFXManager _vfxManager;

        /// <summary>
        /// When true, Show fades the blocker from 0 to BlockerAlpha. Init sets it to false, so the
        /// fade runs only if a caller sets it back to true after Init.
        /// </summary>
        public bool AnimateBlocker { get; set; } = true;

        #region Constructor
        public StartWarPopup()
        {
            ViewId = "ui_levelup";
            Name = "mc_startWarPopUp";
        }
        #endregion

        BitmapBase mc_background;

        /// <summary>
        /// Builds the display tree. The banner and button holders are added to the popup itself,
        /// while the VFX holder is added to mc_content, so the mc_content.Y offset of 50 set below
        /// moves only the VFX holder.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            mc_background = new BitmapBase(uiBackground.background_default);
            mc_background.Name = "mc_background";
            mc_background.MouseChildren = false;
            mc_background.MouseEnabled = false;
            // Index 0 puts the background behind every other child of the popup.
            AddChildAt(mc_background, 0);

            //INIT CONTAINERS

            mc_content.AddChild(mc_vfxHolder);
            mc_vfxHolder.Name = "mc_vfxHolder";

            mc_bannerHolder = new Sprite();
            mc_bannerHolder.Name = "banner";
            AddChild(mc_bannerHolder);

            // BANNER
            mc_guildHolder = new Sprite();
            mc_guildHolder.Name = "mc_guildHolder";
            // The banner starts 100 px right of where it ends and fully transparent. PlayBanner
            // moves it to x 80 while fading it in.
            mc_guildHolder.X = 180;
            mc_guildHolder.Y = 50;
            mc_guildHolder.Alpha = 0;
            mc_bannerHolder.AddChild(mc_guildHolder);

            BitmapBase mc_guildAlias = new BitmapBase(menuGuild.guild_home_frame_banner);
            mc_guildAlias.Name = "mc_guildAlias";
            mc_guildHolder.AddChild(mc_guildAlias);

            tf_guilsAlias = new TextBase();
            tf_guilsAlias.Name = "tf_guildAlias";
            tf_guilsAlias.X = 78;
            tf_guilsAlias.Y = 155;
            tf_guilsAlias.FontName = "BebasNeue";
            tf_guilsAlias.FontSize = 80;
            tf_guilsAlias.TextColor = 0x4CC3FB;
            tf_guilsAlias.Width = 172;
            tf_guilsAlias.Align = TextFormatAlign.Center;
            // This placeholder stays visible if Show finds that the user has no clan.
            tf_guilsAlias.Text = "!AAA";
            mc_guildHolder.AddChild(tf_guilsAlias);

            tf_guildName = new TextBase();
            tf_guildName.Name = "tf_guildName";
            tf_guildName.X = 280;
            tf_guildName.Y = 120;
            tf_guildName.FontName = "BebasNeue";
            tf_guildName.FontSize = 95;
            tf_guildName.TextColor = 0xEAECF6;
            tf_guildName.Width = 515;
            tf_guildName.Align = TextFormatAlign.Left;
            tf_guildName.Text = "!GUILD NAME";
            tf_guildName.Filters = TextColors.LightSkyBlueShadowLarge;
            mc_guildHolder.AddChild(tf_guildName);

            tf_guildLevel = new TextBase();
            tf_guildLevel.Name = "tf_guildLevel";
            tf_guildLevel.X = 280;
            tf_guildLevel.Y = 190;
            tf_guildLevel.FontName = "Roboto";
            tf_guildLevel.FontSize = 50;
            tf_guildLevel.TextColor = 0xA1BFFE;
            tf_guildLevel.Width = 405;
            tf_guildLevel.Align = TextFormatAlign.Left;
            tf_guildLevel.Filters = TextColors.BasicShadow;
            tf_guildLevel.Text = "!Level 35";
            mc_guildHolder.AddChild(tf_guildLevel);

            // OPPONENT BANNER
            mc_opponentHolder = new Sprite();
            mc_opponentHolder.Name = "mc_opponentHolder";
            // The opponent banner starts at x 790 and PlayBanner moves it to x 890, so the two
            // banners move apart as they appear.
            mc_opponentHolder.X = 790;
            mc_opponentHolder.Y = 50;
            mc_opponentHolder.Alpha = 0;
            mc_bannerHolder.AddChild(mc_opponentHolder);

            BitmapBase mc_opponentGuildAlias = new BitmapBase(menuGuild.guild_home_frame_banner);
            mc_opponentGuildAlias.Name = "mc_opponentGuildAlias";
            // Mirrors the player's layout. The frame sits at the right (x 740) and the alias at x
            // 818, while the name and level are right-aligned across x 280 to 795, to the left of
            // the frame.
            mc_opponentGuildAlias.X = 740;
            mc_opponentHolder.AddChild(mc_opponentGuildAlias);

            tf_opponentGuilsAlias = new TextBase();
            tf_opponentGuilsAlias.Name = "tf_opponentGuildAlias";
            tf_opponentGuilsAlias.X = 818;
            tf_opponentGuilsAlias.Y = 155;
            tf_opponentGuilsAlias.FontName = "BebasNeue";
            tf_opponentGuilsAlias.FontSize = 80;
            tf_opponentGuilsAlias.TextColor = 0x4CC3FB;
            tf_opponentGuilsAlias.Width = 172;
            tf_opponentGuilsAlias.Align = TextFormatAlign.Center;
            tf_opponentGuilsAlias.Text = "!AAA";
            mc_opponentHolder.AddChild(tf_opponentGuilsAlias);


            tf_opponentGuildName = new TextBase();
            tf_opponentGuildName.Name = "tf_opponentGuildName";
            tf_opponentGuildName.X = 280;
            tf_opponentGuildName.Y = 120;
            tf_opponentGuildName.FontName = "BebasNeue";
            tf_opponentGuildName.FontSize = 95;
            tf_opponentGuildName.TextColor = 0xEAECF6;
            tf_opponentGuildName.Width = 515;
            tf_opponentGuildName.Align = TextFormatAlign.Right;
            tf_opponentGuildName.Text = "!GUILD NAME";
            tf_opponentGuildName.Filters = TextColors.LightSkyBlueShadowLarge;
            mc_opponentHolder.AddChild(tf_opponentGuildName);

            tf_opponentGuildLevel = new TextBase();
            tf_opponentGuildLevel.Name = "tf_opponentGuildLevel";
            tf_opponentGuildLevel.X = 280;
            tf_opponentGuildLevel.Y = 190;
            tf_opponentGuildLevel.FontName = "Roboto";
            tf_opponentGuildLevel.FontSize = 50;
            tf_opponentGuildLevel.TextColor = 0xA1BFFE;
            tf_opponentGuildLevel.Width = 515;
            tf_opponentGuildLevel.Align = TextFormatAlign.Right;
            tf_opponentGuildLevel.Filters = TextColors.BasicShadow;
            tf_opponentGuildLevel.Text = "!Level 35";
            mc_opponentHolder.AddChild(tf_opponentGuildLevel);

            mc_vs = new Sprite();
            mc_vs.Name = "mc_vs";
            mc_vs.X = 1040;
            // The half scale is the end state of the From tween in PlayBanner, which starts the
            // icon at scale 8. The icon stays invisible until that tween's companion sets Visible
            // on start.
            mc_vs.Y = 200;
            mc_vs.ScaleX = 0.5f;
            mc_vs.ScaleY = 0.5f;
            mc_vs.MouseChildren = false;
            mc_vs.MouseEnabled = false;
            mc_vs.Visible = false;

            BitmapBase icon = new BitmapBase(menuTeamSelection.icon_vs);
            icon.Center();

            mc_vs.AddChild(icon);
            vfx_vs = new BitmapBase(menuTeamSelection.icon_vs);
            vfx_vs.Center();
            vfx_vs.Alpha = 0;
            mc_vs.AddChild(vfx_vs);

            mc_bannerHolder.AddChild(mc_vs);

            // vfx vs
            cmp_vfxPool = new VFXPool("3d/VFX/menus/teamselection/vfx_menus_teamselect_vs_ashes.bdae", 1, false);
            cmp_vfxPool.Name = "vfxPool";
            cmp_vfxPool.X = 1000;
            cmp_vfxPool.Y = 200;
            cmp_vfxPool.Alpha = 0;
            mc_bannerHolder.AddChild(cmp_vfxPool);

            vfx_burning = cmp_vfxPool.GetInstance();
            vfx_burning.UniformScale = 10;
            // Loops until the instance is returned to the pool in Destroy.
            vfx_burning.Loop = true;

            //BUTTON
            mc_btnHolder = new Sprite();
            mc_btnHolder.Name = "mc_btnHolder";
            AddChild(mc_btnHolder);

            btn_confirm = new SimpleButton(commonButton.btn_large_orange, false, 0.74f);
            btn_confirm.Name = "btn_confirm";
            btn_confirm.LabelID = "menu.common_btn_ok";
            btn_confirm.Textfield.Filters = TextColors.BasicShadow;
            btn_confirm.Textfield.FontSize = 70;
            btn_confirm.Textfield.Y = 65;
            btn_confirm.X = 1505;
            btn_confirm.Y = 975;
            btn_confirm.SfxTouchEnd = "sfx_ui_confirm";
            mc_btnHolder.AddChild(btn_confirm);
            // PlayAnimation hides this holder and PlaySignature1 shows it again 2900 ms later.
            mc_btnHolder.Visible = true;

            // Leaves the blocker almost, but not fully, transparent.
            mc_blocker.Alpha = 0.0001f;
            AnimateBlocker = false;

            mc_content.Y = 50;

            SFXShow = "sfx_ui_level-up_splash";

            // The key is Name, so Name must not change before Hide or Destroy resume notifications
            // with it.
            Root.GetBridge<NotificationBridge>().SuspendNotifications(Name);
        }

        // Destroys this instance, releaseing all resources and references
        protected override void Destroy()
        {
            // Cancels every tween created with cancelationToken = this, including the delayed
            // PlayBanner and button-reveal callbacks, so they cannot run on a destroyed popup.
            TweenMax.KillAllByCancelationToken(this);

            Root?.GetBridge<NotificationBridge>().ResumeNotifications(Name);

            // Returns the pooled instance before the references are cleared. After this point
            // cmp_vfxPool and vfx_burning are null and must not be used.
            cmp_vfxPool.ReleaseInstance(vfx_burning);

            cmp_vfxPool = null;
            vfx_burning = null;

            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // Subscribed only while the popup has focus. UnregisterFocusedListeners removes the
            // same handler.
            btn_confirm.TouchEnd += ConfirmBtnTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_confirm.TouchEnd -= ConfirmBtnTouchEndHandler;
        }

        #region Public Functions
        // Show this instance
        public override void Show()
        {
            // Looks up the current user's clan component by the profile's FedId. The player's
            // banner texts are replaced only when HasClan is true.
            Game.GameClanComponent clanComponent = Stage.World.Clan.GetUserComponent<Game.GameClanComponent>(Root.Profile.FedId);

            if (clanComponent.HasClan)
            {
                tf_guilsAlias.Text = LocalizationManager.ApplyFontAsLengthEncode(clanComponent.Clan.GetClanAlias());
                tf_guildName.Text = LocalizationManager.ApplyFontAsLengthEncode(clanComponent.Clan.Name);
                tf_guildLevel.Text = LocalizationManager.ParseStringID("menu.common_playerlevel", clanComponent.Clan.GetClanLevel());
            }

            Game.PlayerProfileComponent.GuildwarData guildwar = Root.Profile.GW_GetGuildwarData();
            // With no guild war data the opponent fields fall back to empty text and level 0. For
            // example, a null guildwar shows an empty name and the common level string formatted
            // with 0.
            tf_opponentGuildName.Text = LocalizationManager.ApplyFontAsLengthEncode(guildwar?.OpponentClanName ?? "");
            tf_opponentGuilsAlias.Text = LocalizationManager.ApplyFontAsLengthEncode(guildwar?.OpponentClanAlias ?? "");
            tf_opponentGuildLevel.Text = LocalizationManager.ParseStringID("menu.common_playerlevel", guildwar?.OpponentClanLevel ?? 0);

            // Sizes the blocker to the stage before any fade, so it covers the screen from the
            // first frame.
            mc_blocker.SetFullScreen(Stage);

            if (AnimateBlocker)
            {
                mc_blocker.Alpha = 0;
                Tween.To(mc_blocker, 300, new TweenProperties(new { alpha = BlockerAlpha }));
            }

            base.Show();
        }

        // Hides the display
        public override void Hide()
        {
            base.Hide();

            Root?.GetBridge<NotificationBridge>().ResumeNotifications(Name);
        }
        #endregion

        #region Private Methods

        private void ConfirmBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Pops only when this popup is on top, so a touch while another menu sits above it
            // cannot close that menu.
            if (MenuStack.Top == this)
            {
                MenuStack.Pop();
            }
        }
        #endregion

        #region Battle Signature Phase 1
        /// <summary>
        /// Timeline from this call: at 0 ms the button and background are hidden and the REWARDS
        /// sound snapshot and war sound start; at 80 ms PlaySignature1 plays the VFX; at 2080 ms
        /// PlayBanner starts, and the banners fade in from 2480 to 2730 ms; at 2980 ms the button
        /// reappears.
        /// </summary>
        public void PlayAnimation()
        {
            mc_btnHolder.Visible = false;

            mc_background.Visible = false;

            Root?.GetBridge<SoundBridge>().PushSnapshot("REWARDS");
            Root?.GetBridge<SoundBridge>().PlaySFX("sfx_ui_declare_war_anim");

            TweenMax.To(this, 80, new { onComplete = new TweenDelegate((ITween tween, object param) => PlaySignature1()), cancelationToken = this });
        }
        #endregion
        /// <summary>
        /// Ignores the back key, so the OK button is the way to close this popup.
        /// </summary>
        public override void OnBackKeyPress() { }
        #region  Battle Signature Phase 2
        private void PlaySignature1()
        {
            TweenMax.To(this, _DELAY_FOR_BANNER_, new { onComplete = new TweenDelegate((ITween tween, object param) => PlayBanner()), cancelationToken = this });
            TweenMax.To(this, 2900, new { onComplete = new TweenDelegate((ITween tween, object param) => { mc_btnHolder.Visible = true; }), cancelationToken = this });
            // A one-shot effect at (1024, 655) inside mc_vfxHolder, which mc_content offsets by
            // its Y of 50. Any previous instance is released first.
            PlayVFX("3d/VFX/menus/guildwars/start_guildwar/vfx_menus_guildwars_start_guildwar.bdae", 1024, 655, 100);
        }
        #endregion
        #region BACKGROUND FLASH (BIT Callout Phase 2.1)
        /// <summary>
        /// Fades the background from 0 to 0.97 over one second. The tween carries the cancelation
        /// token, so Destroy stops it.
        /// </summary>
        private void PlayBackgroundFlash()
        {
            mc_background.Visible = true;
            mc_background.Alpha = 0;
            TweenMax.To(mc_background, 1000, new { alpha = 0.97f, cancelationToken = this });
        }
        #endregion

        #region BANNER (BIT Callout Phase 2.2)
        private void PlayBanner()
        {
            TweenMax.To(mc_guildHolder, 250, new { delay = 400, alpha = 1, x = 80 });
            TweenMax.To(mc_opponentHolder, 250, new { delay = 400, alpha = 1, x = 890 });
            // A From tween runs from the given values back to the current ones. Here the VS icon
            // goes from scale 8 and alpha 0 to its Init values of 0.5 scale and alpha 1, with an
            // exponential ease-in that makes it slam down.
            TweenMax.From(mc_vs, 350, new { delay = 0, alpha = 0, scaleX = 8f, scaleY = 8f, ease = new Tween.EaseDelegate(Exponential.EaseIn) });
            // A 250 ms tween used only for its onStart, which makes mc_vs visible as soon as the
            // animation begins.
            TweenMax.To(mc_vs, 250, new { onStart = new TweenDelegate(OnStartAniVSHandler) });
            TweenMax.To(cmp_vfxPool, 0, new { delay = 400, alpha = 1 });
            // Back.EaseOut overshoots past y 180 and then settles on it.
            TweenMax.To(vfx_burning, 300, new { delay = 400, y = 180, ease = new Tween.EaseDelegate(Back.EaseOut) });
        }

        private void OnStartAniVSHandler(ITween tween, object param)
        {
            mc_vs.Visible = true;
        }
        #endregion

        #region LEVEL FLASH (BIT Callout Phase 2.3)
        private void PlayLevelFlash()
        {
        }
        #endregion
        #region PLAY VFXs

        public void PlayVFX(string filename, float posX = 0, float posY = 0, float scale = 100,
                                        float rotationX = 0.0f, float rotationY = 0.0f, VFXManager vfxManager = null)
        {
            // ReleaseVFX runs first and fills _vfxManager from the root when it can. As a result,
            // the vfxManager argument is used only when no root manager is found.
            ReleaseVFX();

            if (_vfxManager == null)
            {
                if (vfxManager == null)
                {
                    RootManager root = (RootManager)Stage?.GetChildByName(Global.RootName);
                    _vfxManager = root?.VfxManager;
                }
                else
                {
                    _vfxManager = vfxManager;
                }
            }

            if (_vfxManager != null)
            {
                // The instance is also recorded in list_vfxInstances, so ReleaseVFX can return it
                // explicitly.
                VFX vfxInstance = _vfxManager.GetInstance(filename, VFXManager.ReleaseMode.e_ON_HIDE);
                vfxInstance.Name = "mc_instance";
                vfxInstance.UniformScale = scale;
                // Plays once. The finished instance stays in the holder until the next ReleaseVFX.
                vfxInstance.Loop = false;

                vfxInstance.X = posX;
                vfxInstance.Y = posY;
                vfxInstance.RotationX = rotationX;
                vfxInstance.RotationY = rotationY;

                mc_vfxHolder.AddChild(vfxInstance);
                list_vfxInstances.Add(vfxInstance);
            }
        }

        /// <summary>
        /// Returns every tracked instance to the manager, clears the list and empties the holder.
        /// If no manager can be found, nothing is released and the list is left unchanged.
        /// </summary>
        public void ReleaseVFX()
        {
            if (_vfxManager == null)
            {
                RootManager root = (RootManager)Stage?.GetChildByName(Global.RootName);
                _vfxManager = root?.VfxManager;
            }

            if (_vfxManager != null)
            {
                foreach (VFX instance in list_vfxInstances)
                    _vfxManager.ReleaseInstance(instance);

                list_vfxInstances.Clear();

                mc_vfxHolder.RemoveAllChildren();
            }
        }

        #endregion

        /// <summary>
        /// Has the tween-callback signature, so it can be passed as a tween's onComplete to start
        /// the background flash.
        /// </summary>
        void OnBackgroundFlashHandler(ITween tween, object param)
        {
            PlayBackgroundFlash();
        }
    }
}
