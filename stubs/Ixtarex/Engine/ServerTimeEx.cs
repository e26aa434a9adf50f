// Stand-in for the engine's server-time helper: the server's time as the world knows it.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public static class ServerTimeEx
	{
		public static Task<DateTime> GetServerTime(World world, CancellationToken ct) => world.GetServerTime(ct);
	}
}
