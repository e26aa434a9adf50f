// Stand-in for the engine runtime: how a game object is made from a template (under the world's
// root, sent to the clients, synchronized, temporary, ...).
using System;

namespace Ixtarex.Engine
{
	[Flags]
	public enum CreateOptions
	{
		None = 0,
		WorldChild = 1 << 0,
		SendToClients = 1 << 1,
		Synchronizable = 1 << 2,
		FromEditor = 1 << 3,
		Temporary = 1 << 4,
		NoNetworking = 1 << 5,
		AllowedForAll = 1 << 6,
		WithoutMesh = 1 << 7,
		CreateSimulationOnly = 1 << 8,
		EnableCreation = 1 << 9,
		DefaultNotWorldChild = SendToClients | Synchronizable,
		Default = WorldChild | DefaultNotWorldChild,
	}
}
