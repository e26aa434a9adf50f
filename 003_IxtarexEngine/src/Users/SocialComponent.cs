using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A player's friends and social requests: the user component the social manager makes for
	/// each player.
	/// </summary>
	public class SocialComponent : SocialBaseComponent
	{
		protected readonly LoggingUsers loggingUsers = new LoggingUsers();

		private readonly Dictionary<Sns, UserInfos> userInfos = new Dictionary<Sns, UserInfos>();

		/// <summary>
		/// The device's social networks' library.
		/// </summary>
		protected static SocialLib_protected socialLib => SocialLib_protected.GetInstance();

		public event EventHandler<LoginEventArgs> LoginChanged;

		public event EventHandler<ConflictEventData> ConflictEvent;

		public event EventHandler<ConflictResolution> ConflicResolved;

		public bool IsLoggedIn(Sns sns) => socialLib.IsLoggedIn(sns);

		public void SetAccessToken(Sns sns, string accessToken) => socialLib.SetAccessToken(sns, accessToken);

		public bool IsSnsInitialized(Sns sns) => socialLib.IsInitialized(sns);

		/// <summary>
		/// Signs the player in to the social network and links it to the player's account; one
		/// login per network at a time.
		/// </summary>
		public async Task<SnsResult> Login(Sns sns, CancellationToken ct)
		{
			if (!loggingUsers.Request(sns))
				return SnsResult.INPROGRESS;
			SendLoginEvent(sns, SnsResult.INPROGRESS, false, Credential.Me, string.Empty);
			try
			{
				return await LoginImpl(sns, ct);
			}
			catch (Exception)
			{
				loggingUsers.Return(sns);
				SendLoginEvent(sns, SnsResult.ERROR, false, Credential.Me, string.Empty);
				return SnsResult.ERROR;
			}
		}

		/// <summary>
		/// The network's own login; NONE means it went through and the account is linked next.
		/// </summary>
		protected virtual async Task<SnsResult> LoginImpl(Sns sns, CancellationToken ct)
		{
			SnsResult result = await socialLib.Login(sns, ct);
			if (result != SnsResult.NONE)
			{
				loggingUsers.Return(sns);
				SendLoginEvent(sns, result, false, Credential.Me, string.Empty);
				return result;
			}
			return await FinishLogin(sns, false, ct);
		}

		/// <summary>
		/// Reads the player's id and name on the network and links that credential to the account.
		/// </summary>
		protected async Task<SnsResult> FinishLogin(Sns sns, bool isAuto, CancellationToken ct)
		{
			SnsResult result = SnsResult.ERROR;
			Credential credential = Credential.Me;
			string name = string.Empty;
			try
			{
				var uid = await socialLib.GetUid(sns, ct);
				name = (await socialLib.GetName(sns, ct)).Data ?? string.Empty;
				if (!string.IsNullOrEmpty(uid.Data))
				{
					credential = new Credential(sns.ToCredentialType(), uid.Data);
					result = await TryLinkCredential(credential, name, socialLib.GetAccessToken(sns), isAuto, ct);
					if (result == SnsResult.NONE)
						await ReadUserInfos(sns, ct);
				}
			}
			finally
			{
				loggingUsers.Return(sns);
				SendLoginEvent(sns, result == SnsResult.NONE ? SnsResult.Success : result, isAuto, credential, name);
			}
			return result;
		}

		protected void SendLoginEvent(Sns sns, SnsResult result, bool isAuto, Credential credential, string name)
		{
			LoginChanged?.Invoke(this, new LoginEventArgs { Sns = sns, Result = result, IsAuto = isAuto, Credential = credential, Name = name });
		}

		/// <summary>
		/// Signs the player in to a social network again without asking, as the device allows.
		/// </summary>
		public System.Threading.Tasks.Task<SnsResult> TriggerAutoLogin(Sns sns, System.Threading.CancellationToken ct)
		{
			return SocialLib_protected.GetInstance().TriggerAutoLogin(sns, ct);
		}

		/// <summary>
		/// Signs the player out of the social network, and tells the login's listeners (isAuto: not
		/// the player's own action).
		/// </summary>
		public async Task<SnsResult> Logout(Sns sns, CancellationToken ct, bool isAuto)
		{
			SnsResult result = await socialLib.Logout(sns, ct);
			SendLoginEvent(sns, result, isAuto, Credential.Me, string.Empty);
			return result;
		}

		/// <summary>
		/// The player's friends on the network as read at the last sign-in (null before one).
		/// </summary>
		public UserInfos GetUserInfos(Sns sns)
		{
			return userInfos.TryGetValue(sns, out UserInfos infos) ? infos : null;
		}

		// A failed read keeps the last friends read: the sign-in itself went through.
		private async Task ReadUserInfos(Sns sns, CancellationToken ct)
		{
			var infos = new UserInfos();
			var type = sns.ToCredentialType();
			try
			{
				var friends = await Session.GetService<SocialService>().ListConnections(ct: ct);
				infos.Friends.AddRange(friends.Where(x => x.Credentials?.Any(c => c.CredentialType == type) ?? false));
				userInfos[sns] = infos;
			}
			catch (OnlineRequestFailedException)
			{
			}
		}

		/// <summary>
		/// Links the network's credential to the player's account (NONE when linked).
		/// </summary>
		protected async Task<SnsResult> TryLinkCredential(Credential credential, string name, string token, bool isAuto, CancellationToken ct)
		{
			try
			{
				await Session.LinkCredential(credential, token, LinkAction.fail, ct);
				return SnsResult.NONE;
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (OnlineRequestFailedException e) when (IsConflict(e))
			{
				// The network's account is another player's: the listeners choose.
				var infos = new ConflictInfos { Type = ConflictType.Login, IsAutoLogin = isAuto, Credential = credential, Name = name };
				if (await ResolveConflict(infos, ct) != ConflictResolution.Success)
					return SnsResult.Cancelled;
				await Session.LinkCredential(credential, token, LinkAction.replace, ct);
				return SnsResult.NONE;
			}
			catch (Exception)
			{
				return SnsResult.SessionError;
			}
		}

		/// <summary>
		/// Asks the listeners how a conflict ends and waits for their answer; with no listener it
		/// ends as Continue.
		/// </summary>
		protected async Task<ConflictResolution> ResolveConflict(ConflictInfos infos, CancellationToken ct)
		{
			var data = new ConflictEventData { Infos = infos };
			var handler = ConflictEvent;
			if (handler == null)
				data.CompletionSource.TrySetResult(ConflictResolution.Continue);
			else
				handler(this, data);
			using (ct.Register(() => data.CompletionSource.TrySetCanceled()))
			{
				ConflictResolution resolution = await data.CompletionSource.Task;
				ConflicResolved?.Invoke(this, resolution);
				return resolution;
			}
		}

		static bool IsConflict(OnlineRequestFailedException e)
		{
			return e.Response?.StatusCode == HttpStatusCode.Conflict;
		}

		/// <summary>
		/// Tells the social network that the player earned one of its achievements.
		/// </summary>
		public Task<SnsResult> GotAchievement(Sns sns, string id, CancellationToken ct) => socialLib.GotAchievement(sns, id, ct);

		/// <summary>Opens the social network's own achievements screen.</summary>
		public void ShowAchievement(Sns sns) => socialLib.ShowAchievement(sns);

		/// <summary>
		/// A step of a login to a social network: its result so far, the credential and name found.
		/// </summary>
		public class LoginEventArgs : EventArgs
		{
			public Sns Sns { get; set; }
			public SnsResult Result { get; set; }
			public bool IsAuto { get; set; }
			public Credential Credential { get; set; }
			public string Name { get; set; }
		}

		/// <summary>
		/// The social networks a login is running for.
		/// </summary>
		protected class LoggingUsers
		{
			private readonly HashSet<Sns> running = new HashSet<Sns>();

			public bool Request(Sns sns) => running.Add(sns);

			public void Return(Sns sns) => running.Remove(sns);

			public bool IsLogging(Sns sns) => running.Contains(sns);
		}

		/// <summary>
		/// The player's friends on a social network: the account's friends that the network's
		/// credential is linked to.
		/// </summary>
		public class UserInfos
		{
			public List<SocialConnection> Friends { get; } = new List<SocialConnection>();
		}

		/// <summary>
		/// A friend on a social network: its name and its credential there.
		/// </summary>
		public class Friend
		{
			public Friend(string name, Ixtarex.OnlinePlatform.Credential credential)
			{
				Name = name;
				Credential = credential;
			}

			public string Name { get; private set; }

			public Ixtarex.OnlinePlatform.Credential Credential { get; private set; }
		}

		public enum ConflictType
		{
			// A sign-in to a network whose account is linked to another player.
			Login,
		}

		// How a conflict ends: Success links the network's account to this player, Continue
		// leaves both as they are.
		public enum ConflictResolution
		{
			Success,
			Continue,
		}

		public class ConflictInfos
		{
			public ConflictType Type { get; set; }
			public bool IsAutoLogin { get; set; }
			public Credential Credential { get; set; }
			public string Name { get; set; }
		}

		/// <summary>
		/// A conflict to settle: a listener answers through CompletionSource.
		/// </summary>
		public class ConflictEventData : EventArgs
		{
			public ConflictInfos Infos { get; set; }
			public TaskCompletionSource<ConflictResolution> CompletionSource { get; } = new TaskCompletionSource<ConflictResolution>();
		}
	}
}
