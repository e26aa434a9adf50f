// Stand-in for the engine runtime: the application's command-line arguments as the engine parses them.
namespace Ixtarex.Engine
{
	public class ApplicationArgs
	{
		public ApplicationArgs(string[] args)
		{
			Args = args;
		}

		public string[] Args { get; private set; }

		// Values set by the game after the launch (its debug preferences), in place of the command line's.
		readonly System.Collections.Generic.Dictionary<string, string> overrides = new System.Collections.Generic.Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

		public void Set(string name, string value) => overrides[name] = value;

		/// <summary>
		/// The value after "-name" on the command line (the name's case aside), or null.
		/// </summary>
		public string Get(string name)
		{
			if (overrides.TryGetValue(name, out string value))
				return value;
			for (int i = 0; i + 1 < Args.Length; i++)
			{
				if (string.Equals(Args[i], "-" + name, System.StringComparison.OrdinalIgnoreCase))
					return Args[i + 1];
			}
			return null;
		}

		int? GetInt(string name) => int.TryParse(Get(name), out int value) ? value : null;

		public string Level => Get("level");
		public bool Server => Get("server") == "true";

		/// <summary>
		/// Where the online platform's environment switcher is; the same setting as the online
		/// libraries'.
		/// </summary>
		public string EnvironmentSwitcherUrl
		{
			get => OnlineLibsSettingsComponent.EnvironmentSwitcherUrl;
			set => OnlineLibsSettingsComponent.EnvironmentSwitcherUrl = value;
		}
		public bool UseDlc => Get("useDlc") == "true";

		// A game server keeps its room when its players are gone.
		public bool DisableTimeout => Get("disableTimeout") == "true";
		public string ClientId => Get("clientId");

		string clientMode, remoteIp;

		// Set by the game's definition from the debug preferences, else from the command line.
		public string ClientMode
		{
			get { return clientMode ?? Get("clientMode"); }
			set { clientMode = value; }
		}

		public string RemoteIp
		{
			get { return remoteIp ?? Get("remoteIp"); }
			set { remoteIp = value; }
		}
		public string ServerType => Get("serverType");
		public string DeviceId => Get("deviceId");
		public string DataCenter
		{
			get { return Get("dataCenter"); }
			set { Set("dataCenter", value); }
		}
		public string SuperCredential
		{
			get { return Get("superCredential"); }
			set { Set("superCredential", value); }
		}
		public string SuperPassword
		{
			get { return Get("superPassword"); }
			set { Set("superPassword", value); }
		}
		public string LocalAnubisHost => Get("localAnubisHost");
		public int? LocalAnubisLobbyPort => GetInt("localAnubisLobbyPort");
		public int? LocalAnubisHttpLobbyPort => GetInt("localAnubisHttpLobbyPort");
		public int? LocalAnubisFinderPort => GetInt("localAnubisFinderPort");
		public int? LocalAnubisControllerPort => GetInt("localAnubisControllerPort");
		public bool AllowP2P => Get("allowP2P") == "true";
		public bool PerformIapCheck => Get("performIapCheck") == "true";
		public bool AutomatedTests => Get("automatedTests") == "true";
		public int? AutomatedTestsPort => GetInt("automatedTestsPort");
		public bool MemoryMonitor => Get("memoryMonitor") == "true";

		public ClientComponent.ServerLocation ServerLocation
		{
			get { return System.Enum.TryParse(Get("serverLocation"), true, out ClientComponent.ServerLocation location) ? location : ClientComponent.ServerLocation.Auto; }
			set { Set("serverLocation", value.ToString()); }
		}

		public ClientComponent.AnubisCommand AnubisCommand
		{
			get { return System.Enum.TryParse(Get("anubisCommand"), true, out ClientComponent.AnubisCommand command) ? command : ClientComponent.AnubisCommand.None; }
			set { Set("anubisCommand", value.ToString()); }
		}

		public string Credential
		{
			get { return Get("credential"); }
			set { Set("credential", value); }
		}

		public string Password
		{
			get { return Get("password"); }
			set { Set("password", value); }
		}

		public int Port
		{
			get { return GetInt("port") ?? 0; }
			set { Set("port", value.ToString()); }
		}
	}
}
