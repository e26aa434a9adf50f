// Stand-in for the engine's check of the device's internet connection: it asks the host whether a network is up.
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public static class Connectivity
	{
		public static Task<bool> IsInternetAvailable(int timeoutMs, CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			return Task.FromResult(NetworkInterface.GetIsNetworkAvailable());
		}
	}
}
