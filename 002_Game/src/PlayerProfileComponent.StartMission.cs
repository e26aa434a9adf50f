using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game
{
	// The start of a mission as the client asks it: the server side checks and starts it.
	public partial class PlayerProfileComponent
	{
		public async Task<StartMissionResult> StartMissionRequest(CancellationToken ct, StartMissionArgs args)
		{
			var remoteRequest = this.RemoteRequest(nameof(StartMissionRequest));
			if (remoteRequest.ShouldInvoke)
			{
				return (StartMissionResult)await remoteRequest.InvokeAsync(ct, args);
			}
			return await ServerSideStartMission(ct, args);
		}
	}
}
