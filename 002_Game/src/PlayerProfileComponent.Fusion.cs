using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	// The fusion's cheat: the profile is given the champions that a fusion's recipe takes.
	public partial class PlayerProfileComponent
	{
		public void DebugGiveFusionMaterials(string fusionId, Action<DebugGiveFusionMaterialsResponse> callback = null)
		{
			MoreAsync.FireAndForgetTask(DebugGiveFusionMaterialsTask(World.LevelCancellationToken, fusionId, callback));
		}

		async Task DebugGiveFusionMaterialsTask(CancellationToken ct, string fusionId, Action<DebugGiveFusionMaterialsResponse> callback)
		{
			var response = new DebugGiveFusionMaterialsResponse();
			try
			{
				response = await DebugGiveFusionMaterialsRequest(ct, fusionId);
			}
			catch (OperationCanceledException)
			{
				response.SetTimeout(true);
			}
			catch (Exception)
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			}
			callback?.Invoke(response);
		}

		public async Task<DebugGiveFusionMaterialsResponse> DebugGiveFusionMaterialsRequest(CancellationToken ct, string fusionId)
		{
			var request = this.RemoteRequest(nameof(DebugGiveFusionMaterialsRequest));
			if (request.ShouldInvoke)
			{
				return (DebugGiveFusionMaterialsResponse)await request.InvokeAsync(ct, fusionId);
			}

			var response = new DebugGiveFusionMaterialsResponse();
			FusionCombinationData recipe = World.GetGlobalComponent<FusionComponent>()?.FusionRecipes.Find(x => x.FusionId == fusionId);
			if (recipe == null)
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
				return response;
			}
			foreach (FusionMaterialData material in recipe.Materials)
			{
				response.HeroUIDs.Add(AddHero(material.HeroId, material.ZeroBasedStar, material.ZeroBasedLevel).UniqueID);
			}
			await PostTransaction(ct, false);
			return response;
		}
	}
}
