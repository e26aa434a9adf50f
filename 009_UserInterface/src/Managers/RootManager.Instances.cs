/*
 * Builds and lays out the root display tree of the user interface. CreateLayers stacks the named
 * layer sprites, and the other Create methods fill them with system widgets, controls and bridges.
 * Each control is registered so that GetControl<T> can find it later. UpdateLayout scales the root
 * to fit the stage and sizes filler stripes for the uncovered margins, then RefreshFillerDisplay
 * shows or hides them by background type. CreateLayers must run before UpdateLayout and the Create
 * methods, which add children to its layers.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.External;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using UserInterface.Assets;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.Captcha;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Inbox;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.Lore;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tracking;
using UserInterface.Bridges.Tutorial;
using UserInterface.Bridges.ChinaSpecifics;
using UserInterface.Bridges.Social;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.Background;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.NotificationManager;
using UserInterface.Controls.Purchase;
using UserInterface.Databanks;
using UserInterface.Menus.Debug.DebugDisplayContainer;
using UserInterface.Springboard.Requests.GSP;
using UserInterface.Utilities;

namespace UserInterface.Managers
{
  public partial class RootManager : MovieClip, IFastAccess
  {
    #region " Scaling -- depracted"

    /// <summary>
    /// Fits the root to the stage either by width, leaving bands above and below, or by height,
    /// leaving bands left and right, then covers those bands with filler sprites. It runs again on
    /// each layout change, so the fillers are created once and only resized afterwards.
    /// </summary>
    protected virtual void UpdateLayout()
    {
      IsWiderThanMaster = false;

      // First tries fitting by width and centring vertically. Example: a 1024x768 stage with
      // 1080x1920... rather 1920x1080 master bounds gives a scale of 0.5333 and Y = (768 - 576) *
      // 0.5 = 96.
      ScaleX = ScaleY = Stage.StageWidth / MasterBounds.Width;
      X = 0;
      Y = (Stage.StageHeight - MasterBounds.Height * ScaleY) * 0.5f;

      // Detection of a scale factor not intuitive.
      var stageRatio = Stage.StageWidth / (float)Stage.StageHeight;
      // This is true for every iOS platform, not only one device family.
      var isPlatformiPhoneX = PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IOS;
      bool widerSafeAreaOnX = stageRatio >= 1.9 && isPlatformiPhoneX;

      // Fitting by width overflows vertically when the height-fit scale, rounded to two places, is
      // smaller than the width-fit scale. Example: a 2436x1125 stage gives 1.04 < 1.27, so the
      // code switches to height fitting.
      bool isCorrectMasterScale = (Math.Round(Stage.StageHeight / MasterBounds.Height, 2) < Math.Round(ScaleY, 2));
      bool isNotIphoneXPlatform = (isPlatformiPhoneX == false);

      // On iOS the overflow test is ignored, so iOS changes to height fitting only when the stage
      // ratio is at least 1.9.
      bool aspectRatioCanBeCompromised = (isCorrectMasterScale && isNotIphoneXPlatform);
      if ( widerSafeAreaOnX || aspectRatioCanBeCompromised )
      {
        IsWiderThanMaster = true;

        // Continuing the 2436x1125 example, the scale becomes 1.0417 and X = (2436 - 2000) * 0.5 =
        // 218, which leaves equal side bands.
        ScaleX = ScaleY = Stage.StageHeight / MasterBounds.Height;
        X = (Stage.StageWidth - MasterBounds.Width * ScaleX) * 0.5f;
        Y = 0;
      }

      if ( IsWiderThanMaster )
      {
        // The left and right fillers are always created together, so a null check on the left one
        // is enough to guard the right one here and in the visibility methods.
        if ( mc_leftFiller == null )
        {
          mc_rightFiller = new Sprite();
          mc_rightFiller.Name = "mc_rightFiller";
          layer_filler.AddChild(mc_rightFiller);
          BitmapBase mc_rightStripe = new BitmapBase(uiBackground.background_topStripe);
          // The horizontal stripe art is rotated to run vertically, then shifted by its own height
          // so that the rotated bitmap stays at non-negative X inside its sprite.
          mc_rightStripe.RotationZ = 90.0f;
          mc_rightStripe.X = mc_rightStripe.Height;
          mc_rightFiller.AddChild(mc_rightStripe);

          mc_leftFiller = new Sprite();
          mc_leftFiller.Name = "mc_leftFiller";
          layer_filler.AddChild(mc_leftFiller);
          BitmapBase mc_leftStripe = new BitmapBase(uiBackground.background_bottomStripe);
          mc_leftStripe.X = mc_leftStripe.Height;
          mc_leftStripe.RotationZ = -270.0f;
          mc_leftFiller.AddChild(mc_leftStripe);
        }

        // The stage origin in root coordinates has a negative X equal to the side band's width in
        // local units. In the example this is 218 / 1.0417, about 209.
        Vector2 localized = GlobalToLocal(new Vector2(0, 0));
        var fillerWidth = Math.Abs(localized.X);
        var stripWidth = mc_leftFiller.GetChildAt(0).Height;
        // The width is at least the stripe's own thickness. Setting ScaleY from ScaleX afterwards
        // keeps the stripe's proportions.
        mc_leftFiller.Width = fillerWidth > stripWidth ? fillerWidth : stripWidth;
        mc_leftFiller.ScaleY = mc_leftFiller.ScaleX;
        // Because localized.X equals -fillerWidth, this reduces to X = -Width. The filler's right
        // edge therefore meets local x 0, and any extra width spills off-screen to the left.
        mc_leftFiller.X = localized.X - (mc_leftFiller.Width - fillerWidth);
        mc_leftFiller.Y = localized.Y + (mc_leftFiller.Height - Global.Master.Height) * -0.5f;

        Vector2 localizedBottomRight = GlobalToLocal(new Vector2(Stage.StageRect.Width, 0));
        mc_rightFiller.Width = mc_leftFiller.Width;
        mc_rightFiller.ScaleY = mc_rightFiller.ScaleX;
        // This reduces to the stage's right edge minus fillerWidth. The filler starts where the
        // right band begins and extends past the stage edge when it is wider than the band.
        mc_rightFiller.X = localizedBottomRight.X - mc_rightFiller.Width + (mc_rightFiller.Width - fillerWidth);
        mc_rightFiller.Y = (mc_rightFiller.Height - Global.Master.Height) * -0.5f;
      }
      else
      {
        // As with the side fillers, the top and bottom sprites are created as a pair, so checking
        // mc_topFiller covers both.
        if ( mc_topFiller == null )
        {
          mc_bottomFiller = new Sprite();
          mc_bottomFiller.Name = "mc_bottomFiller";
          layer_filler.AddChild(mc_bottomFiller);
          BitmapBase mc_bottomFillerStripe = new BitmapBase(uiBackground.background_bottomStripe);
          mc_bottomFiller.AddChild(mc_bottomFillerStripe);

          mc_topFiller = new Sprite();
          mc_topFiller.Name = "mc_topFiller";
          layer_filler.AddChild(mc_topFiller);
          BitmapBase mc_topFillerStripe = new BitmapBase(uiBackground.background_bottomStripe);
          mc_topFiller.AddChild(mc_topFillerStripe);
        }

        Vector2 localized = GlobalToLocal(new Vector2(0, 0));
        var fillerHeight = Math.Abs(localized.Y);
        var stripHeight = mc_topFiller.GetChildAt(0).Height;
        // The same minimum rule as the side fillers applies, on the vertical axis. The width then
        // follows from matching ScaleX to ScaleY.
        mc_topFiller.Height = fillerHeight > stripHeight ? fillerHeight : stripHeight;
        mc_topFiller.ScaleX = mc_topFiller.ScaleY;
        // Centres the top filler horizontally on the master width, and puts its bottom edge at
        // local y 0 directly above the content.
        mc_topFiller.X = localized.X - (mc_topFiller.Width - Global.Master.Width) * 0.5f;
        mc_topFiller.Y = localized.Y - (mc_topFiller.Height - fillerHeight);

        Vector2 localizedBottom = GlobalToLocal(new Vector2(0, Stage.StageRect.Height));
        mc_bottomFiller.Width = mc_topFiller.Width;
        mc_bottomFiller.ScaleY = mc_bottomFiller.ScaleX;
        mc_bottomFiller.X = mc_topFiller.X;
        // The bottom filler copies the top filler's size and X and starts at the master's bottom
        // edge.
        mc_bottomFiller.Y = Global.Master.Height;
      }

      // Visibility is set only after sizing, so that the background type decides whether the newly
      // placed fillers appear.
      RefreshFillerDisplay();

      if ( mc_iphonexDisplay != null )
      {
        // The display's ScaleX sign is kept tied to the orientation: positive for NEGATIVE_90 and
        // negative for POSITIVE_90. It flips only on a mismatch, so repeated layout calls do not
        // toggle it back and forth.
        if ( ( MainLoop.GetOrientation() == MainLoop.Orientation.NEGATIVE_90 && mc_iphonexDisplay.ScaleX < 0 ) || ( MainLoop.GetOrientation() == MainLoop.Orientation.POSITIVE_90 && mc_iphonexDisplay.ScaleX > 0 ) )
        {
          mc_iphonexDisplay.ScaleX = mc_iphonexDisplay.ScaleX * -1;
          mc_iphonexDisplay.Anchor( Control.HAnchorType.RIGHT, 0 );
        }
      }
    }

    /// <summary>
    /// With no Background control registered, the type falls back to None and all fillers are
    /// hidden. The side fillers show for any other background, while the top and bottom ones are
    /// also hidden for SocialHub.
    /// </summary>
    public void RefreshFillerDisplay()
    {
      BackgroundType backgroundType = GetControl<Background>()?.BackgroundType ?? BackgroundType.None;

      if ( mc_leftFiller != null )
      {
        mc_leftFiller.Visible = mc_rightFiller.Visible = IsWiderThanMaster && backgroundType != BackgroundType.None;
      }
      if ( mc_topFiller != null )
      {
        mc_topFiller.Visible = mc_bottomFiller.Visible = !IsWiderThanMaster && backgroundType != BackgroundType.None && backgroundType != BackgroundType.SocialHub;
      }
    }

    /// <summary>
    /// Unlike RefreshFillerDisplay, this ignores the background type and shows the pair that
    /// matches the current fit mode.
    /// </summary>
    public void ShowFiller()
    {
      if ( mc_leftFiller != null )
        mc_leftFiller.Visible = mc_rightFiller.Visible = IsWiderThanMaster;

      if ( mc_topFiller != null )
        mc_topFiller.Visible = mc_bottomFiller.Visible = !IsWiderThanMaster;
    }

    #endregion

    #region " Instance - Layers "
    /// <summary>
    /// Children added later draw on top. The filler layer therefore covers background, menus,
    /// navigation, pop-ups and tutorial, while debug, throbber and system stay above it. Each field
    /// is assigned before UpdateLayout or any Create method uses it.
    /// </summary>
    protected virtual void CreateLayers()
    {
      layer_background = new Sprite();
      layer_background.Name = "layer_background";
      AddChild( layer_background );

      layer_menus = new Sprite();
      layer_menus.Name = "layer_menus";
      AddChild( layer_menus );

      layer_navigation = new Sprite();
      layer_navigation.Name = "layer_navigation";
      AddChild( layer_navigation );

      layer_popUps = new Sprite();
      layer_popUps.Name = "layer_popUps";
      AddChild( layer_popUps );

      layer_tutorial = new Sprite();
      layer_tutorial.Name = "layer_tutorial";
      AddChild( layer_tutorial );

      layer_filler = new Sprite();
      layer_filler.Name = "layer_filler";
      AddChild( layer_filler );

      layer_debug = new Sprite();
      layer_debug.Name = "layer_debug";
      AddChild( layer_debug );

      layer_throbber = new Sprite();
      layer_throbber.Name = "layer_throbber";
      AddChild( layer_throbber );

      layer_system = new Sprite();
      layer_system.Name = "layer_system";
      AddChild( layer_system );
    }

    #endregion

    #region " Instance - System"
    /// <summary>
    /// Builds the always-on-top system widgets in the system layer. The alerts share one container,
    /// and the debug alert is added second so it draws over the system alert.
    /// </summary>
    private void CreateSystemInstances()
    {
      SystemThrobber throbber = new SystemThrobber();
      throbber.Name = "ui_systemThrobber";
      LayerSystem.AddChild( throbber );
      RegisterControl( throbber );

      Sprite mc_Alert = new Sprite();
      mc_Alert.Name = "mc_Alert";
      LayerSystem.AddChild( mc_Alert );

      SystemAlert ui_systemAlert = new SystemAlert();
      ui_systemAlert.Name = "ui_systemAlert";
      mc_Alert.AddChild( ui_systemAlert );
      RegisterControl( ui_systemAlert );
      DebugAlert ui_debugAlert = new DebugAlert();
      ui_debugAlert.Name = "ui_debugAlert";
      mc_Alert.AddChild( ui_debugAlert );
      RegisterControl( ui_debugAlert );

      mc_developperStatus = new Sprite();
      mc_developperStatus.Name = "mc_developperStatus";
      mc_developperStatus.X = 10;
      mc_developperStatus.Y = 10;
      // In video capture mode the status widgets stay in the tree but are drawn fully transparent.
      mc_developperStatus.Alpha = VideoCaptureDisplay ? 0 : 1;
      mc_developperStatus.Visible = false;
      // The status overlay ignores input, so it never blocks taps on the UI beneath it.
      mc_developperStatus.MouseChildren = false;
      mc_developperStatus.MouseEnabled = false;
      LayerSystem.AddChild( mc_developperStatus );

      tf_betaTextfield = new TextBase();
      tf_betaTextfield.Name = "betaTextfield";
      tf_betaTextfield.Y = 18;
      tf_betaTextfield.FontName = "BebasNeue";
      tf_betaTextfield.FontSize = 50;
      tf_betaTextfield.TextColor = 0xf63535;
      tf_betaTextfield.Align = 0;
      tf_betaTextfield.UseDefaultShadow = true;
      tf_betaTextfield.Text = "Beta";
      tf_betaTextfield.MouseEnabled = false;
      mc_developperStatus.AddChild( tf_betaTextfield );

      mc_annoyingPersonStatus = Draw.DrawCircle( 10, 0xff00, null );
      mc_annoyingPersonStatus.Name = "mc_annoyingPersonStatus";
      mc_annoyingPersonStatus.X = 10;
      mc_annoyingPersonStatus.Y = 10;
      mc_annoyingPersonStatus.Alpha = VideoCaptureDisplay ? 0 : 1;
      mc_annoyingPersonStatus.Visible = false;
      LayerSystem.AddChild( mc_annoyingPersonStatus );

      ConnectivityThrobber mc_connectivityThrobber = new ConnectivityThrobber();
      mc_connectivityThrobber.Name = "mc_connectivityThrobber";
      mc_connectivityThrobber.Anchor( Control.HAnchorType.RIGHT, 10 );
      mc_connectivityThrobber.Anchor( Control.VAnchorType.BOTTOM, 10 );
      mc_connectivityThrobber.Alpha = VideoCaptureDisplay ? 0 : 1;
      LayerSystem.AddChild( mc_connectivityThrobber );
      RegisterControl( mc_connectivityThrobber );
      
      // This runs after the system widgets are in place and receives the stage's world object.
      LocalStorageManager.Init(Stage.World);
    }
    #endregion

    #region " Instance - Bridge"
    /// <summary>
    /// Only types are passed here, and no bridge instance is created in this method. The order of
    /// the calls is the order of registration.
    /// </summary>
    protected virtual void CreateBridges()
    {
      RegisterBridge( typeof( AsyncPVPBridge ) );

      RegisterBridge( typeof( ChallengeBridge ) );

      RegisterBridge( typeof( ChatBridge ) );

      RegisterBridge( typeof( GameplayBridge ) );

      RegisterBridge( typeof( InboxBridge ) );

      RegisterBridge( typeof( InventoryBridge ) );

      RegisterBridge( typeof( LiveOpsBridge ) );

      RegisterBridge( typeof( LoadingHintsBridge ) );

      RegisterBridge( typeof( MissionBridge ) );

      RegisterBridge( typeof( MultiplayerBridge ) );

      RegisterBridge( typeof( NotificationBridge ) );

      RegisterBridge( typeof( PlayerProfileBridge ) );

      RegisterBridge( typeof( QuestBridge ) );

      RegisterBridge( typeof( ShopBridge ) );

      RegisterBridge( typeof( SocialBridge ) );

      RegisterBridge( typeof( SoundBridge ) );

      RegisterBridge( typeof( SettingBridge ) );

      RegisterBridge( typeof( TrackingBridge ) );

      RegisterBridge( typeof( TutorialBridge ) );

      RegisterBridge( typeof( ChinaSpecificsBridge ) );

      RegisterBridge( typeof( CaptchaBridge ) );

      RegisterBridge( typeof( CompliancyBridge ) );

      // The bridges the screens ask for that the list above left out.
      RegisterBridge( typeof( Bridges.Animation.AnimationBridge ) );

      RegisterBridge( typeof( Bridges.MOBA.FakeMobaBridge ) );

      RegisterBridge( typeof( Bridges.Gacha.GachaBridge ) );

      RegisterBridge( typeof( GraphicsSettingsBridge ) );

      RegisterBridge( typeof( Bridges.Leaderboards.LeaderboardsBridge ) );

      RegisterBridge( typeof( PlayerGuideBridge ) );

      RegisterBridge( typeof( Bridges.Research.ResearchBridge ) );
    }

    #endregion

    #region " Instance - Control "
    /// <summary>
    /// For each control, the order is name, add to a layer, then RegisterControl. Registration is
    /// what lets GetControl&lt;T&gt;, for example in RefreshFillerDisplay, find it.
    /// </summary>
    protected virtual void CreateControls()
    {
      Background ui_background = new Background();
      ui_background.Name = "ui_background";
      layer_background.AddChild( ui_background );
      RegisterControl( ui_background );

      FreemiumBar ui_freemiumBar = new FreemiumBar();
      ui_freemiumBar.Name = "ui_freemiumBar";
      layer_navigation.AddChild( ui_freemiumBar );
      RegisterControl( ui_freemiumBar );

      
      GenericAlert ui_genericAlert = new GenericAlert();
      ui_genericAlert.Name = "ui_genericAlert";
      layer_popUps.AddChild( ui_genericAlert );
      RegisterControl( ui_genericAlert );

      MinimizedChat ui_minimizedChat = new MinimizedChat();
      ui_minimizedChat.Name = "ui_minimizedChat";
      layer_navigation.AddChild( ui_minimizedChat );
      RegisterControl( ui_minimizedChat );

      NotificationManager ui_notification = new NotificationManager();
      ui_notification.Name = "ui_notification";
      // Inserting at index 0 puts notifications beneath the freemium bar and the minimized chat
      // within the navigation layer.
      layer_navigation.AddChildAt( ui_notification, 0 );
      RegisterControl( ui_notification );

      RedirectionHintManager ui_redirectionManager = new RedirectionHintManager();
      ui_redirectionManager.Name = "ui_redirectionManager";
      layer_tutorial.AddChild( ui_redirectionManager );
      RegisterControl( ui_redirectionManager );

      TutorialManager ui_tutorialManager = new TutorialManager();
      ui_tutorialManager.Name = "tutorialManager";
      layer_tutorial.AddChild( ui_tutorialManager );
      RegisterControl( ui_tutorialManager );

      Throbber throbberInstance = new Throbber();
      throbberInstance.Name = "ui_throbber";
      layer_throbber.AddChild( throbberInstance );
      RegisterControl( throbberInstance );

      // This is the only control here added without a Name.
      DebugDisplayContainer debugRessourcesDisplay = new DebugDisplayContainer();
      layer_debug.AddChild( debugRessourcesDisplay );
      RegisterControl( debugRessourcesDisplay );
    }

    /// <summary>
    /// Makes the menus' navigation controls (freemium bar, minimized chat, notifications) that this
    /// root's CreateControls left out, placed as CreateControls places them, before the screens
    /// that show them (the HUD calls it on its way to the result screens).
    /// </summary>
    public void CreateDelayedControls()
    {
      // Each creation is guarded by a GetControl lookup. A second call, or a call after
      // CreateControls has already registered the control, adds nothing and so never duplicates
      // it.
      if( GetControl<FreemiumBar>() == null )
      {
        FreemiumBar ui_freemiumBar = new FreemiumBar();
        ui_freemiumBar.Name = "ui_freemiumBar";
        layer_navigation.AddChild( ui_freemiumBar );
        RegisterControl( ui_freemiumBar );
      }

      if( GetControl<MinimizedChat>() == null )
      {
        MinimizedChat ui_minimizedChat = new MinimizedChat();
        ui_minimizedChat.Name = "ui_minimizedChat";
        layer_navigation.AddChild( ui_minimizedChat );
        RegisterControl( ui_minimizedChat );
      }

      if( GetControl<NotificationManager>() == null )
      {
        NotificationManager ui_notification = new NotificationManager();
        ui_notification.Name = "ui_notification";
        // This uses the same index 0 insertion as CreateControls, which keeps notifications under
        // the other navigation controls.
        layer_navigation.AddChildAt( ui_notification, 0 );
        RegisterControl( ui_notification );
      }
    }

    #endregion
  }
}
