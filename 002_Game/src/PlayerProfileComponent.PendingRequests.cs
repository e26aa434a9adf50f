/*
 * Trims pending social requests to the limits the CRM component gives, claims a pending reward
 * choice, switches a PTR profile, fuses elixirs, and serves two debug requests. The request
 * methods ask the remote context first. When it invokes, they forward the arguments and return the
 * remote answer. Otherwise they validate, change the profile and then post the transaction. For
 * the reward choice and the elixir, every check comes before any reward is given or currency
 * spent, so a failed request changes nothing.
 */
namespace Game
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using Ixtarex.Engine;
	using Ixtarex.OnlinePlatform;
	using static Ixtarex.OnlinePlatform.SocialApi;
	using Game.Tracking;

	public partial class PlayerProfileComponent : MainProfileComponent
	{
		private async Task RefreshPendingAttachedRequests(RequestObjectType request_type, int max_requests)
		{
			// With no social service the list stays null and nothing is rejected.
			SocialService socialService = this.Session?.GetService<SocialService>();
			var ct = World.CancellationToken;
			List<SocialRequestObject> requests = socialService == null
				? null
				: await socialService.GetPendingRequests((string) request_type, null, null, ct);
			if (requests != null && requests.Count > max_requests)
			{
				// The list is sorted newest first and the newest max_requests are dropped from it,
				// so what remains and gets rejected is the older surplus. For example, seven
				// requests with a limit of five reject the two oldest.
				requests.Sort((x, y) => DateTime.Compare(y.Creation, x.Creation));
				requests.RemoveRange(0, max_requests);
				foreach (SocialRequestObject request in requests)
				{
					// Rejections run one at a time, each awaited before the next.
					await Session.GetService<SocialService>()
						.MakeChoiceOnPendingRequest(RequestOperation.Reject, request.Id, ct);
				}
			}
		}

		public async Task DeletePendingAttachedRequests()
		{
			// Only the server trims; anywhere else the call returns at once.
			if (!World.IsServer()) return;
			// The three kinds run in order. An exception in any of them ends the trimming there
			// and never reaches the caller.
			try
			{
				await RefreshPendingAttachedRequests(RequestObjectType.ConnectionApproval, GameCrmComponent.CleanUpMaxFriendRequests(this));
				await RefreshPendingAttachedRequests(RequestObjectType.MembershipApproval, GameCrmComponent.CleanUpMaxClanRequests(this));
				await RefreshPendingAttachedRequests(RequestObjectType.GroupInvitation, GameCrmComponent.CleanUpMaxClanInvites(this));
			}
			catch (Exception)
			{
			}
		}

		public async Task<UserInterfaceRequestResponse> ChoosePendingRewardRequest(int choiceIndex, List<int> rewardIndexes)
		{
			RemoteRequestContext context = this.RemoteRequest();
			if (context.ShouldInvoke)
			{
				return (UserInterfaceRequestResponse) await context.InvokeAsync(choiceIndex, rewardIndexes);
			}

			var response = new UserInterfaceRequestResponse {Status = UserInterfaceRequestResponse.RequestStatus.Failure};
			// Listing the same reward index twice fails the whole request.
			if (rewardIndexes.Distinct().Count() != rewardIndexes.Count) return response;
			// An index past the end of the pending choices yields null, and the request fails.
			var choice = PendingRewardChoices.ElementAtOrDefault(choiceIndex);
			if (choice == null) return response;
			int rewardCount = choice.RewardsToChoose.Count();
			if (rewardIndexes.Any(i => i < 0 || i >= rewardCount)) return response;

			// Only the first NumberOfRewardsToChoose listed indexes are given. With two to choose
			// and indexes 3, 0, 1, rewards 3 and 0 are given and 1 is ignored.
			for (int rewardIndex = 0;
				rewardIndex <
				GameMath.Min(choice.NumberOfRewardsToChoose, rewardIndexes.Count);
				rewardIndex++)
			{
				choice.RewardsToChoose[rewardIndexes[rewardIndex]].Give(this);
			}

			// The choice is removed even when fewer rewards were picked than allowed, an empty
			// index list included.
			PendingRewardChoices.Remove(choice);

			response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
			await PostTransaction(CancellationToken);
			return response;
		}

		public async Task PtruSwitchProfileOnClientRestart(string alias, string privateAlias, Action<UserInterfaceRequestResponse> callback)
		{
			// Both aliases are passed lowercased.
			var switchedProfile = await (World.Server as GameServerComponent).SwitchPtrProfile(
				Ixtarex.Engine.GameApplication.Instance.World,
				alias.ToLower(), privateAlias.ToLower(),
				this.CancellationToken);

			if (switchedProfile != null)
			{
				// The switched profile is written under PTRUSwitchProfile, and success is reported
				// inside the using block, before the stream is closed.
				using (var stream = Ixtarex.Engine.SaveStream.OpenWrite("PTRUSwitchProfile"))
				{
					stream.Write(switchedProfile);
					callback?.Invoke(new UserInterfaceRequestResponse
						{Status = UserInterfaceRequestResponse.RequestStatus.Success});
				}
			}
			else
			{
				callback?.Invoke(new UserInterfaceRequestResponse
					{Status = UserInterfaceRequestResponse.RequestStatus.Failure});
			}
		}

		//============================================================
		// Currencies
		//============================================================

		public async Task<ElixirCombinationResponse> CombineElixirRequest(string recipeId)
		{
			RemoteRequestContext context = MakeRemote(CancellationToken, false);
			if (context.ShouldInvoke)
			{
				ElixirCombinationResponse response =
					(ElixirCombinationResponse) await context.InvokeAsync
					(recipeId);
				return response;
			}
			else
			{
				ElixirCombinationResponse response = new ElixirCombinationResponse();
				ElixirRecipeData recipeData =
					World.GetGlobalComponent<MetaComponent>()?.GetElixirRecipe(recipeId);
				// A missing recipe, or a material or cost quantity of zero or less, is an internal
				// error and is checked before any balance.
				if (recipeData == null || recipeData.MaterialQty <= 0 || recipeData.CostQty <= 0)
				{
					response.SubStatus =
						ElixirCombinationStatus.InternalError;
					return response;
				}

				// Material is checked before the cost currency, so a player short of both is told
				// about the material.
				if (!HasEnoughCurrency
					(recipeData.MaterialCurrencyId, recipeData.MaterialQty))
				{
					response.SubStatus =
						ElixirCombinationStatus.NotEnoughMaterial;
					return response;
				}

				if (!HasEnoughCurrency
					(recipeData.CostCurrencyId, recipeData.CostQty))
				{
					response.SubStatus =
						ElixirCombinationStatus.NotEnoughCurrency;
					return response;
				}

				//Spend Materials
				SpendCurrency(recipeData.MaterialCurrencyId, recipeData.MaterialQty,
					SpendAction.ELIXIR_FUSION, Screen.ELIXIR_LAB);

				//Spend cost
				SpendCurrency
				(recipeData.CostCurrencyId, recipeData.CostQty, SpendAction.ELIXIR_FUSION,
					Screen.ELIXIR_LAB);

				// The result is tracked as elixir fusion income and given only after both spends.
				response.Reward = new CurrencyReward
				(recipeData.ResultCurrencyId, recipeData.ResultQty,
					(TrackingSource) IncomeSource.ELIXIR_FUSION);
				response.Reward.Give(this);

				await PostTransaction(CancellationToken);
				response.SubStatus = ElixirCombinationStatus.Success;
				return response;
			}
		}

		//============================================================
		// Debug
		//============================================================

		[Remote]
		public async Task<GachaTest> TestGachaRequest(CancellationToken ct, string gachaId, int count)
		{
			RemoteRequestContext context = this.RemoteRequest();
			if (context.ShouldInvoke)
			{
				return (GachaTest) await context.InvokeAsync(ct, gachaId, count);
			}

			// Nothing is spent and no transaction is posted. The rolls only count how often each
			// hero comes up, and non-hero rewards are skipped.
			GachaTest response = new GachaTest();
			var gachaComp = World.GetGlobalComponent<GachaComponent>();
			GachaData gachaData = VisibleGachas.FirstOrDefault((GachaData x) => x.Id == gachaId);
			LootTable lootTable = gachaComp.GetLootTable(gachaData, GetLootTableCurrentIndex(gachaData));
			for (int i = 0; i < count; i++)
			{
				var reward = lootTable.GetReward(this, gachaComp.GameDataBase) as HeroReward;
				if (reward != null)
				{

					if (!response.HeroOccurences.ContainsKey(reward.Id))
						response.HeroOccurences.Add(reward.Id, 0);

					response.HeroOccurences[reward.Id]++;
				}
			}
			return response;
		}

		public async Task<string> ShowArenaMaintenanceInfoRequest()
		{
			RemoteRequestContext context = this.RemoteRequest();
			if (context.ShouldInvoke)
			{
				// World is read before the awaits, and the popup is shown on it. The server's text
				// and this side's text are combined, and the method itself returns an empty
				// string.
				World world = World;
				string serverInfo = (string) await context.InvokeAsync();
				string clientInfo = await GetArenaMaintenanceCheatInfo();
				string info = string.Format("SERVER:\n{0}\n\nCLIENT:\n{1}", serverInfo, clientInfo);
				world.ShowDebugPopup("Arena Maintenance Info [DEBUG]", info, true, null, null, true);
				return "";
			}

			// When the context does not invoke, the info text itself is returned to the caller.
			return await GetArenaMaintenanceCheatInfo();
		}
	}
}
