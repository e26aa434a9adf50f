using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The world's sign-in to the online platform. A server signs in with its super credential; a
	/// client with its anonymous credential, made on first use. The session is opened once and kept.
	/// </summary>
	[Component("Online Platform/Authentication", false)]
	public class AuthenticationComponent : Component
	{
		public const int DefaultTimeoutMS = 60000;

		Federation federation;

		public Session Session { get; protected set; }

		public Credential SuperCredential { get; set; } = GameApplication.Instance?.Args.SuperCredential;

		public string SuperPassword { get; set; } = GameApplication.Instance?.Args.SuperPassword;

		public Credential AnonymousCredential { get; set; }

		public string AnonymousPassword { get; set; }

		public string DeviceId { get; set; } = GameApplication.Instance?.Args.DeviceId ?? "default";

		public Credential FedId => Session?.FedId ?? default(Credential);

		public bool IsFullyBanned => Session?.IsFullyBanned ?? false;

		public bool CanMakeRequests => Session != null && Session.IsOpen;

		public event EventHandler<Exception> OpenSessionFailed;

		/// <summary>
		/// The address a sign-in waits on for its second factor (none while no sign-in asks for one).
		/// </summary>
		public string TwoFAAuthRedirect { get; protected set; }

		// Raised before an account link: the link goes on once a listener (the profile, after
		// saving) has set the result.
		public event EventHandler<TaskCompletionSource<bool>> WillLinkAccount;

		/// <summary>
		/// The platform's entry, made from the environment switcher's URL that the settings give.
		/// </summary>
		public Federation Federation
		{
			get
			{
				return federation ?? (federation = new Federation(GameApplication.Instance.ClientId, OnlineLibsSettingsComponent.EnvironmentSwitcherUrl,
					GameApplication.Instance.Args.DataCenter, DefaultTimeoutMS, 3, Federation.Protocol.HttpPost));
			}
			set { federation = value; }
		}

		/// <summary>
		/// Signs in as the world's kind asks: a server with its super credential, a client
		/// anonymously. An open session is kept.
		/// </summary>
		public async Task<ResultWithException> Connect(CancellationToken ct)
		{
			try
			{
				if (Session != null && Session.IsOpen)
					return true;
				if (World.IsServer == true)
					return await OpenGameServerSession(ct);
				await OpenAnonymousSession(ct);
				return true;
			}
			catch (Exception e) when (!(e is OperationCanceledException))
			{
				OpenSessionFailed?.Invoke(this, e);
				return e;
			}
		}

		public async Task<ResultWithException> OpenGameServerSession(CancellationToken ct)
		{
			try
			{
				Session = await Federation.OpenSession(SuperCredential, SuperPassword, DeviceId, null, null, ct);
				return true;
			}
			catch (Exception e) when (!(e is OperationCanceledException))
			{
				OpenSessionFailed?.Invoke(this, e);
				return e;
			}
		}

		public async Task OpenAnonymousSession(CancellationToken ct)
		{
			if (Session != null && Session.IsOpen)
				return;
			if (!AnonymousCredential.IsValid)
			{
				AnonymousCredential = new Credential(CredentialType.anonymous, Guid.NewGuid().ToString("N"));
				AnonymousPassword = Guid.NewGuid().ToString("N");
			}
			Session = await Federation.OpenSession(AnonymousCredential, AnonymousPassword, DeviceId, null, null, ct);
			await OnLinkAnonymousSessionTask(ct);
		}

		public Task<Session> GetClientSessionAsync(CancellationToken ct)
		{
			return Task.FromResult(Session);
		}

		protected virtual Task OnLinkAnonymousSessionTask(CancellationToken ct)
		{
			return Task.CompletedTask;
		}

		protected Task OnWillLinkAccount()
		{
			var done = new TaskCompletionSource<bool>();
			if (WillLinkAccount == null)
				done.SetResult(true);
			else
				WillLinkAccount(this, done);
			return done.Task;
		}

		/// <summary>
		/// Raised once a transfer code took this device to the account it names.
		/// </summary>
		public event EventHandler TransferCodeAction;

		/// <summary>
		/// Takes this device to the account a transfer code (made on another device) names: the
		/// code is authorized by the platform, the game may hold the link (WillLinkAccount), and
		/// TransferCodeAction tells the screens. False when the code is refused or no session is
		/// open.
		/// </summary>
		public async Task<bool> LinkAnonymousSession(string transferCode, CancellationToken ct, string deviceName)
		{
			if (Session == null || string.IsNullOrEmpty(transferCode))
				return false;
			string accessToken;
			try
			{
				accessToken = await Session.AuthorizeTransferCode(transferCode, ct);
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception)
			{
				return false;
			}
			if (string.IsNullOrEmpty(accessToken))
				return false;
			await OnWillLinkAccount();
			// The token is the named account's: this device's anonymous credential is linked to it,
			// taken from the account it was on, and the session opens again there.
			using (var link = new FedRequestMessage(OnlineService.Authentication, "users/me/credentials", Session, "auth") { Method = System.Net.Http.HttpMethod.Post })
			{
				link.Parameters["access_token"] = accessToken;
				link.Parameters["credential"] = (RequestValue)AnonymousCredential;
				link.Parameters["password"] = AnonymousPassword;
				link.Parameters["if_exists"] = LinkAction.replace.ToString();
				await Federation.SendRequest(link, ct);
			}
			Disconnect();
			await OpenAnonymousSession(ct);
			TransferCodeAction?.Invoke(this, EventArgs.Empty);
			return true;
		}

		public void Disconnect()
		{
			Session?.Close();
			Session = null;
		}
	}
}
