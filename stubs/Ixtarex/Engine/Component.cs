// Stand-in for the engine runtime's component model: a component of a game object. The world runs
// its lifecycle: OnCreate when added, OnStart and OnPostStart at the next frame, OnUpdate and
// OnPostUpdate each frame, OnStop and OnDestroy when it or its object is destroyed.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class Component : IRoutedEventNode, Ixtarex.Templates.ITemplatable
	{
		bool enabled = true;
		CancellationTokenSource cancellation = new CancellationTokenSource();
		Logger log;

		public GameObject GameObject { get; internal set; }

		// The engine makes a component inside the object it is added to: the object is known while the
		// component's constructor runs.
		[ThreadStatic]
		internal static GameObject Constructing;

		public Component()
		{
			GameObject = Constructing;
		}

		// Before it is added to an object, a component belongs to the application's world.
		public World World => GameObject?.World ?? GameApplication.Instance?.World;

		// The component's own name when one is given, else its object's.
		public string Name
		{
			get { return name ?? GameObject?.Name; }
			set { name = value; }
		}

		string name;

		public bool IsStarted { get; internal set; }

		/// <summary>
		/// Whether OnCreate has run.
		/// </summary>
		public bool Created { get; private set; }

		/// <summary>
		/// Whether the component is updated while its world loads a level.
		/// </summary>
		public bool UpdateOnLoad { get; set; }

		/// <summary>
		/// Whether the component is updated while the game is paused.
		/// </summary>
		public bool UpdateOnPause { get; set; }

		public bool IsDestroyed { get; internal set; }

		public CancellationToken CancellationToken => cancellation.Token;

		public bool Enabled
		{
			get { return enabled; }
			set
			{
				if (enabled == value)
					return;
				enabled = value;
				if (!IsStarted)
					return;
				if (value)
					OnActivate();
				else
					OnDeactivate();
			}
		}

		public bool Active
		{
			get { return Enabled; }
			set { Enabled = value; }
		}

		public bool CanSave { get; set; } = true;

		public Logger Log => log ?? (log = new Logger(GetType().Name));

		public T GetComponent<T>() where T : class => GameObject?.GetComponent<T>();

		public delegate void PropertyChangedDelegate(Component sender, string propertyName);

		public event PropertyChangedDelegate PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, propertyName);
		}

		/// <summary>
		/// Stores the value and tells of the change; false when the value was already there.
		/// </summary>
		protected bool NotifySet<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
				return false;
			field = value;
			OnPropertyChanged(propertyName);
			return true;
		}

		/// <summary>
		/// Waits until the named property of this component holds a value the predicate accepts
		/// (now, or at one of its changes).
		/// </summary>
		protected async System.Threading.Tasks.Task AwaitPredicate<T>(string propertyName, Func<T, bool> predicate, CancellationToken ct)
		{
			var property = GetType().GetProperty(propertyName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
			var reached = new System.Threading.Tasks.TaskCompletionSource<bool>(System.Threading.Tasks.TaskCreationOptions.RunContinuationsAsynchronously);
			PropertyChangedDelegate changed = (sender, name) =>
			{
				if (name == propertyName && predicate((T)property.GetValue(this)))
					reached.TrySetResult(true);
			};
			PropertyChanged += changed;
			try
			{
				if (predicate((T)property.GetValue(this)))
					return;
				using (ct.Register(() => reached.TrySetCanceled(ct)))
					await reached.Task;
			}
			finally
			{
				PropertyChanged -= changed;
			}
		}

		public void Destroy()
		{
			GameObject?.RemoveComponent(this);
		}

		internal void Create()
		{
			OnCreate();
			Created = true;
		}

		internal void Stop()
		{
			if (IsDestroyed)
				return;
			IsDestroyed = true;
			cancellation.Cancel();
			if (IsStarted && Enabled)
				OnDeactivate();
			if (IsStarted)
				OnStop();
			OnDestroy();
		}

		protected virtual void OnCreate()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		public virtual void OnStart()
		{
		}

		public virtual void OnPostStart()
		{
		}

		public virtual void OnPhysicsUpdate()
		{
		}

		public virtual void OnUpdate()
		{
		}

		public virtual void OnPostUpdate()
		{
		}

		/// <summary>
		/// Run by the engine's editor each frame; there is no editor here.
		/// </summary>
		public virtual void OnEditorUpdate()
		{
		}

		public virtual void OnStop()
		{
		}

		public virtual void OnActivate()
		{
		}

		public virtual void OnDeactivate()
		{
		}

		// Called by the renderer for each view it draws (no renderer here: never called).
		public virtual void OnRender(RenderInfo renderInfo)
		{
		}

		public virtual void OnBefore3DRender(RenderInfo renderInfo)
		{
		}

		// The component's own name (shown in the editor).
		public string ComponentName { get; private set; }

		protected void SetName(string name, bool unique) => ComponentName = name;

		// The template the component was made from.
		public Ixtarex.Templates.TObject Template { get; set; }

		// The properties whose value is saved in the object's template (the editor's overrides).
		public HashSet<string> TemplateOverrides { get; } = new HashSet<string>();

		public void SetTemplateOverride(Ixtarex.Templates.TName name, bool overridden)
		{
			if (overridden)
				TemplateOverrides.Add(name.Name);
			else
				TemplateOverrides.Remove(name.Name);
		}

		// The fast access under the names that derived classes call on their base.
		protected static int __IFastAccess_GetMemberToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);

		protected void __IFastAccess_SetFastValue(int token, int level, object value) => __n93c51a8a61f0a7dde6eca4fe(token, level, value);

		protected object __IFastAccess_GetFastValue(int token, int level) => __n7e112281d370f3d69a0cd4d1(token, level);

		protected static int __FastAccess(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);

		protected static int GetFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);

		protected static int ivk(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);

		protected internal void SetFastValue(int token, int level, object value) => __n93c51a8a61f0a7dde6eca4fe(token, level, value);

		protected internal object GetFastValue(int token, int level) => __n7e112281d370f3d69a0cd4d1(token, level);

		// Called at the fixed simulation rate, before OnUpdate.
		public virtual void OnConstantUpdate()
		{
		}

		// The editor's switch for properties that are never edited by hand ([EnabledIf(nameof(Disabled))]).
		protected bool Disabled => false;

		// The engine's fast field access by token: a component of the stand-in has no field of its
		// own to reach, so every token that reaches the base is unknown.
		protected static int __ne3d4c169e652bd281002979e(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			throw new System.Collections.Generic.KeyNotFoundException(fastTokenKey.MemberName);
		}

		protected static int __n7dc579d22ecb15f43fb212af(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			throw new System.Collections.Generic.KeyNotFoundException(fastTokenKey.MemberName);
		}

		protected void __n93c51a8a61f0a7dde6eca4fe(int token, int level, object value)
		{
			throw new Ixtarex.Aspects.FastAccessException(token);
		}

		protected object __n7e112281d370f3d69a0cd4d1(int token, int level)
		{
			throw new Ixtarex.Aspects.FastAccessException(token);
		}

		protected void __internalSet(int token, int level, object value) => __n93c51a8a61f0a7dde6eca4fe(token, level, value);

		protected object __internalGet(int token, int level) => __n7e112281d370f3d69a0cd4d1(token, level);
	}
}
