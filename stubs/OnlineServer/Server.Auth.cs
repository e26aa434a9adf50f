// Stand-in for the maker's online servers: accounts, credentials, access tokens and bans.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OnlineServer
{
	public partial class Server
	{
		/// <summary>
		/// An account: its federation id, its credentials and password, its stored profile (which
		/// holds its bans under "banned_from").
		/// </summary>
		private class Account
		{
			public string FedId;
			public string Password;
			// A credential linked with its own secret signs in with it, not with the account's password.
			public Dictionary<string, string> CredentialPasswords = new Dictionary<string, string>();
			public List<string> Credentials = new List<string>();
			public HashSet<string> Devices = new HashSet<string>();
			public JObject Profile = new JObject();
		}

		private readonly List<Account> accounts = new List<Account>();
		private readonly Dictionary<string, (Account Account, string[] Scopes)> tokens = new Dictionary<string, (Account, string[])>();
		private readonly Dictionary<string, Account> transferCodes = new Dictionary<string, Account>();
		private readonly Dictionary<string, (Account Account, string Nonce)> nonceTokens = new Dictionary<string, (Account, string)>();
		private readonly Dictionary<string, string> tokenClients = new Dictionary<string, string>();
		private readonly Dictionary<string, Account> aliases = new Dictionary<string, Account>();
		private int nextId;

		/// <summary>
		/// How many access tokens authorize handed out.
		/// </summary>
		public int TokensIssued { get; private set; }

		private Account FindAccount(string credential)
		{
			if (credential != null && credential.StartsWith("fed_id:"))
			{
				return accounts.FirstOrDefault(x => x.FedId == credential.Substring(7));
			}
			// A leaderboard's entry names its player by the bare fed id ("_fed_id"), which finds him too.
			return accounts.FirstOrDefault(x => x.Credentials.Contains(credential) || x.FedId == credential);
		}

		private Account Resolve(Call call, string credential)
		{
			return credential == "me" ? call.Account : FindAccount(credential);
		}

		private (int, JToken) Auth(Call call, string[] path)
		{
			lock (state)
			{
				string route = string.Join("/", path);
				if (route == "authorize")
				{
					return Authorize(call);
				}
				// Verify carries the token it checks in place of the caller's own.
				if (route == "verify")
				{
					string token = call.Arg("access_token") ?? "";
					Account verified = null;
					if (nonceTokens.TryGetValue(token, out var nonceToken) && (call.Arg("nonce") == null || call.Arg("nonce") == nonceToken.Nonce))
					{
						verified = nonceToken.Account;
					}
					else if (tokens.TryGetValue(token, out var plain))
					{
						verified = plain.Account;
					}
					return verified == null
						? (401, new JObject { ["error"] = "invalid access token" })
						: Ok(new JObject { ["account"] = verified.FedId, ["credential"] = verified.Credentials.FirstOrDefault(), ["client_id"] = tokenClients.TryGetValue(token, out var client) ? client : null });
				}
				if (call.Account == null)
				{
					return (401, new JObject { ["error"] = "invalid access token" });
				}
				if (route == "encrypt_token" && call.Method == "POST")
				{
					// A token that proves the caller to a server which sent it this nonce.
					string encrypted = Guid.NewGuid().ToString("N");
					nonceTokens[encrypted] = (call.Account, call.Arg("nonce"));
					tokenClients[encrypted] = tokenClients.TryGetValue(call.Token ?? "", out var caller) ? caller : null;
					return Ok(encrypted);
				}
				if (path.Length == 2 && path[0] == "users" && call.Method == "GET")
				{
					var account = Resolve(call, path[1]);
					return account == null ? NotFound : Ok(new JObject { ["account"] = account.FedId, ["credentials"] = new JArray(account.Credentials) });
				}
				if (route == "users" && call.Method == "GET")
				{
					string device = call.Arg("device_id");
					return Ok(new JArray(accounts.Where(x => x.Devices.Contains(device)).Select(x => new JObject { ["account"] = x.FedId })));
				}
				if (route == "users/me/credentials" && call.Method == "POST")
				{
					string credential = call.Arg("credential");
					var owner = FindAccount(credential);
					if (owner != null && owner != call.Account)
					{
						if (call.Arg("if_exists") != "replace")
						{
							return (409, new JObject { ["error"] = "credential already linked" });
						}
						owner.Credentials.Remove(credential);
					}
					if (owner != call.Account)
					{
						call.Account.Credentials.Add(credential);
					}
					if (call.Arg("password") != null)
					{
						call.Account.CredentialPasswords[credential] = call.Arg("password");
					}
					return Ok(new JObject());
				}
				if (route == "users/me/transfer_code" && call.Method == "POST")
				{
					string code = Guid.NewGuid().ToString("N").Substring(0, 8);
					transferCodes[code] = call.Account;
					return Ok(new JObject { ["transfer_code"] = code, ["expiration"] = DateTime.UtcNow.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss'Z'") });
				}
				if (route == "games/mygame/alias" && call.Method == "POST")
				{
					string alias = aliases.FirstOrDefault(x => x.Value == call.Account).Key ?? $"A{aliases.Count + 1}";
					aliases[alias] = call.Account;
					return Ok(new JObject { ["alias"] = alias });
				}
				if (path.Length == 4 && route.StartsWith("games/mygame/alias/"))
				{
					return aliases.TryGetValue(path[3], out var account) ? Ok(new JObject { ["credential"] = "fed_id:" + account.FedId }) : NotFound;
				}
				if (route == "devices/mydevice" && call.Method == "POST")
				{
					call.Account.Profile["current_device"] = new JObject(call.Args.Properties().Where(x => x.Name != "access_token"));
					return Ok(new JObject());
				}
				return NotFound;
			}
		}

		private (int, JToken) Authorize(Call call)
		{
			Account account;
			if (call.Arg("grant_type") == "transfer_code")
			{
				if (!transferCodes.TryGetValue(call.Arg("transfer_code") ?? "", out account))
				{
					return (401, new JObject { ["error"] = "unknown transfer code" });
				}
			}
			else
			{
				string credential = $"{call.Arg("credential_type")}:{call.Arg("username")}";
				account = FindAccount(credential);
				if (account == null)
				{
					// A credential seen for the first time opens a new account with this password.
					account = new Account { FedId = (++nextId).ToString("D6"), Password = call.Arg("password") };
					account.Credentials.Add(credential);
					accounts.Add(account);
				}
				else if ((account.CredentialPasswords.TryGetValue(credential, out string own) ? own : account.Password) != call.Arg("password"))
				{
					return (401, new JObject { ["error"] = "wrong password" });
				}
				if (call.Arg("for_username") != null)
				{
					if (call.Arg("credential_type") != "game_server")
					{
						return (403, new JObject { ["error"] = "not a game server" });
					}
					string forCredential = $"{call.Arg("for_credential_type")}:{call.Arg("for_username")}";
					account = FindAccount(forCredential);
					if (account == null)
					{
						return (404, new JObject { ["error"] = "unknown user" });
					}
				}
			}
			var ban = (account.Profile["banned_from"] as JObject)?.Properties().FirstOrDefault(x => x.Name == "auth" || x.Name == "game");
			if (ban != null)
			{
				return (403, new JObject { ["banned_from"] = new JObject(new JProperty(ban.Name, ban.Value.DeepClone())) });
			}
			string device = call.Arg("device_id");
			if (device != null)
			{
				account.Devices.Add(device);
			}
			string scope = call.Arg("scope") ?? "";
			string token = Guid.NewGuid().ToString("N");
			tokens[token] = (account, scope.Split(' '));
			tokenClients[token] = call.Arg("client_id");
			TokensIssued++;
			return Ok(new JObject { ["access_token"] = token, ["scope"] = scope });
		}

		/// <summary>
		/// The ban tool: a campaign's action 1 bans its credentials, action 2 lifts their bans.
		/// </summary>
		private (int, JToken) BanTool(Call call, string[] path)
		{
			if (!(call.Context.Request.Headers["Authorization"] ?? "").StartsWith("Basic "))
			{
				return (401, new JObject { ["error"] = "ban tool login required" });
			}
			if (string.Join("/", path) != "api/campaign" || call.Method != "POST")
			{
				return NotFound;
			}
			lock (state)
			{
				var parameters = call.Args["actionParams"] as JObject ?? new JObject();
				string from = parameters.Value<string>("from") ?? "auth";
				int action = call.Args.Value<int>("actionId");
				var done = new JArray();
				foreach (var credential in (call.Args["credentials"] as JArray ?? new JArray()).Select(x => x.ToString()))
				{
					var account = FindAccount(credential);
					if (account == null)
					{
						continue;
					}
					var bans = account.Profile["banned_from"] as JObject ?? (JObject)(account.Profile["banned_from"] = new JObject());
					if (action == 1)
					{
						bans[from] = new JObject { ["message"] = parameters["message"]?.DeepClone() ?? new JObject(), ["reason"] = call.Args["reasonId"] };
					}
					else if (action == 2)
					{
						bans.Remove(from);
					}
					done.Add(credential);
				}
				return Ok(new JObject { ["id"] = Guid.NewGuid().ToString("N"), ["credentials"] = done });
			}
		}
	}
}
