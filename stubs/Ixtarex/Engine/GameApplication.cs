// Stand-in for the engine runtime: the application that the main loop makes from the command
// line; it holds the arguments and the world, and runs a frame of it at each tick until it quits.
namespace Ixtarex.Engine
{
	public class GameApplication
	{
		public static GameApplication Instance { get; private set; }

		public GameApplication(string[] args)
		{
			Args = new ApplicationArgs(args);
			Context = new GameSynchronizationContext();
			Instance = this;
			World = new World();
			Worlds.Add(World);
		}

		public ApplicationArgs Args { get; private set; }

		public static bool UseDlc => Instance?.Args.UseDlc == true;

		// The application's settings object, the game definition's "Settings" child: the settings
		// components (debug preferences, ...), the game's kind of settings component made with it.
		public GameObject Settings => GameDefinition.GetChildByName("Settings") ?? MakeSettings();

		GameObject MakeSettings()
		{
			GameObject settings = GameDefinition.AddGameObject("Settings");
			settings.AddComponent(World.SceneKind(typeof(AbstractSettingsComponent)));
			return settings;
		}

		// The device's kind as the host names it ("PC", a phone's model, ...); null when it said none.
		public string Device { get; set; }

		// Whether the host mirrors the game to a second screen.
		public static bool IsTwinViewConnected { get; set; }

		public string DataCenter => Args.DataCenter;

		public string Silo => Args.Get("silo");

		// The time the last frame took.
		public Time ApplicationDeltaTime => World.DeltaTime;

		// The packs' features that are asked for by default (e.g. "lowres").
		public System.Collections.Generic.HashSet<string> DefaultDLCFeatures { get; } = new System.Collections.Generic.HashSet<string>();

		public void AddDefaultDLCFeatures(string feature) => DefaultDLCFeatures.Add(feature);

		public bool HasActiveDLCFeature(string feature) => DefaultDLCFeatures.Contains(feature);

		// The active features are the default ones as they stand: there is no list to refresh.
		public void UpdateDLCFeatures()
		{
		}

		// The frame rate the main loop is held to, and whether the device's extra screen is used.
		public int FrameRateLimit { get; private set; }

		public void SetFrameRateLimit(int limit) => FrameRateLimit = limit;

		// The frames per second the renderer is held to (a debug setting; -1: not held).
		public float FramerateLimit { get; set; } = -1f;

		public bool ExtraScreenEnabled { get; private set; }

		public void OnExtraScreenValueChanged(bool enabled) => ExtraScreenEnabled = enabled;

		// Makes the downloaded packs' files found first (they are read from the working directory here).
		public bool DlcSearchPathSet { get; private set; }

		public void SetupDlcSearchPath() => DlcSearchPathSet = true;

		// Whether the device is that gaming phone (its screen's refresh rates); the host says so.
		public bool IsROGPhone { get; set; }

		public bool isROGPhone() => IsROGPhone;

		/// <summary>
		/// The worlds this process runs: the first, and the server worlds a server hosts.
		/// </summary>
		public System.Collections.Generic.List<World> Worlds { get; } = new System.Collections.Generic.List<World>();

		public string ClientId => Args.Get("clientId");

		// The game's product id: the first field of the client id (e.g. "1234:..."); the social
		// service's requests name the game they came from by it.
		public string Pid => ClientId?.Split(':')[0];

		public string DeviceId => Args.DeviceId;

		// The folder of the game's data files.
		public string DataPath => Args.Get("dataPath") ?? System.AppContext.BaseDirectory;

		GameObject gameDefinition;

		/// <summary>
		/// The game's definition object: the components that configure the whole game, its
		/// definition component (the game's kind of it) first.
		/// </summary>
		public GameObject GameDefinition
		{
			get
			{
				if (gameDefinition == null)
				{
					gameDefinition = new GameObject(World, "GameDefinition");
					gameDefinition.AddComponent(World.SceneKind(typeof(GameDefinitionComponent)));
					// The device's performance profile (the settings' power saving switches it).
					gameDefinition.AddComponent(World.SceneKind(typeof(LegacyPerformanceProfileComponent)));
					// The level files the game ships (none in this build).
					gameDefinition.AddComponent(typeof(LevelsComponent));
				}
				return gameDefinition;
			}
		}

		/// <summary>
		/// The host's reports that the application came to the front or left it.
		/// </summary>
		public event System.Action AppFocusGained;

		public event System.Action AppFocusLost;

		public void OnAppFocusGained() => AppFocusGained?.Invoke();

		public void OnAppFocusLost() => AppFocusLost?.Invoke();

		/// <summary>
		/// The packs' downloads, when the command line gives where they are (-dlcUrl).
		/// </summary>
		public DownloadableContent DownloadableContent => Args.Get("dlcUrl") is string url ? new DownloadableContent(new System.Uri(url)) : null;

		/// <summary>
		/// The build's version and revision, as the host sets them.
		/// </summary>
		public string Version { get; set; }

		public string Revision { get; set; }

		// The renderer's stack of targets drawn into (nothing is drawn).
		public System.Collections.Generic.Stack<System.IntPtr> RenderTargets { get; } = new System.Collections.Generic.Stack<System.IntPtr>();

		public void PushRenderTarget(System.IntPtr target) => RenderTargets.Push(target);

		public void PopRenderTarget() => RenderTargets.Pop();

		public void ClearBuffers()
		{
		}

		// The device's country (two letters).
		public string Country => System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName;

		// Whether crash logs are written (a debug preference).
		public bool EnableCrashesLog { get; set; }

		// The game's definition component (on the definition object).
		public GameDefinitionComponent Defs => GameDefinition.GetComponent<GameDefinitionComponent>() ?? (GameDefinitionComponent)GameDefinition.AddComponent(World.SceneKind(typeof(GameDefinitionComponent)));

		/// <summary>
		/// The engine's glitch tasks (work it spreads over frames) are not rebuilt: there are none
		/// to run while a task is joined.
		/// </summary>
		public bool CanConsumeGlitchTasks() => false;

		public void ConsumeGlitchTasks(double seconds)
		{
		}

		/// <summary>
		/// The key of the game's section in a player's stored profile.
		/// </summary>
		public string GameProfileSelector => Args.Get("gameProfileSelector") ?? "_dhc";

		public string ServerClientId => Args.Get("serverClientId");

		public World World { get; private set; }

		public float ScreenScale { get; set; } = 1f;

		public PlatformId PlatformId => PlatformId.Android;

		public GameSynchronizationContext Context { get; private set; }

		public bool IsQuitting { get; private set; }

		// The renderer's warm-up: nothing is rendered in this stand-in.
		public void CommitRenderWarmup()
		{
		}

		public void Update()
		{
			Context.Run();
			World.Update();
		}

		public void Quit()
		{
			IsQuitting = true;
		}
	}
}
