/*
 * A Session that acts for one user (forUser) while authenticating with a different credential and
 * password, kept as Super and SuperPassword. GetSessionForUser checks its arguments, builds the
 * session and opens it with the "auth" scope plus any initial scopes. GetReadOnlySessionForUser
 * instead derives a read-only session from an already open game server session, sharing its
 * tokens, services and open state and tying its cancellation to that session. The authorize
 * request always carries the super credential's username, type and password, and adds the target
 * user only for writable sessions.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;


namespace Ixtarex.OnlinePlatform
{
    public class SessionForUser : Session
    {
        public Credential Super { get; private set; }
        public string SuperPassword { get; private set; }

        /// <summary>
        /// The base session is built for forUser with an empty password. The authenticating
        /// credential and its password are kept apart in Super and SuperPassword for
        /// GetAuthorizeRequest.
        /// </summary>
        protected SessionForUser(Federation fed, Credential credential, string password, Credential forUser, string deviceId) : base(fed, forUser, "", deviceId)
        {
            Super = credential;
            SuperPassword = password;
        }

        /// <summary>
        /// Takes over the game server session's tokens, open state and services instead of
        /// authenticating again, and marks itself read-only.
        /// </summary>
        protected SessionForUser(Session gameServerSession, Credential forUser) :
            base(gameServerSession.Federation, forUser, "", gameServerSession.DeviceId)
        {
            Super = gameServerSession.Credential;
            SuperPassword = gameServerSession.Password;
            AccessTokens = gameServerSession.AccessTokens;
            IsOpen = gameServerSession.IsOpen;
            IsReadOnly = true;
            // The existing token source is cancelled and disposed before it is replaced by one
            // linked to the game server session. Cancelling that session then cancels this one
            // too, while cancelling this one leaves the parent running.
            Util.MoreAsync.CancelAndDispose(ref cancellationTokenSource);
            cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(gameServerSession.CancellationToken);
            services = gameServerSession.services;
        }

        public static async Task<SessionForUser> GetSessionForUser(Federation fed, Credential credential, string password, Credential forUser, string deviceId, IReadOnlyDictionary<string, object> deviceArgs = null, List<string> initialScopes = null, CancellationToken ct = default(CancellationToken))
        {
            Log.Info($"[{credential}] GetSession for user {forUser.ToString()}, deviceId: {deviceId}, initial scopes[{FormatScopes(initialScopes)}]", LogCategory.Online);

            if (password == null)
            {
                throw new System.ArgumentNullException("Password");
            }

            // A null device id is replaced with "Unknown" instead of being rejected.
            if (deviceId == null)
            {
                deviceId = "Unknown";
            }

            // Both credentials must be valid and name a concrete account rather than "Me"; each
            // failed check throws ArgumentException before any session is created.
            if (credential.IsMe)
            {
                throw new System.ArgumentException("credential cannot be \"Me\"");
            }

            if (!credential.IsValid)
            {
                throw new System.ArgumentException("credential invalid");
            }

            if (!forUser.IsValid)
            {
                throw new System.ArgumentException("forUser credential invalid");
            }

            if (forUser.IsMe)
            {
                throw new System.ArgumentException("forUser credential cannot be \"Me\"");
            }

            var session = new SessionForUser(fed, credential, password, forUser, deviceId);


            // "auth" is removed from the caller's list, which changes that list, because it is
            // already requested on its own as the first argument of Open.
            initialScopes?.Remove("auth");
            await session.Open(new List<string> { "auth" }, initialScopes, deviceArgs, ct);

            // A cancellation that arrives during Open surfaces here as OperationCanceledException,
            // even if Open itself completed.
            ct.ThrowIfCancellationRequested();
            return session;
        }

        public async Task<SessionForUser> OpenSessionForUser(Credential forUser, string deviceId, IReadOnlyDictionary<string, object> deviceArgs, List<string> initialScopes, CancellationToken ct)
        {
            // Opens a new session for another user with this session's super credential; a null
            // deviceId falls back to this session's own device id.
            return await Federation.OpenSessionForUser(Super, SuperPassword, forUser, deviceId ?? DeviceId, deviceArgs, initialScopes, ct);
        }

        public static SessionForUser GetReadOnlySessionForUser(Session gameServerSession, Credential fedId)
        {
            Log.Info($"GetReadOnlySession for user {fedId.ToString()}", LogCategory.Online);

            if (gameServerSession == null || !gameServerSession.IsOpen)
            {
                throw new System.ArgumentException("Game server session invalid");
            }

            // Only a valid credential of type fed_id is accepted.
            if (!fedId.IsValid || fedId.CredentialType != CredentialType.fed_id)
            {
                throw new System.ArgumentException($"forUser credential must be a fed_id");
            }

            return new SessionForUser(gameServerSession, fedId);
        }

        /// <summary>
        /// Authenticates as Super. Only a writable session adds for_username and
        /// for_credential_type naming the target user, so a read-only session authorizes as the
        /// super credential alone.
        /// </summary>
        protected override FedRequestMessage GetAuthorizeRequest(List<string> scopes, IReadOnlyDictionary<string, object> deviceArgs)
        {
            var request = base.GetAuthorizeRequest(scopes, deviceArgs);

            request.Parameters["username"] = Super.Username;
            request.Parameters["credential_type"] = Super.CredentialType.ToString();
            request.Parameters["password"] = SuperPassword;

            if (!IsReadOnly)
            {
                request.Parameters["for_username"] = Credential.Username;
                request.Parameters["for_credential_type"] = Credential.CredentialType.ToString();
            }

            return request;
        }
    }
}
