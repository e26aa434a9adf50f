// Stand-in for the engine runtime: a world, which keeps its objects and components and runs
// their lifecycle frame by frame. Global components live on one object and are created on their
// first request; routed events reach the handlers added for them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class World : IRoutedEventNode
	{
		readonly List<Component> starting = new List<Component>();
		readonly Dictionary<object, Delegate> handlers = new Dictionary<object, Delegate>();
		readonly Stopwatch clock = Stopwatch.StartNew();
		CancellationTokenSource cancellation = new CancellationTokenSource();

		public World()
		{
			Root = new GameObject(this, "Root");
			Global = new GameObject(this, "Global");
			SceneComponents = new GameObject(this, "SceneComponents");
			LevelComponents = new GameObject(this, "LevelComponents");
		}

		public GameObject Root { get; private set; }

		TimeSpan clockOffset;

		// The server's clock: the game's server runs on this machine, so it is this machine's UTC time, which
		// the host may set (it runs on from the time set).
		public DateTime GetWorldServerTime() => DateTime.UtcNow + clockOffset;

		public void SetServerTime(DateTime utc) => clockOffset = utc - DateTime.UtcNow;

		public GameObject Global { get; private set; }

		public Time DeltaTime { get; private set; }

		public Time TotalTime { get; private set; }

		/// <summary>The number of frames run so far.</summary>
		public long TotalFrames { get; private set; }

		public GameSynchronizationContext Context { get; } = new GameSynchronizationContext();

		public PhysicsComponent Physics => GetGlobalComponent<PhysicsComponent>();

		// The stand-in's physics holds no colliders, so a line meets nothing.
		public CollisionResult CollideClosestWithLine(Line3 line, CollisionMask mask) => new CollisionResult();

		public LocalStorageComponent LocalStorage => GetGlobalComponent<LocalStorageComponent>();

		// Raised on each worker thread before it runs a task of this world.
		public event Action ThreadInit;

		public System.Threading.Tasks.Task RunTask(Action action, Ixtarex.Util.ThreadPool.Priority priority)
		{
			return System.Threading.Tasks.Task.Run(() =>
			{
				ThreadInit?.Invoke();
				action();
			});
		}

		public System.Threading.Tasks.Task RunTask(Func<System.Threading.Tasks.Task> action, Ixtarex.Util.ThreadPool.Priority priority)
		{
			return System.Threading.Tasks.Task.Run(() =>
			{
				ThreadInit?.Invoke();
				return action();
			});
		}

		// Whether the world runs without a screen (a server or a bot), so it draws and plays nothing.
		public bool Headless { get; set; }

		public LocalizationFormatterComponent LocalizationFormatter => GetSceneComponent<LocalizationFormatterComponent>();

		public CancellationToken CancellationToken => cancellation.Token;

		public CancellationToken LevelCancellationToken => cancellation.Token;

		bool? isServer;

		/// <summary>
		/// True in a server's world, false in a client's, null when nobody said; true too in the
		/// body of a request that the world serves as the server's side (RemoteRequestContext).
		/// </summary>
		public bool? IsServer
		{
			get => RemoteRequestContext.RunsServerSideOf(this) ? true : isServer;
			set => isServer = value;
		}

		PlayMode playMode = PlayMode.PLAY;

		public PlayMode PlayMode
		{
			get => playMode;
			set
			{
				if (playMode == value)
					return;
				playMode = value;
				PlayModeChanged?.Invoke(this, new PlayModeChangedEventArgs(value));
			}
		}

		public event EventHandler<PlayModeChangedEventArgs> PlayModeChanged;

		// Which render layers the renderer draws, a bit each (kept; nothing is drawn).
		public int RenderFilterMask { get; set; } = -1;

		/// <summary>
		/// The level the world last loaded (levels' content is the engine's; not loaded here).
		/// </summary>
		public LevelArguments CurrentLevelArguments { get; private set; }

		public string CurrentLevelPath { get; set; }

		/// <summary>
		/// The scene's components (the engine's scene content is not rebuilt here).
		/// </summary>
		public GameObject SceneComponents { get; private set; }

		/// <summary>
		/// The current level's own components (the level's content is not rebuilt here).
		/// </summary>
		public GameObject LevelComponents { get; private set; }

		public System.Threading.Tasks.Task LoadLevel(LevelArguments level, CancellationToken ct)
		{
			LoadingScene?.Invoke(this, EventArgs.Empty);
			CurrentLevelArguments = level;
			CurrentLevelPath = level?.TemplateFile;
			LoadedScene?.Invoke(this, EventArgs.Empty);
			return System.Threading.Tasks.Task.CompletedTask;
		}

		/// <summary>
		/// Raised once a level's file is loaded.
		/// </summary>
		public event EventHandler LoadedScene;

		/// <summary>
		/// Loads a level by its file (the level's content is the engine's; not loaded here).
		/// </summary>
		public System.Threading.Tasks.Task LoadLevelFromFile(string levelPath, CancellationToken ct = default)
		{
			CurrentLevelPath = levelPath;
			LoadedScene?.Invoke(this, EventArgs.Empty);
			return System.Threading.Tasks.Task.CompletedTask;
		}

		/// <summary>
		/// The world's components of the kinds the filter accepts.
		/// </summary>
		public ComponentGroup GetGroup(Func<Type, bool> filter, ComponentGroupOptions options)
		{
			var group = new ComponentGroup(filter, options);
			group.Components.AddRange(Global.AllComponents.Concat(Root.AllComponents).Where(c => filter(c.GetType())));
			return group;
		}

		public ServerComponent Server => EnumerateActiveComponents<ServerComponent>().FirstOrDefault() ?? Global.AllComponents.Concat(Root.AllComponents).OfType<ServerComponent>().FirstOrDefault();

		public ClientComponent Client => Global.AllComponents.Concat(Root.AllComponents).OfType<ClientComponent>().FirstOrDefault();

		public AuthenticationComponent Authentication => GetSceneComponent<AuthenticationComponent>();

		public OnlinePlatformComponent OnlinePlatform => GetSceneComponent<OnlinePlatformComponent>();

		public MatchmakingComponent Matchmaking => GetSceneComponent<MatchmakingComponent>();

		public ProfileManagerComponent Profile => GetSceneComponent<ProfileManagerComponent>();

		public SocialManager Social => GetSceneComponent<SocialManager>();

		public ClanManager Clan => GetSceneComponent<ClanManager>();

		public MessagingManager Messaging => GetSceneComponent<MessagingManager>();

		public BrowserComponent Browser => Global.AllComponents.OfType<BrowserComponent>().FirstOrDefault();

		public UserPreferencesComponent UserPreferences => Global.AllComponents.OfType<UserPreferencesComponent>().FirstOrDefault();

		public CrmManager CRM => GetSceneComponent<CrmManager>();

		// The scene's tracking, which the engine tells of the game's inventory, friends, sign-in and bans (the game's kind).
		public TrackingComponent Tracking => GetSceneComponent<TrackingComponent>();

		public SynchronizationComponent Synchronization => GetSceneComponent<SynchronizationComponent>();

		public LocalizationComponent Localization => GetSceneComponent<LocalizationComponent>();

		public TemporaryCache TemporaryCache => TemporaryCache.Instance;

		public Commander Commander { get; } = new Commander();

		/// <summary>
		/// The host's pause and resume of the application; the game may clear them, so they are
		/// plain delegates.
		/// </summary>
		public Action AppResumed;

		public void OnAppResumed() => AppResumed?.Invoke();

		public Action AppPause;

		public void OnAppPause() => AppPause?.Invoke();

		public bool ShowUnuloadVariable { get; set; }

		/// <summary>
		/// Loads the level from its file after the delay.
		/// </summary>
		public async System.Threading.Tasks.Task StartDelayedLoadLevel(string levelPath, float delaySeconds, bool unloadCurrent = false)
		{
			await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(delaySeconds));
			await LoadLevelFromFile(levelPath, LevelCancellationToken);
		}

		public event Action AppFocusGained;

		public event Action AppFocusLost;

		public void OnAppFocusGained() => AppFocusGained?.Invoke();

		public void OnAppFocusLost() => AppFocusLost?.Invoke();

		public class ExceptionOccuredArgs : EventArgs
		{
			public ExceptionOccuredArgs(Exception exception)
			{
				Exception = exception;
			}

			public Exception Exception { get; private set; }

			/// <summary>
			/// Set by a handler that dealt with the exception.
			/// </summary>
			public bool Cancel { get; set; }
		}

		/// <summary>
		/// Raised when a component's step throws; unless a handler cancels it, it is thrown on.
		/// </summary>
		public event EventHandler<ExceptionOccuredArgs> ExceptionOccured;

		void Run(Component component, Action<Component> step)
		{
			try
			{
				step(component);
			}
			catch (Exception e)
			{
				var args = new ExceptionOccuredArgs(e);
				ExceptionOccured?.Invoke(this, args);
				if (!args.Cancel)
					throw;
			}
		}

		public void Dispose()
		{
			Destroy();
		}

		// A fight level's own rules (its victory rule and its multiplayer) come with the level's template,
		// set up with its factions, objectives and synchronization; no level's content is loaded here, so
		// they are the level's components where one holds them, else none (the game's callers allow null).
		static readonly Type[] LevelKinds = { typeof(Game.FightManagerComponent), typeof(Game.MultiplayerComponent) };

		public T GetGlobalComponent<T>() where T : Component, new()
		{
			if (LevelKinds.Contains(typeof(T)))
				return LevelComponents.GetComponent<T>();
			// A player's CRM is its manager's, launched on the player's CRM session: the first
			// player's is found, none is made here (one made without a session cannot launch).
			if (typeof(CRMComponent).IsAssignableFrom(typeof(T)))
				return Global.AllComponents.OfType<T>().FirstOrDefault();
			// Any other user component (the profile, the social's, the chats) is likewise the first user's, on a
			// client the local player's, where the managers made one.
			if (typeof(UserComponentBase).IsAssignableFrom(typeof(T)) && Global.AllComponents.OfType<T>().FirstOrDefault() is T user)
				return user;
			// The scene's objects (its "UI" object holds the HUD's components) hold world-wide ones too.
			return Global.GetComponent<T>() ?? SceneComponents.AllComponents.OfType<T>().FirstOrDefault() ?? Global.AddComponent<T>();
		}

		// The engine makes a world's managers from the game's scene, which names the game's own kind
		// of each; no scene is loaded here, so one made on request is the program's one subclass of
		// the kind asked for, where the program has one.
		T GetSceneComponent<T>() where T : Component => Global.AllComponents.OfType<T>().FirstOrDefault() ?? (T)Global.AddComponent(SceneKind(typeof(T)));

		internal static Type SceneKind(Type kind)
		{
			var kinds = kind.Assembly.GetTypes().Where(t => t.IsSubclassOf(kind) && !t.IsAbstract).Take(2).ToList();
			return kinds.Count == 1 ? kinds[0] : kind;
		}

		public IEnumerable<Component> EnumerateActiveComponents() => Global.AllActiveComponents.Concat(Root.AllActiveComponents);

		public IEnumerable<T> EnumerateActiveComponents<T>() where T : class => EnumerateActiveComponents().OfType<T>();

		public IEnumerable<T> EnumerateActiveComponents<T>(ComponentGroupOptions options) where T : class => EnumerateActiveComponents<T>();

		internal void Created(Component component)
		{
			lock (starting) starting.Add(component);
			AnyComponentAdded?.Invoke(new ComponentListItemArgs(component));
		}

		internal void ObjectAdded(GameObject gameObject)
		{
			AnyObjectAdded?.Invoke(new GameObjectListItemArgs(gameObject));
		}

		// Raised for every component and object added to the world.
		public event Action<ComponentListItemArgs> AnyComponentAdded;

		public event Action<GameObjectListItemArgs> AnyObjectAdded;

		// Raised before and after a level's scene is loaded.
		public event EventHandler LoadingScene;

		// A development build (the -dev command-line switch).
		public bool IsDev() => GameApplication.Instance?.Args?.Get("dev") == "true";

		public bool IsRunning => PlayMode == PlayMode.PLAY;

		// The fixed step of OnConstantUpdate.
		public Time ConstantDeltaTime { get; set; } = Time.FromSeconds(1f / 30f);

		public bool Paused { get; private set; }

		public Ixtarex.Templates.TemplateContext CreateTemplateContext() => new Ixtarex.Templates.TemplateContext(this);

		public StaticBatchingComponent StaticBatchingComponent => EnumerateActiveComponents<StaticBatchingComponent>().FirstOrDefault();

		// The renderer's technique names, the current one chosen by the game.
		public class TechniqueMapType
		{
			public string Current { get; set; }
		}

		public TechniqueMapType TechniqueMap { get; } = new TechniqueMapType();

		// Raised by the renderer before and after it draws a layer (nothing is drawn here).
		public delegate void RenderLayerHandlerCallback(int layer);

		public event RenderLayerHandlerCallback OnBeginRenderLayer;

		public event RenderLayerHandlerCallback OnEndRenderLayer;

		// The legal data of the CRM (age and country restrictions), when the scene has it.
		public CRMLegalDataComponent CRMLegalData => Global.GetComponent<CRMLegalDataComponent>() ?? EnumerateActiveComponents<CRMLegalDataComponent>().FirstOrDefault();

		// The serializers' settings of the scene's network streams (none here).
		public object SceneSerializersSettings => null;

		public Time PhysicsDeltaTime => ConstantDeltaTime;

		// The first component of a type in the world (its global components first).
		public T GetComponent<T>() where T : class => Global.GetComponent<T>() ?? Root.AllComponents.OfType<T>().FirstOrDefault();

		// An object made from a template file, under a parent (the root by default).
		public System.Threading.Tasks.Task<GameObject> CreateObjectFromFileAsync(string file, GameObject parent, Vector3? position, Quaternion? rotation, CreateOptions options, CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			return System.Threading.Tasks.Task.FromResult((parent ?? Root).AddGameObjectFromFile(file, null, position, rotation, options));
		}

		readonly Dictionary<string, GameObjectPool> pools = new Dictionary<string, GameObjectPool>();

		// The pool of a template's objects (one per template file).
		public GameObjectPool GetGameObjectPool(Ixtarex.Templates.TObject template)
		{
			string key = template.SourceName ?? "";
			lock (pools)
			{
				if (!pools.TryGetValue(key, out GameObjectPool pool))
					pools[key] = pool = new GameObjectPool(template);
				return pool;
			}
		}

		public DlcManager Dlc { get; } = new DlcManager();

		// The layers whose objects are not drawn.
		public HashSet<string> GlobalExcludeLayers { get; } = new HashSet<string>();

		public void Pause() => Paused = true;

		public void Unpause() => Paused = false;

		public DateTime GetServerTime() => GetWorldServerTime();

		public System.Threading.Tasks.Task<DateTime> GetServerTime(CancellationToken ct) => System.Threading.Tasks.Task.FromResult(GetWorldServerTime());

		public CameraComponent MainCamera => EnumerateActiveComponents<CameraComponent>().FirstOrDefault();

		public AudioComponent Audio => Headless ? null : GetGlobalComponent<AudioComponent>();

		// What the renderer counts per frame (nothing is drawn: the frame rate is the world's).
		public class RenderStatsType
		{
			public int DrawCalls { get; set; }

			public int Triangles { get; set; }

			public int FPS { get; set; }
		}

		public RenderStatsType RenderStats { get; } = new RenderStatsType();

		public void AddHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler)
		{
			handlers.TryGetValue(routedEvent, out Delegate existing);
			handlers[routedEvent] = Delegate.Combine(existing, handler);
		}

		public void RemoveHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler)
		{
			if (handlers.TryGetValue(routedEvent, out Delegate existing))
				handlers[routedEvent] = Delegate.Remove(existing, handler);
		}

		public void RaiseEvent<T>(RoutedEvent<T> routedEvent, T args)
		{
			if (handlers.TryGetValue(routedEvent, out Delegate handler) && handler != null)
				((RoutedEventHandler<T>)handler)(this, args);
		}

		public virtual void Update()
		{
			Time total = Time.FromSeconds((float)clock.Elapsed.TotalSeconds);
			DeltaTime = total - TotalTime;
			if (DeltaTime.Seconds > 0)
				RenderStats.FPS = (int)(1f / DeltaTime.Seconds);
			TotalTime = total;
			TotalFrames++;
			List<Component> started;
			lock (starting)
			{
				started = starting.Where(c => !c.IsDestroyed).ToList();
				starting.Clear();
			}
			foreach (Component component in started)
			{
				component.IsStarted = true;
				Run(component, c => c.OnStart());
				if (component.Enabled)
					Run(component, c => c.OnActivate());
			}
			foreach (Component component in started)
				Run(component, c => c.OnPostStart());
			// The scene's and the level's components run each frame as the others (the level's Flash UI among them).
			List<Component> active = EnumerateActiveComponents().Concat(SceneComponents.AllActiveComponents).Concat(LevelComponents.AllActiveComponents)
				.Where(c => c.IsStarted && (!Paused || c.UpdateOnPause)).ToList();
			foreach (Component component in active)
				if (!component.IsDestroyed)
					Run(component, c => c.OnPhysicsUpdate());
			foreach (Component component in active)
				if (!component.IsDestroyed)
					Run(component, c => c.OnConstantUpdate());
			foreach (Component component in active)
				if (!component.IsDestroyed)
					Run(component, c => c.OnUpdate());
			foreach (Component component in active)
				if (!component.IsDestroyed)
					Run(component, c => c.OnPostUpdate());
			Context.Run();
		}

		public void Destroy()
		{
			cancellation.Cancel();
			Root.Destroy();
			Global.Destroy();
		}
	}
}
