// Stand-in for the engine runtime: a world, which keeps its objects and components and runs
// their lifecycle frame by frame. Global components live on one object and are created on their
// first request; routed events reach the handlers added for them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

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
		}

		public GameObject Root { get; private set; }

		public GameObject Global { get; private set; }

		public Time DeltaTime { get; private set; }

		public Time TotalTime { get; private set; }

		public GameSynchronizationContext Context { get; } = new GameSynchronizationContext();

		public PhysicsComponent Physics => GetGlobalComponent<PhysicsComponent>();

		public IOfflineStorage LocalStorage { get; set; } = new OfflineStorage();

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

		public CancellationToken CancellationToken => cancellation.Token;

		public T GetGlobalComponent<T>() where T : Component, new()
		{
			return Global.GetComponent<T>() ?? Global.AddComponent<T>();
		}

		public IEnumerable<Component> EnumerateActiveComponents() => Global.AllActiveComponents.Concat(Root.AllActiveComponents);

		public IEnumerable<T> EnumerateActiveComponents<T>() where T : class => EnumerateActiveComponents().OfType<T>();

		internal void Created(Component component)
		{
			starting.Add(component);
		}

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
			TotalTime = total;
			List<Component> started = starting.Where(c => !c.IsDestroyed).ToList();
			starting.Clear();
			foreach (Component component in started)
			{
				component.IsStarted = true;
				component.OnStart();
			}
			foreach (Component component in started)
				component.OnPostStart();
			List<Component> active = EnumerateActiveComponents().Where(c => c.IsStarted).ToList();
			foreach (Component component in active)
				if (!component.IsDestroyed)
					component.OnPhysicsUpdate();
			foreach (Component component in active)
				if (!component.IsDestroyed)
					component.OnUpdate();
			foreach (Component component in active)
				if (!component.IsDestroyed)
					component.OnPostUpdate();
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
