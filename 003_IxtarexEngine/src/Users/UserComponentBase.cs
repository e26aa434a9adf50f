using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A component of one user's object, made by a manager for the user's session. When it starts
	/// it runs Init, then InitAsync; once that has run it counts as initialized and its manager
	/// tells that it was added.
	/// </summary>
	public class UserComponentBase : Component
	{
		public Session Session { get; set; }

		public Credential FedId => Session?.FedId ?? default(Credential);

		public ManagerBase Manager { get; set; }

		// The manager whose user object holds this component (a social component's Manager is the
		// social manager's, whoever made it): it tells that the component was added too.
		internal ManagerBase Maker { get; set; }

		public bool IsInitialized { get; private set; }

		/// <summary>
		/// True for the user of this device: on a client every user object is the local player's;
		/// on a server none is.
		/// </summary>
		public bool BelongsToLocalPlayer => World.IsServer != true;

		public override void OnStart()
		{
			base.OnStart();
			Init();
			RunInit(CancellationToken).FireAndForgetTask();
		}

		async Task RunInit(CancellationToken ct)
		{
			await InitAsync(ct);
			if (ct.IsCancellationRequested)
				return;
			IsInitialized = true;
			Manager?.OnComponentInitialized(this);
			if (Maker != Manager)
				Maker?.OnComponentInitialized(this);
		}

		protected virtual void Init()
		{
		}

		protected virtual Task InitAsync(CancellationToken ct)
		{
			return Task.CompletedTask;
		}
	}
}
