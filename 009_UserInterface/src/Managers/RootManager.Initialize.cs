/*
 * Builds the root UI manager's state at startup and wires it to the world. Initialize creates the
 * menu and popup stacks, type registries, dispatcher and cancellation source, then sets up layers,
 * layout, system instances, bridges and controls in that order. Unless the environment is a
 * loading screen or one of several action modes, it awaits AsyncLoadDeps, which loads every
 * registered bridge in parallel under a shared timeout. It then registers menus, hooks HUD
 * callbacks, raises RootInitialized, starts the flow, and subscribes to input, focus, resize and
 * gamepad events. Two fire-and-forget helpers fetch the user CRM component, and
 * UIMappingInputHandler pairs a display object with an input callback and a priority.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using UserInterface.Bridges;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Managers;
using UserInterface.Skins;
using UserInterface.Config;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Cineramas;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Iris_Animations;
using Ixtarex.Engine.UI.Skins;
using Ixtarex.Engine.UI.UILayouts;
using Ixtarex.Util;

namespace UserInterface.Managers
{

    public partial class RootManager : MovieClip, IFastAccess
    {

        /// <summary>
        /// Initialize reads these to decide whether bridge data is loaded: Loading always skips it,
        /// and Action skips it only for certain game modes.
        /// </summary>
        public enum EnvironmentTypes
        {
            Action,
            Metagame,
            Loading,
            AnimationGym
        }


        /// <summary>
        /// Real screens run from 0 to 5, with ExtraScreenCount equal to that count (6) and
        /// ExtraScreenNone at -1 as a value outside the range.
        /// </summary>
        public enum ExtraScreen
        {
            ExtraScreenNone = -1,
            ExtraScreenMainMenu = 0,
            ExtraScreenSinglePlayerAP = 1,
            ExtraScreenSinglePlayerIGM = 2,
            ExtraScreenSinglePlayerResult = 3,
            ExtraScreenMultiPlayerAP = 4,
            ExtraScreenOther = 5,
            ExtraScreenCount = 6
        }

        public enum MenuGameMode : int
        {
            None = 0,
            Scenario = 1,
            DungeonBoss = 2,
            Tower = 3,
            Rivals = 4,
            Moba = 5,
            Arena = 6
        }

        /// <summary>
        /// Handler shape that passes the root as sender along with an untyped argument object.
        /// </summary>
        public delegate void RootEventHandler(RootManager sender, object args);

        /// <summary>
        /// Each step depends on the ones before it, so the order matters. A cancellation or a
        /// non-cancellation failure during the bridge loads propagates out, and everything after it
        /// is skipped.
        /// </summary>
        public async Task Initialize()
        {
            MenuStack = new MenuStack();
            PopUpStack = new MenuStack();
            // Controls and bridges are registered one per type. AsyncLoadDeps walks BridgesByType,
            // so bridges must already be registered by CreateBridges when it runs.
            ControlsByType = new Dictionary<Type, Control>();

            BridgesByType = new Dictionary<Type, Bridge>();

            Random = new Random();
            GlobalEventDispatcher = new GlobalEventDispatcher();
            // PrecacheNewsFeedIcons and EnableRootPointcuts read this source's Token directly, so
            // they rely on Initialize having set it first.
            RootCancellationTokenSource = new CancellationTokenSource();

            GameDataBase = Stage.World.GetGameDatabase();

            Stage.Component.FontScale = SWFComponent.GlobalFontScale;
            Stage.Component.FontMaxScale = 1f;

            LocalizationManager.LocalizationComponent = Stage.World.Localization as GameLocalizationComponent;
            LocalizationManager.LocalizationFormatter = Stage.World.LocalizationFormatter;

            ButtonBase.CreateSpamTimer();
            TouchManager.HOLD_DELAY = 350;
            Stage.Component.MultiTouch = false;

            // A cyan rectangle the size of Global.Master at 0.1 alpha, added hidden as the root's
            // first child, so later children are stacked above it.
            MasterBounds = new Sprite()
            {
                Name = "MasterBounds"
            };

            MasterBounds.Graphics.BeginFill(Color32.Cyan);
            // The rectangle spans from the origin to Global.Master.Width by Global.Master.Height.
            MasterBounds.Graphics.DrawRect(0f, 0f, Global.Master.Width, Global.Master.Height);
            MasterBounds.Graphics.EndFill();
            MasterBounds.Alpha = 0.1f;
            MasterBounds.Visible = false;

            AddChild(MasterBounds);

            // Layers must exist before layout, bridges and controls are created, since those are
            // placed into them.
            CreateLayers();

            UpdateLayout();
            CreateSystemInstances();
            // Bridges are created before the dependency load, which only sees what is in
            // BridgesByType at that moment.
            CreateBridges();
            CreateControls();

            // Loading screens and the CRM, CRM oil battle and no-HUD balance test action modes
            // skip loading bridge data entirely.
            if (Environment == EnvironmentTypes.Loading || (Environment == EnvironmentTypes.Action
                                                            && (Stage.World.GetGlobalComponent<GameplayComponent>().GameMode ==
                                                                GameMode.GameMode_CRM ||
                                                                Stage.World.GetGlobalComponent<GameplayComponent>().GameMode ==
                                                                GameMode.GameMode_CRM_OilBattle ||
                                                                Stage.World.GetGlobalComponent<GameplayComponent>().BalanceTestNoHud)))
            {
                // No deps needed
            }
            else
            {
                await AsyncLoadDeps();
            }

            // Stops initialization before menus are registered if the root was cancelled while
            // bridge data was loading.
            RootCancellationTokenSource?.Token.ThrowIfCancellationRequested();

            // Menus are registered only after any bridge data has loaded and the cancellation
            // check has passed.
            PreloadIrisAssets();
            RegisterMenus();
            hudComponent = Stage.World.GetGlobalComponent<HudComponent>();

            // These are plain assignments, so they replace any callbacks already on the HUD
            // component instead of adding to them.
            hudComponent.OnShowErrorPopup = OnShowErrorPopUp;
            hudComponent.OnShowErrorScrollablePopup = OnShowErrorScrollablePopUp;
            hudComponent.OnShowDebugPopup = OnShowDebugPopUp;
            hudComponent.OnShowThrobber = OnShowThrobber;
            hudComponent.OnClearThrobber = OnClearThrobber;
            hudComponent.OnShowServerConnectionThrobber = OnShowServerConnectionThrobber;

            // Listeners run with menus registered and HUD callbacks set, but before the flow
            // starts and before tf_debug or any input handlers exist.
            RootInitialized?.Invoke(this, null);

            InitiateFlow();

            // Text field across the top with a 5 px margin on each side. Width is Master.Width
            // minus 10, so 1920 gives 1910.
            tf_debug = new TextBase
            {
                Name = "tf_debug",

                X = 5f,
                Y = 5f,
                Width = Global.Master.Width - 10f,

                FontName = "Roboto",
                FontSize = 30,
                TextColor = 0xFFFFFFu,
                UseDefaultShadow = true,

                Align = TextFormatAlign.Center,
                VAlign = TextFormatVAlign.Top
            };

            AddChild(tf_debug);

            GlobalEventDispatcher.DebugChanged += DebugChangedHandler;
            Stage.StageResized += OnStageResize;

            Stage.World.AppFocusGained += AppFocusGainedHandler;
            // The back and menu keys fire on key release, not on press.
            Stage.World.GetGlobalComponent<GameInputManagerComponent>()
                .AddKeyReleaseListener(OnBackKeyPress, Keyboard.Key.KEY_BACK);
            Stage.World.GetGlobalComponent<GameInputManagerComponent>()
                .AddKeyReleaseListener(OnMenuKeyPress, Keyboard.Key.KEY_MENU);

            // Only on Windows are keyboard, gamepad and generic input also routed through
            // InputBindingHelper and InputManager_OnInputReceived.
            if (Ixtarex.Engine.GameApplication.Instance.PlatformId == PlatformId.WINDOWS)
            {
                var hint = Game.KeyMapping.LoadHint.GetInstance();
                // A hint setting is saved only when none exists yet, so an existing one is kept.
                if (!hint.isExistsHintSettingJson)
                    hint.SaveHintSetting();
                Stage.World.GetGlobalComponent<GameInputManagerComponent>()
                    .KeyPressedEvent += InputBindingHelper.KeyPressedEvent;
                Stage.World.GetGlobalComponent<GameInputManagerComponent>()
                    .KeyReleasedEvent += InputBindingHelper.KeyReleasedEvent;

                InputManager.OnGamepadInputReceived += InputBindingHelper.GamepadEvent;

                InputManager.OnInputReceived += InputManager_OnInputReceived;
            }

            Stage.World.GetGlobalComponent<HudComponent>().KeyPressedEvent += KeyPressedEventHandler;

            InputManager.OnGamepadConnection += InputManager_OnGamepadConnection;
            // On Windows each gamepad input reaches both InputBindingHelper.GamepadEvent and this
            // handler.
            InputManager.OnGamepadInputReceived += InputManager_OnGamepadInputReceived;

            hudComponent.ShowGamepadPopUpEvent += HudComponent_ShowGamepadPopUpEvent;
            hudComponent.HideGamepadPopUpEvent += HuComponent_HideGamepadPopUpEvent;
        }

        /// <summary>
        /// Loads every registered bridge under one linked token. Cancellation inside a bridge ends
        /// that load quietly, while a cancelled profile fetch or any other failure propagates to
        /// Initialize.
        /// </summary>
        private async Task AsyncLoadDeps()
        {
            // With no bridges there is nothing to wait for, so the profile fetch and timeout are
            // skipped as well.
            if (BridgesByType.Count == 0)
                return;

            var managedTasks = new List<Task>();
            // The linked source lets either the world's cancellation or the local timeout stop
            // every bridge load; it is disposed in finally once all loads finish.
            var tokenSource = CancellationTokenSource.CreateLinkedTokenSource(Stage.World.CancellationToken, default(CancellationToken));

            try
            {
                // The editor skips the profile fetch entirely.
                if (MainLoop.IsEditor)
                {
                    // In the editor the whole load, profile and bridges together, gets 5 seconds;
                    // outside it gets 30 seconds and the player profile is fetched first.
                    tokenSource.CancelAfter(5000);
                }
                else
                {
                    tokenSource.CancelAfter(30000);

                    await PlayerProfileSceneExtension.GetAsyncProfile(Stage.World, tokenSource.Token);
                }

                foreach (var kvp in BridgesByType)
                {
                    var bridge = kvp.Value;

                    // Each bridge loads on the thread pool in parallel; a timeout inside one load
                    // is swallowed so the others and the wait below still complete.
                    managedTasks.Add(Task.Run(async () => {
                        try
                        {
                            await LoadDependencies(bridge, tokenSource.Token);
                        }
                        catch (TaskCanceledException)
                        {
                        }
                    }));
                }

                // Only cancellations are caught per bridge, so any other exception from a load
                // surfaces here and stops Initialize.
                await Task.WhenAll(managedTasks.ToArray());
            }
            finally
            {
                tokenSource?.Dispose();
            }
        }

        /// <summary>
        /// Fire-and-forget. It returns without work on loading screens, when the root is already
        /// cancelled, or when no component is found. Catching OperationCanceledException also
        /// covers TaskCanceledException.
        /// </summary>
        public async void PrecacheNewsFeedIcons()
        {
            try
            {
                if (Environment == EnvironmentTypes.Loading)
                    return;
                RootCancellationTokenSource?.Token.ThrowIfCancellationRequested();

                var component = await Stage.World.CRM.GetUserComponentAsync<GameCrmComponent>(RootCancellationTokenSource.Token);

                if (component == null)
                    return;

                // The preload is delegated to the CRM component, and this method does not wait on
                // its result.
                component.PreloadNewsFeedIcons();
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Fire-and-forget. It forwards the flag to the component's EnablePointcuts, does nothing
        /// if the component is null, and ignores a cancelled lookup.
        /// </summary>
        public async void EnableRootPointcuts(bool isEnabled)
        {
            try
            {
                var component = await Stage.World.CRM.GetUserComponentAsync<GameCrmComponent>(RootCancellationTokenSource.Token);
                component?.EnablePointcuts(isEnabled);
            }
            catch (TaskCanceledException)
            {
            }
        }
    }

    /// <summary>
    /// Binds a display object to an input callback. Prio is 1 unless another value is given.
    /// </summary>
    public class UIMappingInputHandler
    {
        public int Prio { get; set; } = 1;
        private UIInputEventHandler m_EventHandler = null;
        private DisplayObject m_UIObject = null;

        public UIMappingInputHandler(DisplayObject obj, UIInputEventHandler handler, int prio = 1)
        {
            m_UIObject = obj;
            m_EventHandler = handler;
            Prio = prio;
        }

        public DisplayObject UIObject => m_UIObject;
        public UIInputEventHandler EventHandler => m_EventHandler;

        /// <summary>
        /// The return value reports only whether a handler was set, not what the handler did. With
        /// a null handler nothing is called and false is returned. The value argument defaults to
        /// 1.
        /// </summary>
        public bool Invoke(int key, float value = 1f)
        {
            m_EventHandler?.Invoke(m_UIObject, key, value);

            return (m_EventHandler != null);
        }

    }
}
