// Stand-in for the engine runtime's remoting: marks a method that a client may call on the server
// (or the server on clients), with who may call it on each side.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
	public class RemoteAttribute : Attribute
	{
		[Flags]
		public enum Permission
		{
			None = 0,
			Client = 1,
			Server = 2,
			Owner = 4,
			Any = 8,
			Anyone = Any,
			All = Any,
			Everyone = Any,
			LoggedIn = 16,
			LoggedOnFederation = 32,
			AuthenticatedUser = 64,
			ServerOnly = 128,
			ClientOnly = 256,
			ClientAll = 512,
			Servers = 1024,
			GameServer = 2048,
			GameServerOnly = 4096,
			ServerOrClientOffline = 8192,
			OwnerUnreliable = 16384,
			Runtime = 32768,
			System = 65536,
			Authority = 131072,
			// The side that runs the match (master) and the ones that follow it (slaves).
			Master = 262144,
			Slave = 524288,
			Both = Client | Server,
		}

		public enum Role
		{
			Client,
			Server,
		}

		public RemoteAttribute(Permission permission_on_client = Permission.None, Permission permission_on_server = Permission.None, bool direct = false, bool once = false, bool runInMenu = false)
		{
			PermissionOnClient = permission_on_client;
			PermissionOnServer = permission_on_server;
			Direct = direct;
			Once = once;
			RunInMenu = runInMenu;
		}

		// A call from one endpoint to the other (the master's call runs on the slaves).
		public RemoteAttribute(Permission callerEndpoint, Permission calleeEndpoint) : this(callerEndpoint, calleeEndpoint, false)
		{
			CallerEndpoint = callerEndpoint;
			CalleeEndpoint = calleeEndpoint;
		}

		public RemoteAttribute(Role role)
		{
			TargetRole = role;
		}

		// A call that waits at most this many milliseconds for its answer.
		public RemoteAttribute(int timeout)
		{
			Timeout = timeout;
		}

		// A call that a client may make.
		public RemoteAttribute(bool client)
		{
			Client = client;
		}

		public Permission PermissionOnClient { get; private set; }

		public Permission PermissionOnServer { get; private set; }

		public bool Direct { get; private set; }

		public bool Once { get; private set; }

		public bool RunInMenu { get; private set; }

		public Role? TargetRole { get; private set; }

		public int Timeout { get; private set; }

		public bool Client { get; private set; }

		public Permission CallerEndpoint { get; private set; }

		public Permission CalleeEndpoint { get; private set; }

		// Who may call on the side that has authority over the component, and on the others.
		public Permission Authority { get; set; }

		public Permission Others { get; set; }

		// The same, named for the user's side and the server's.
		public Permission user { get; set; }

		public Permission server { get; set; }
	}
}
