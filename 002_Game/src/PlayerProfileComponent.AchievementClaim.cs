/*
 * Claims an achievement of the given type and id for this profile. When ShouldInvoke is set, the
 * request goes through InvokeAsync and its result is cast and returned; otherwise
 * AchievementComponent.Claim runs here, a false return yields Failure, and success posts the
 * transaction.
 */
using Ixtarex.Engine;
using System.Threading.Tasks;
using System.Threading;
using System;
using Game.Tracking;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		public async Task<UserInterfaceRequestResponse> ClaimRequest(CancellationToken ct, AchievementType type, string id)
		{
			var invoke = this.RemoteRequest("ClaimRequest");
			if (invoke.ShouldInvoke)
			{
				return (UserInterfaceRequestResponse)await invoke.InvokeAsync(ct, type, id);
			}

			var result = new UserInterfaceRequestResponse();
			if (!World.GetGlobalComponent<AchievementComponent>().Claim(this, type, id))
			{
				result.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
				result.ErrorMessage = "Unknown error";
			}
			else
			{
				await this.PostTransaction(ct);
			}
			return result;
		}
	}
}
