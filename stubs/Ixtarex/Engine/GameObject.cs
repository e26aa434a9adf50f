// Stand-in for the engine runtime: a game object of a world, with its children, its components and
// its transform.
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class GameObject : IRoutedEventNode, INativeReference
	{
		static long nextHandle;

		// The object's handle, unique in the process.
		public IntPtr Self { get; } = new IntPtr(System.Threading.Interlocked.Increment(ref nextHandle));

		readonly List<GameObject> children = new List<GameObject>();
		readonly ObservableComponentList components = new ObservableComponentList();

		// The bridges' loads read the world's objects from the thread pool while the frames add to them:
		// the lists are read as copies taken under their lock, and changed under it.
		Component[] ComponentsNow() { lock (components) return components.ToArray(); }

		GameObject[] ChildrenNow() { lock (children) return children.ToArray(); }

		public GameObject(World world, string name)
		{
			World = world;
			Name = name;
		}

		public World World { get; private set; }

		public string Name { get; set; }

		/// <summary>
		/// The template the object was made from, if any.
		/// </summary>
		public Ixtarex.Templates.Template Template { get; set; }

		GameObject parent;

		// Setting it moves the object under another parent (its position in the world is the one it had).
		public GameObject Parent
		{
			get { return parent; }
			set
			{
				if (parent == value)
					return;
				if (parent != null)
					lock (parent.children) parent.children.Remove(this);
				parent = value;
				if (parent != null)
					lock (parent.children) parent.children.Add(this);
			}
		}

		[System.Flags]
		public enum StatusFlags
		{
			None = 0,
			InGame = 1,
		}

		// InGame: the object is alive and under a parent (not released or destroyed).
		public bool GetStatus(StatusFlags flags) => (flags & StatusFlags.InGame) == 0 || (!isDisposed && parent != null);

		public bool Enabled { get; set; } = true;

		/// <summary>
		/// Whether the object is written when its scene is saved.
		/// </summary>
		public bool CanSave { get; set; } = true;

		bool isDisposed;

		public bool IsDisposed() => isDisposed;

		public Vector3 WorldPosition { get; set; }

		public Quaternion WorldRotation { get; set; } = Quaternion.Identity;

		public Vector3 LocalPosition { get; set; }

		public Quaternion LocalRotation { get; set; } = Quaternion.Identity;

		public Vector3 LocalScale { get; set; } = Vector3.One;

		public Vector3 AppliedScale => Parent == null ? LocalScale : Parent.AppliedScale * LocalScale;

		public IEnumerable<GameObject> ParentsAndSelf
		{
			get
			{
				for (GameObject o = this; o != null; o = o.Parent)
					yield return o;
			}
		}

		public Vector3 Front => WorldRotation * Vector3.Front;

		/// <summary>
		/// A world position in the object's own frame.
		/// </summary>
		public Vector3 WorldToObject(Vector3 position) => WorldRotation.Inverse() * (position - WorldPosition);

		public Vector3 ObjectToWorld(Vector3 position) => WorldRotation * position + WorldPosition;

		public Vector3 Up => WorldRotation * Vector3.Up;

		public Vector3 Right => WorldRotation * Vector3.Right;

		public string Path => Parent == null ? Name : Parent.Path + "/" + Name;

		public IEnumerable<GameObject> Children => ChildrenNow();

		public int ChildrenCount => children.Count;

		public IEnumerable<GameObject> AllChildren => ChildrenNow().SelectMany(c => new[] { c }.Concat(c.AllChildren));

		public IEnumerable<Component> Components => ComponentsNow();

		public IEnumerable<Component> AllComponents => ComponentsNow().Concat(ChildrenNow().SelectMany(c => c.AllComponents));

		public IEnumerable<Component> AllActiveComponents => Enabled ? ComponentsNow().Where(c => c.Enabled).Concat(ChildrenNow().SelectMany(c => c.AllActiveComponents)) : Enumerable.Empty<Component>();

		public GameObject AddGameObject(string name)
		{
			GameObject child = new GameObject(World, name);
			child.parent = this;
			lock (children) children.Add(child);
			World.ObjectAdded(child);
			return child;
		}

		/// <summary>
		/// A child made from a template file, or an empty one when no file is named.
		/// </summary>
		public GameObject AddGameObject(string file, string name) => file == null ? AddGameObject(name) : AddGameObjectFromFile(file, name);

		/// <summary>
		/// A child made from a template file: the template that the application registered under
		/// that file's name is applied to it (the engine's template files are not read here).
		/// </summary>
		public GameObject AddGameObjectFromFile(string file, string name = null, Vector3? position = null, Quaternion? rotation = null, CreateOptions options = CreateOptions.Default)
		{
			GameObject child = AddGameObject(name ?? System.IO.Path.GetFileNameWithoutExtension(file));
			child.Template = Ixtarex.Templates.TemplateManager.Default.GetTemplate(file);
			child.Template?.ApplyTo(child);
			// An effect's file (no effect file is loaded) gives a blank object with its animator, as the effects' manager's do.
			if (child.Template == null && file.Split('/').Any(x => x.Equals("vfx", StringComparison.OrdinalIgnoreCase)))
				child.AddComponent<EmbeddedAnimatorComponent>();
			if (position.HasValue)
				child.WorldPosition = position.Value;
			if (rotation.HasValue)
				child.WorldRotation = rotation.Value;
			return child;
		}

		// The same, as the engine's loading task (the template is at hand here, so it is done at once).
		public System.Threading.Tasks.Task<GameObject> AddGameObjectFromFileAsync(string file, string name, Vector3? position, Quaternion? rotation, CreateOptions options, System.Threading.CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			return System.Threading.Tasks.Task.FromResult(AddGameObjectFromFile(file, name, position, rotation, options));
		}

		public GameObject GetChildByName(string name) => ChildrenNow().FirstOrDefault(c => c.Name == name);

		// The object's parents, nearest first.
		public IEnumerable<GameObject> Parents
		{
			get
			{
				for (GameObject p = Parent; p != null; p = p.Parent)
					yield return p;
			}
		}

		// The root object of the model the object was imported with (no model is imported here: each object
		// is its own).
		public GameObject GetColladaRoot() => this;

		// The id the peers know the object by (0 until the synchronization registers it).
		public int NetworkId { get; internal set; }

		public int GetNetworkId() => NetworkId;

		// Ends an object's creation that was left pending (its components start with the next frame).
		public void FinishCreate(object context = null)
		{
		}

		public GameObject GetChildByName(string name, bool isRecursive) => GetChildByName(name) ?? (isRecursive ? ChildrenNow().Select(c => c.GetChildByName(name, true)).FirstOrDefault(c => c != null) : null);

		// A path of child names separated by '/'.
		public GameObject FindObject(string path)
		{
			GameObject current = this;
			foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
				if ((current = current.GetChildByName(name)) == null)
					return null;
			return current;
		}

		public T AddComponent<T>() where T : Component, new() => (T)AddComponent(Construct(() => new T()));

		public T AddComponent<T>(params object[] args) where T : Component => (T)AddComponent(Construct(() => (Component)Activator.CreateInstance(typeof(T), args)));

		public Component AddComponent(Type type) => AddComponent(Construct(() => (Component)Activator.CreateInstance(type)));

		Component Construct(Func<Component> create)
		{
			GameObject previous = Component.Constructing;
			Component.Constructing = this;
			try
			{
				return create();
			}
			finally
			{
				Component.Constructing = previous;
			}
		}

		public Component AddComponent(Component component)
		{
			component.GameObject = this;
			lock (components) components.Add(component);
			component.Create();
			World.Created(component);
			for (GameObject o = this; o != null; o = o.Parent)
				o.AnyChildComponentAdded?.Invoke(this, new ComponentListItemArgs(component));
			return component;
		}

		public void RemoveComponent(Component component)
		{
			bool removed;
			lock (components) removed = components.Remove(component);
			if (removed)
			{
				component.Stop();
				for (GameObject o = this; o != null; o = o.Parent)
					o.AnyChildComponentRemoved?.Invoke(this, new ComponentListItemArgs(component));
			}
		}

		// Raised on an object and on each of its parents when a component is added to it or below it.
		public event EventHandler<ComponentListItemArgs> AnyChildComponentAdded;

		public event EventHandler<ComponentListItemArgs> AnyChildComponentRemoved;

		public T GetComponent<T>() where T : class => ComponentsNow().OfType<T>().FirstOrDefault();

		// The component of type T on the object at a path ("/a/b/c" or "/a/b/c:Kind"; the part after ':'
		// names the component's kind): the object is this one or a descendant whose path ends so.
		public T FindComponent<T>(string path) where T : class
		{
			string objectPath = path.Split(':')[0].Trim('/');
			GameObject found = new[] { this }.Concat(AllChildren).FirstOrDefault(o => o.Path == objectPath || (o.Path != null && o.Path.EndsWith("/" + objectPath)));
			return found?.GetComponent<T>();
		}

		public Component GetComponent(Type type) => ComponentsNow().FirstOrDefault(type.IsInstanceOfType);

		public int GetComponentIndex(Component component) => components.IndexOf(component);

		public IEnumerable<T> GetComponents<T>() where T : class => ComponentsNow().OfType<T>();

		// Brackets a batch of transform writes; each write is applied at once here.
		public void BeginTransformUpdate()
		{
		}

		public void EndTransformUpdate()
		{
		}

		public void Destroy()
		{
			if (isDisposed)
				return;
			isDisposed = true;
			foreach (GameObject child in ChildrenNow())
				child.Destroy();
			foreach (Component component in ComponentsNow())
				RemoveComponent(component);
			if (Parent != null)
				lock (Parent.children) Parent.children.Remove(this);
		}
	}
}
