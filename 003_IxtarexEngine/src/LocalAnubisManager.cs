/*
 * Runs an in-process server group (a Lobby, an HttpLobby and a Finder) whose members all share one
 * federation Session opened with a super credential. Host, ports and identity come from
 * GameApplication's arguments, each falling back to a constant. The static constructor fills a
 * missing credential or password from the ServerInfos.json asset. Start opens the session first,
 * then builds and starts the three servers in order and hands the Lobby to the other two. All of
 * this state is static, so there is one server group per process.
 */
namespace Ixtarex.Engine
{
    using System;
	using System.Linq;
	using Ixtarex.Util;
	using System.Net;
	using System.Net.Sockets;
	using System.Collections.Generic;
	using System.Threading;
	using System.Threading.Tasks;
	using Ixtarex.OnlinePlatform;
	
    public class LocalAnubisManager : IDisposable
	{
		public const int DefaultLobbyPort = 0;
		/// <summary>
		/// Passed to the Lobby as its backlog; no argument overrides it.
		/// </summary>
		public const int DefaultLobbyBacklog = 20;
		public const int DefaultControllerPort = 0;
		public const int DefaultControllerBacklog = 20;
		public const int DefaultFinderPort = 51750;
		public const int DefaultHttpLobbyPort = 51760;

		private const string ServerInfosPath = "ServerInfos.json";

		public static string DeviceId
		{
			// Falls back to "default" when no device id argument is given; the value is sent when
			// the session is opened.
			get {return GameApplication.Instance.Args.DeviceId ?? "default";}
		}
		public static string Datacenter
		{
			get {return GameApplication.Instance.Args.DataCenter;}
		}
		public static string ClientId 
		{
			get { return GameApplication.Instance.ClientId; }
		}
		public static string EnvironmentSwitcherUrl
		{
			get {return OnlineLibsSettingsComponent.EnvironmentSwitcherUrl;}
		}
		public static Session Session {get; set;}
		public static IPAddress Host 
		{
			get 
			{
				if (!string.IsNullOrEmpty(GameApplication.Instance.Args.LocalAnubisHost))
				{
					return IPAddress.Parse(GameApplication.Instance.Args.LocalAnubisHost);
				}
				return IPAddress.Loopback;
			}
		}
		public static string PublicHost
		{
			get {return GetPublicHost();}
		}

		public static string GetPublicHost()
		{
			if (IPAddress.IsLoopback(Host))
			{
				return "localhost";
			}
			else
			{
				var host = System.Net.Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(ip => ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
				return host.ToString();
			}
		}
		
		public static int LobbyPort 
		{
			get 
			{
				// The argument is nullable; when it is absent the constant is used, so the lobby
				// gets port 0 unless one is given.
				return GameApplication.Instance.Args.LocalAnubisLobbyPort ?? DefaultLobbyPort;
			}
		}
		
		public static int HttpLobbyPort
		{
			get 
			{
				return GameApplication.Instance.Args.LocalAnubisHttpLobbyPort ?? DefaultHttpLobbyPort;
			}
		}
		
		public static int FinderPort
		{
			get 
			{
				return GameApplication.Instance.Args.LocalAnubisFinderPort ?? DefaultFinderPort;
			}
		}
		
		public static int ControllerPort
		{
			get 
			{
				return GameApplication.Instance.Args.LocalAnubisControllerPort ?? DefaultControllerPort;
			}
		}

		/// <summary>
		/// True only when all three servers exist and report started, so it is false before Start,
		/// while Start is running and after a failed start.
		/// </summary>
		public static bool Started
		{
			get { return (Lobby?.Started ?? false) && (HttpLobby?.Started ?? false) && (Finder?.Started ?? false); }
		}
		
		/// <summary>
		/// Field initializers run before the static constructor, so these values come from the
		/// arguments first and the file only fills what is still missing.
		/// </summary>
		public static Credential SuperCredential { get; set; } = (Credential)GameApplication.Instance.Args.SuperCredential;
		public static string SuperPassword { get; set; } = GameApplication.Instance.Args.SuperPassword;
		
		public static List<string> InitialScopes { get; set; } = new List<string>{ "auth", "auth_admin_ro" };
		/// <summary>
		/// In milliseconds, passed to the Federation built in Start; a change affects only later
		/// calls to Start.
		/// </summary>
		public static int DefaultFedRequestTimeoutMS { get; set; } = 60000;
		public static Federation.Protocol DefaultProtocol { get; set; } = Federation.Protocol.HttpPost;

        public static Engine.LocalAnubis.Lobby Lobby { get; set; } = null;

        public static Engine.LocalAnubis.HttpLobby HttpLobby { get; set; } = null;

        public static Engine.LocalAnubis.Finder Finder { get; set; } = null;

        static LocalAnubisManager()
		{
			if (TalrolinStream.Exists(ServerInfosPath))
			{
				var serverInfos = Json.LoadObject(AssetStream.ReadAllText(ServerInfosPath));
				
				if (!SuperCredential.IsValid)
				{
					SuperCredential = (Credential)serverInfos.SafeGetString("SuperCredential", "");
				}
				
				if (SuperPassword == null)
				{
					SuperPassword = serverInfos.SafeGetString("SuperPassword", "");
				}
			}
		}

		public static void Start() 
		{
			// The task is not awaited, so this returns before the session opens and Started stays
			// false until the async start completes; its exceptions do not reach this caller.
			Start(CancellationToken.None).FireAndForgetTask();
		}
		
		public static async Task Start(CancellationToken ct)
		{
			// Only a full start counts here; after a failed partial start the catch below has
			// stopped what was running, so Start may be called again.
			if (Started)
			{
				throw new InvalidOperationException("LocalAnubis server is already started");
			}
			try 
			{
				var fed = new Federation(ClientId, EnvironmentSwitcherUrl, Datacenter,  DefaultFedRequestTimeoutMS, 3, DefaultProtocol);
				Session = await fed.OpenSession(SuperCredential, SuperPassword, DeviceId, null, InitialScopes, ct);

				// The Lobby must exist before HttpLobby and Finder are built, because both take it
				// in their constructors.
				Lobby = new LocalAnubis.Lobby(Session, Host, LobbyPort, DefaultLobbyBacklog);
				Lobby.Start();

				HttpLobby = new LocalAnubis.HttpLobby(Session, Lobby, HttpLobbyPort);
				HttpLobby.Start();

				Finder = new LocalAnubis.Finder(Session, Lobby, FinderPort);
				Finder.Start();
			}
			catch
			{
				// After a partial start, the servers already running are stopped one by one.
				if (Lobby?.Started ?? false) Lobby.Stop();
				if (HttpLobby?.Started ?? false) HttpLobby.Stop();
				if (Finder?.Started ?? false) Finder.Stop();
				// The rethrow keeps the original exception; the fields still hold the stopped
				// servers until the next Start replaces them.
				throw;
			}
		}
		
		public static void Stop()
		{
			// Does nothing unless all three are started; partial starts are cleaned up inside
			// Start.
			if (Started)
			{
				Lobby?.Stop();
				HttpLobby?.Stop();
				Finder?.Stop();
            }
		}
		
		#region IDisposable Support
		private bool disposedValue = false; // Pour détecter les appels redondants

		/// <summary>
		/// Stops the servers, then disposes HttpLobby and Finder and clears them, so Started reads
		/// false afterwards. The flag makes a second call a no-op, but the flag belongs to the
		/// instance while the servers are static, so any instance's Dispose acts on the shared
		/// servers.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					Stop();
					
					HttpLobby?.Dispose();
					HttpLobby = null;

					Finder?.Dispose();
					Finder = null;
				}
				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}
		#endregion
	}
}
