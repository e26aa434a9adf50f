/*
 * Provides the UI root display object. Only one root may be active at a time, and the active one
 * is reachable through the static RootInstance. When added to the stage, a root takes the slot,
 * creates its VFX manager, gets the player profile unless it is a loading root, and then calls
 * Initialize. When removed from the stage, Destroy unhooks world, stage, HUD and input handlers,
 * removes every registered control, destroys every bridge, cancels the root token and kills
 * tweens, and only then frees the slot. The class also keeps the layer sprites, the control and
 * bridge registries by type, input lockout while focus returns, and debug overlays.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using UserInterface;
using UserInterface.Assets;
using UserInterface.Bridges;
using UserInterface.Bridges.Navigation;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.OmniTutorial;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.Tutorial;
using UserInterface.Controls.Social;
using UserInterface.Menus.HUD;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;

namespace UserInterface.Managers
{
	public partial class RootManager : MovieClip, IFastAccess
	{
		/// <summary>
		/// Starts at ExtraScreenNone until another screen id is stored here.
		/// </summary>
		public ExtraScreen mPreviousScreenID = ExtraScreen.ExtraScreenNone;

		public bool mThrobberVisibility = true;

		protected TextBase tf_debug;

		protected TextBase tf_betaTextfield;

		protected Sprite layer_system;

		protected Sprite layer_throbber;

		protected Sprite layer_debug;

		protected Sprite layer_filler;

		protected Sprite layer_tutorial;

		protected Sprite layer_popUps;

		protected Sprite layer_navigation;

		protected Sprite layer_menus;

		protected Sprite layer_background;

		protected Sprite mc_developperStatus;

		protected Sprite mc_annoyingPersonStatus;

		protected ControlBase mc_qaInfos;

		protected Sprite mc_topFiller;

		protected Sprite mc_bottomFiller;

		protected Sprite mc_leftFiller;

		protected Sprite mc_rightFiller;

		protected BitmapBase mc_iphonexDisplay;

		private TextBase tf_startApp;

		private double _debugNumber;

		private HudComponent hudComponent;

		/// <summary>
		/// The single active root; set in _WaitForStage and cleared in RemovedFromStageHandler.
		/// </summary>
		private static RootManager _rootInstance;

		public RootManager mExtraRoot;

		public PlayerProfilePopUp mProfilePopUp;

		public Sprite mProfilePopUpVisibility;

		public bool mCharnullcounter;

		public int mPlayerBR;

		public int mPlayerEXP;

		public int mPlayerLevel;

		private AssetBase mc_separatorV1;

		private AssetBase mc_separatorV2;

		private AssetBase mc_separatorV3;

		private AssetBase mc_separatorH1;

		private NineSliceBase mc_background;

		private Sprite mc_teamElementHolder;

		private Sprite mc_opponentElementHolder;

		private TextBase tf_title;

		private TextBase tf_teamElementLabel;

		private TextBase tf_opponentElementLabel;

		protected BitmapBase mc_championGlowBar;

		protected BitmapBase mc_opponentGlowBar;

		protected Dictionary<string, string> _skillDescMap;

		protected HudComponent _hudComponent;

		protected HUDChampionPortrait mc_extraChampionPortrait;

		protected HUDChampionPortrait mc_extraBossPortrait;

		protected HUDSkillDetail[] mc_extraSkillDetail;

		protected HUDSkillButton[] mc_fakeSkillButton;

		protected ScrollTextBase[] scroll_description;

		[Debug("Menu")]
		public static bool ShowIphonexLoss { get; set; }

		/// <summary>
		/// MenuStack is destroyed and nulled in Destroy, so it is null after teardown.
		/// </summary>
		public MenuStack PopUpStack { get; protected set; }

		public MenuStack MenuStack { get; protected set; }

		public Sprite MasterBounds { get; protected set; }

		public EnvironmentTypes Environment { get; protected set; }

		public MenuGameMode ActiveGameMode { get; set; }

		public GameDatabase GameDataBase { get; protected set; }

		/// <summary>
		/// Registry of controls keyed by their type; Destroy detaches each control from its parent
		/// and then clears it.
		/// </summary>
		public Dictionary<Type, Control> ControlsByType { get; protected set; }

		/// <summary>
		/// Registry of bridges keyed by their type; Destroy calls Destroy on each bridge and then
		/// clears it.
		/// </summary>
		public Dictionary<Type, Bridge> BridgesByType { get; protected set; }

		public Random Random { get; protected set; }

		public GlobalEventDispatcher GlobalEventDispatcher { get; protected set; }

		public VFXManager VfxManager { get; set; }

		public Type RootClass { get; set; }

		/// <summary>
		/// Cancelled in Destroy, so work that watches this token stops when the root leaves the
		/// stage.
		/// </summary>
		public CancellationTokenSource RootCancellationTokenSource { get; set; }

		public string RootMusic { get; set; }

		public PlayerProfileComponent Profile { get; protected set; }

		public bool HasBeenInitialized { get; set; }

		public bool IsWiderThanMaster { get; private set; }

		/// <summary>
		/// Worked out again on each read rather than cached.
		/// </summary>
		public bool IsDeviceIphoneX => GetIsDeviceIphoneX();

		/// <summary>
		/// True while the world is in PLAY; a root whose environment is Loading also counts WAIT as
		/// running. With no stage it is false.
		/// </summary>
		public bool IsWorldRunning
		{
			get
			{
				if (base.Stage != null)
				{
					if (base.Stage.World.PlayMode == PlayMode.PLAY)
					{
						return true;
					}
					if (Environment == EnvironmentTypes.Loading && base.Stage.World.PlayMode == PlayMode.WAIT)
					{
						return true;
					}
				}
				return false;
			}
		}

		public Sprite LayerSystem => layer_system;

		public Sprite LayerThrobber => layer_throbber;

		public Sprite LayerDebug => layer_debug;

		public Sprite LayerTutorial => layer_tutorial;

		public Sprite LayerPopUps => layer_popUps;

		public Sprite LayerNavigation => layer_navigation;

		public Sprite LayerMenus => layer_menus;

		public Sprite LayerBackground => layer_background;

		public event RootEventHandler RootInitialized;

		/// <summary>
		/// Each set also rebuilds DebugNumberFormatted, so the two values stay in step as long as
		/// writes go through this setter.
		/// </summary>
		public double DebugNumberToFormat
		{
			get
			{
				return _debugNumber;
			}
			set
			{
				_debugNumber = value;
				DebugNumberFormatted = TextUtilities.FormatNumber(_debugNumber, 4, 2, 1);
			}
		}

		public string DebugNumberFormatted { get; set; }

		public static bool IsAndroid => GameApplication.Instance.PlatformId == PlatformId.ANDROID;

		public static bool IsShowClickAnywhere { get; set; }

		public static bool IsKeyboardSupport => MenuManager.HasKeyboardSupport();

		public static bool IsGamepadSupport => ControlModeManager.IsGamePadMode();

		public static bool IsGamepadConnected => InputManager.IsGamepadConnected(0);

		/// <summary>
		/// True if keyboard support is reported or a gamepad is connected at index 0.
		/// </summary>
		public static bool IsControllerConnected => IsKeyboardSupport || IsGamepadConnected;

		/// <summary>
		/// Makes an exact ordinal comparison of the current level path against the two tutorial
		/// level files, so any other path, including one that differs only in case, is false.
		/// </summary>
		public static bool IsPlayerInTutorialMap
		{
			get
			{
				string currentLevelPath = GameApplication.Instance.World.CurrentLevelPath;
				return currentLevelPath.Equals("Scenes/chapter01/chapter01_m01_tuto.level") || currentLevelPath.Equals("Scenes/chapter01/chapter01_m01_tuto_chinese.level");
			}
		}

		public static RootManager RootInstance => _rootInstance;

		/// <summary>
		/// Only this constructor hooks the stage events, so only roots built this way claim the
		/// slot and initialize.
		/// </summary>
		public RootManager()
			: base(null)
		{
			base.AddedToStage += WaitForStage;
			base.RemovedFromStage += RemovedFromStageHandler;
		}

		/// <summary>
		/// Hooks no stage events, whatever the flag's value, so this root never runs _WaitForStage
		/// or Destroy on its own.
		/// </summary>
		public RootManager(bool fake)
			: base(null)
		{
		}

		/// <summary>
		/// The async work is started and not awaited, so the AddedToStage handler returns at once.
		/// </summary>
		private void WaitForStage(object sender = null, EventArgs e = null)
		{
			MoreAsync.FireAndForgetTask(_WaitForStage());
		}

		/// <summary>
		/// Only one root may be active at a time. A new root waits for the current one to raise
		/// RootInitialized and loops until no other root holds the slot, so two roots never
		/// initialize at the same moment. A loading root starts without a profile; the others
		/// wait for the player's profile first (none on a multiplayer server, and no start without
		/// one). Initialize raises RootInitialized when it is done.
		/// </summary>
		private async Task _WaitForStage()
		{
			// The condition is checked again after each signal, because another root may have
			// taken the slot while this one waited.
			while (RootInstance != null && RootInstance != this)
			{
				await MoreAsync.WaitUntilSignal(RootManager.RootInstance.RootInitialized, 0f);
			}
			// The static instance is claimed before Initialize runs, so code reached from it can
			// already see this root through RootInstance.
			_rootInstance = this;
			// Created before the profile wait, so even a root that returns early below has a
			// VfxManager for Destroy to tear down.
			VfxManager = new VFXManager(Stage.World);
			if (Environment != EnvironmentTypes.Loading)
			{
				if (Stage.World.IsMultiplayerServer())
				{
					// A multiplayer server keeps the slot but never calls Initialize.
					return;
				}
				Profile = await Stage.World.GetAsyncProfile(Stage.World.LevelCancellationToken);
				if (Profile == null)
				{
					return;
				}
			}
			// The mixer is activated only if it is not already active, so later roots reuse it.
			if (!MovieClipMixerInstaller.WasMixerActivated())
			{
				MovieClipMixerInstaller.ActivateMixer();
			}
			await Initialize();
			if (DebugTweakers.ShowTouchEventTarget)
			{
				// Removing before adding keeps a single subscription even if this runs more than
				// once.
				base.Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
				base.Stage.CaptureTouchEnd += StageCaptureTouchEndHandler;
			}
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			// Teardown runs before the slot is freed, so the old root stays RootInstance until its
			// handlers and controls are gone.
			Destroy();
			_rootInstance = null;
		}

		private void ProfileLoaded(object sender, EventArgs e)
		{
		}

		private void ProfileUnloaded(object sender, EventArgs e)
		{
			// Only the unload of this root's own profile, matched by FedId, clears Profile and
			// stops listening; unloads of other profiles are ignored.
			if (!(Profile == null) && (string)((PlayerProfileComponent)((ProfileComponent.ProfileEventArgs)e).Profile).FedId == (string)Profile.FedId)
			{
				base.Stage.World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileUnloaded, ProfileUnloaded);
				Profile = null;
			}
		}

		private void WorldPlayModeChangedHandler(object sender, PlayModeChangedEventArgs e)
		{
			// Runs once: when the world first counts as running, the start text is removed and the
			// handler unhooks itself.
			if (IsWorldRunning)
			{
				base.Stage.World.PlayModeChanged -= WorldPlayModeChangedHandler;
				base.RemoveChild(tf_startApp);
				tf_startApp = null;
			}
		}

		private void InputManager_OnInputReceived(IInputDevice device)
		{
			// Mouse input while in gamepad mode is passed to the mouse binding helper; other
			// devices are ignored. Destroy unhooks this only on Android.
			if (device is global::Ixtarex.Engine.Mouse && IsGamepadSupport)
			{
				MouseBindingHelper.MouseMoveEvent();
			}
		}

		/// <summary>
		/// Asks for a download reference for each (DBKey, AssetName) pair in the iris preload set.
		/// There is no await, so the loop ends before the call returns.
		/// </summary>
		protected virtual async void PreloadIrisAssets()
		{
			int i = 0;
			while (i < PlayerProfileComponent.PRELOAD_ASSET_SET_IRIS.Length)
			{
				(string DBKey, string AssetName) preload = PlayerProfileComponent.PRELOAD_ASSET_SET_IRIS[i];
				string dbKey = preload.DBKey;
				string assetName = preload.AssetName;
				DebugLog.Log("Asking preload for " + assetName + " " + dbKey);
				ConnectivityPackDownloaderBridge.NewReference(dbKey, assetName);
				i++;
			}
		}

		/// <summary>
		/// Undoes the root's hookups: tutorial exception targets, profile handlers, HUD callbacks,
		/// stage, world and input events, then the menu stack, controls, bridges, root token,
		/// tweens and VFX. The Android-only block removes the key and gamepad hooks that exist only
		/// on that platform. hudComponent must be set by now, since its gamepad popup events are
		/// unhooked at the end.
		/// </summary>
		protected virtual void Destroy()
		{
			if (DebugTweakers.ShowTouchEventTarget)
			{
				base.Stage.CaptureTouchEnd -= StageCaptureTouchEndHandler;
			}
			this.GetBridge<TutorialBridge>()?.UnregisterExceptionTarget(layer_debug);
			this.GetBridge<TutorialBridge>()?.UnregisterExceptionTarget(this.GetControl<SystemAlert>());
			this.GetBridge<TutorialBridge>()?.UnregisterExceptionTarget(this.GetControl<DebugAlert>());
			base.Stage.World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
			base.Stage.World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileUnloaded, ProfileUnloaded);
			base.Stage.World.GetGlobalComponent<HudComponent>().OnShowErrorPopup = null;
			base.Stage.World.GetGlobalComponent<HudComponent>().OnShowErrorScrollablePopup = null;
			base.Stage.World.GetGlobalComponent<HudComponent>().OnShowThrobber = null;
			ButtonBase.DestroySpamTimer();
			base.AddedToStage -= WaitForStage;
			base.RemovedFromStage -= RemovedFromStageHandler;
			if (GlobalEventDispatcher != null)
			{
				GlobalEventDispatcher.DebugChanged -= DebugChangedHandler;
			}
			base.Stage.StageResized -= OnStageResize;
			base.Stage.World.PlayModeChanged -= WorldPlayModeChangedHandler;
			base.Stage.World.AppFocusGained -= AppFocusGainedHandler;
			GameDataBase = null;
			MenuStack?.Destroy();
			MenuStack = null;
			if (ControlsByType != null)
			{
				foreach (KeyValuePair<Type, Control> entry in ControlsByType)
				{
					// Each control is expected to still have a parent here; the dictionary is
					// cleared only after the loop, because changing it during foreach would throw.
					entry.Value.Parent.RemoveChild(entry.Value);
				}
				ControlsByType.Clear();
			}
			if (BridgesByType != null)
			{
				foreach (KeyValuePair<Type, UserInterface.Bridges.Bridge> entry in BridgesByType)
				{
					entry.Value.Destroy();
				}
				BridgesByType.Clear();
			}
			// Cancelled after the bridges are destroyed, so token-bound work ends only once they
			// are gone.
			RootCancellationTokenSource?.Cancel();
			TweenMax.KillAll();
			VfxManager.Destroy();
			base.Stage.World.GetGlobalComponent<GameInputManagerComponent>().RemoveKeyReleaseListener(OnBackKeyPress, Keyboard.Key.KEY_BACK);
			base.Stage.World.GetGlobalComponent<GameInputManagerComponent>().RemoveKeyReleaseListener(OnMenuKeyPress, Keyboard.Key.KEY_MENU);
			if (PlatformId.ANDROID == GameApplication.Instance.PlatformId)
			{
				base.Stage.World.GetGlobalComponent<GameInputManagerComponent>().KeyPressedEvent -= InputBindingHelper.KeyPressedEvent;
				base.Stage.World.GetGlobalComponent<GameInputManagerComponent>().KeyReleasedEvent -= InputBindingHelper.KeyReleasedEvent;
				InputManager.OnGamepadInputReceived -= InputBindingHelper.GamepadEvent;
				InputManager.OnInputReceived -= InputManager_OnInputReceived;
			}
			base.Stage.World.GetGlobalComponent<HudComponent>().KeyPressedEvent -= KeyPressedEventHandler;
			InputManager.OnGamepadConnection -= InputManager_OnGamepadConnection;
			InputManager.OnGamepadInputReceived -= InputManager_OnGamepadInputReceived;
			hudComponent.ShowGamepadPopUpEvent -= HudComponent_ShowGamepadPopUpEvent;
			hudComponent.HideGamepadPopUpEvent -= HuComponent_HideGamepadPopUpEvent;
		}

		/// <summary>
		/// Debug aid: shows a label with the touched object's name at the touch point, then fades
		/// it and removes it. The touched object also blinks.
		/// </summary>
		private void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (touchEvent.Target is DisplayObject)
			{
				DisplayObject displayObject = touchEvent.Target;
				Sprite sprite = new Sprite();
				NineSliceBase nineSliceBase = new NineSliceBase(menuTutorial.tutorial_bark, 400f, 110f, 2f);
				nineSliceBase.Name = "mc_background";
				nineSliceBase.Alpha = 0.6f;
				sprite.AddChild(nineSliceBase);
				TextBase textBase = new TextBase();
				textBase.Name = "tf_name";
				textBase.X = 10f;
				textBase.Y = 48f;
				// The text inset is 10 on the left, so on the 400-wide background the text is 390
				// wide.
				textBase.Width = nineSliceBase.Width - 10f;
				textBase.FontName = "Roboto";
				textBase.FontSize = 25;
				textBase.TextColor = 16768374u;
				textBase.Text = displayObject.Name;
				sprite.AddChild(textBase);
				sprite.X = touchEvent.StagePos.X;
				sprite.Y = touchEvent.StagePos.Y;
				AddChild(sprite);
				// The label ignores input, so it cannot become the target of the next touch.
				sprite.MouseChildren = false;
				sprite.MouseEnabled = false;
				// After the delay, the label fades to 0.1 alpha and rises 60 while the tween runs;
				// onComplete then removes it from its parent, if it still has one.
				TweenMax.To(sprite, 600, new
				{
					delay = 1000,
					alpha = 0.1f,
					y = sprite.Y - 60f,
					onComplete = new TweenDelegate(delegate(ITween tween, object param)
					{
						tween.Target?.Parent?.RemoveChild(tween.Target);
					})
				});
				// repeat 1 with yoyo takes the target to 0.5 alpha and back once.
				TweenMax.To(displayObject, 50, new
				{
					alpha = 0.5f,
					repeat = 1,
					yoyo = true
				});
			}
		}

		/// <summary>
		/// Each overlay that exists is hidden (alpha 0) while VideoCaptureDisplay is set and shown
		/// (alpha 1) otherwise; absent ones are skipped.
		/// </summary>
		private void DebugChangedHandler(Ixtarex.Engine.UI.Flash.Events.EventDispatcher sender, Event e)
		{
			if (mc_developperStatus != null)
			{
				mc_developperStatus.Alpha = (VideoCaptureDisplay ? 0 : 1);
			}
			if (mc_annoyingPersonStatus != null)
			{
				mc_annoyingPersonStatus.Alpha = (VideoCaptureDisplay ? 0 : 1);
			}
			if (mc_qaInfos != null)
			{
				mc_qaInfos.Alpha = (VideoCaptureDisplay ? 0 : 1);
			}
			ConnectivityThrobber control = this.GetControl<ConnectivityThrobber>();
			if (control != null)
			{
				control.Alpha = (VideoCaptureDisplay ? 0 : 1);
			}
		}

		/// <summary>
		/// If a Throbber control exists, input to the root is blocked and a throbber transaction
		/// starts. An empty 300 tween serves as a timer that calls OnFocusRegained. Without a
		/// Throbber nothing happens, and the top menu is not told that focus came back.
		/// </summary>
		private void AppFocusGainedHandler()
		{
			Throbber control = this.GetControl<Throbber>();
			if (control != null)
			{
				base.MouseChildren = false;
				base.MouseEnabled = false;
				control.TransactionBegin("FOCUS_FORCED_DELAY");
				UserInterface.Utilities.TweenMax.To(this, 300, new
				{
					onComplete = new TweenDelegate(OnFocusRegained)
				});
			}
		}

		/// <summary>
		/// Ends the transaction with the same key AppFocusGainedHandler began, tells the top menu
		/// if it is a MenuBase, and turns input back on.
		/// </summary>
		protected virtual void OnFocusRegained(ITween tween, object param)
		{
			this.GetControl<Throbber>()?.TransactionEnd("FOCUS_FORCED_DELAY");
			(MenuStack?.Top as MenuBase)?.OnFocusRegained();
			base.MouseChildren = true;
			base.MouseEnabled = true;
		}

		protected virtual void OnStageResize(object sender, EventArgs e)
		{
			UpdateLayout();
		}

		/// <summary>
		/// Public way for other code to run the same layout pass a stage resize starts.
		/// </summary>
		public void UpdateLayoutByRequest()
		{
			UpdateLayout();
		}
	}
}
