using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Keeps one object per user session under its root, made of the user components its kind
	/// lists (in the engine, the components of the manager's user template, which names the game's
	/// own kinds: each is the program's one subclass of the kind listed, where it has one), and
	/// finds a user's component once it is initialized.
	/// </summary>
	public class ManagerBase : Component
	{
		readonly Dictionary<Credential, GameObject> users = new Dictionary<Credential, GameObject>();

		/// <summary>
		/// The object the users' objects are made under.
		/// </summary>
		protected virtual GameObject ManagerRoot => GameObject;

		/// <summary>
		/// The component kinds a user object is made of.
		/// </summary>
		public List<Type> UserComponentTypes { get; } = new List<Type>();

		/// <summary>
		/// Raised when a user's component has initialized.
		/// </summary>
		public event EventHandler<UserComponentBase> ComponentAdded;

		internal void OnComponentInitialized(UserComponentBase component)
		{
			ComponentAdded?.Invoke(this, component);
		}

		/// <summary>
		/// The user's object, made on the first call for the session's fed id.
		/// </summary>
		protected Task<GameObject> CreateUserObjectAsync(Session session, CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			if (users.TryGetValue(session.FedId, out GameObject existing) && !existing.IsDisposed())
				return Task.FromResult(existing);
			var user = ManagerRoot.AddGameObject(name: (string)session.FedId);
			users[session.FedId] = user;
			foreach (var type in UserComponentTypes)
			{
				var component = (Component)Activator.CreateInstance(World.SceneKind(type));
				if (component is UserComponentBase userComponent)
				{
					userComponent.Session = session;
					userComponent.Manager = userComponent.Maker = this;
				}
				user.AddComponent(component);
			}
			return Task.FromResult(user);
		}

		public T GetUserComponent<T>(Credential fedId) where T : class
		{
			return users.TryGetValue(fedId, out GameObject user) && !user.IsDisposed() ? user.GetComponent<T>() : null;
		}

		/// <summary>
		/// The component of the first user (on a client, the local player).
		/// </summary>
		public T GetUserComponent<T>() where T : class
		{
			return users.Values.Where(x => !x.IsDisposed()).Select(x => x.GetComponent<T>()).FirstOrDefault(x => x != null);
		}

		public Task<T> GetUserComponentAsync<T>(Credential fedId, CancellationToken ct) where T : class
		{
			return WaitForComponent(() => GetUserComponent<T>(fedId), ct);
		}

		public Task<T> GetUserComponentAsync<T>(CancellationToken ct) where T : class
		{
			return WaitForComponent(() => GetUserComponent<T>(), ct);
		}

		/// <summary>
		/// Waits until the component is there and initialized.
		/// </summary>
		async Task<T> WaitForComponent<T>(Func<T> find, CancellationToken ct) where T : class
		{
			T Ready()
			{
				var found = find();
				return found is UserComponentBase user && !user.IsInitialized ? null : found;
			}

			var ready = Ready();
			if (ready != null)
				return ready;
			var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
			EventHandler<UserComponentBase> added = (sender, component) =>
			{
				var now = Ready();
				if (now != null)
					tcs.TrySetResult(now);
			};
			ComponentAdded += added;
			try
			{
				using (ct.Register(() => tcs.TrySetCanceled()))
				{
					ready = Ready();
					if (ready != null)
						return ready;
					return await tcs.Task;
				}
			}
			finally
			{
				ComponentAdded -= added;
			}
		}
	}
}
