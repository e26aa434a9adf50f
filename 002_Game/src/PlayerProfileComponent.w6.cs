using System;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Util;

namespace Game
{
	// What the result, fusion and journal screens ask of the profile: auto-replay, the MOBA
	// rewards' weekly caps, a ritual's end and a goal's claim.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The board the team selection names for unlocking auto-replay (the CRM's); empty when
		/// there is none.
		/// </summary>
		public string AutoReplayUnlockBoard
		{
			get { return World?.CRM?.GetUserComponent<GameCrmComponent>(FedId)?.GetAutoReplayUnlockBoard() ?? string.Empty; }
		}

		/// <summary>
		/// Ends an auto-replay: the world's "AutoReplay" switch, which the party spawner reads for
		/// auto mode and the result screens for their count-down, goes off.
		/// </summary>
		public void StopAutoReplay()
		{
			World?.TemporaryCache.RemoveData("AutoReplay");
		}

		/// <summary>
		/// Holds a MOBA match's rewards to what is left of their weekly caps (the design's caps by
		/// reward id, less what MOBACurrencyLimits counts as earned this week). The reward becomes
		/// a capped copy, so the design's table is left as it is.
		/// </summary>
		public void CheckForMOBACurrencyLimit(MOBADataComponent mobaData, ref MOBADataComponent.MobaRewardData reward)
		{
			if (mobaData == null || reward == null)
				return;
			MOBACurrencyLimits = RefreshCurrencyLimits(MOBACurrencyLimits, GetServerTime());
			reward = new MOBADataComponent.MobaRewardData
			{
				PvPCurrency = CapMobaReward(mobaData, "Pvp", reward.PvPCurrency),
				CurrencyAmount = CapMobaReward(mobaData, "LightDarkShard", reward.CurrencyAmount),
				CurrencyAmount2 = CapMobaReward(mobaData, "OutfitCurrency", reward.CurrencyAmount2),
				ChosenXPAmount = reward.ChosenXPAmount
			};
		}

		int CapMobaReward(MOBADataComponent mobaData, string id, int amount)
		{
			MOBADataComponent.MobaRewardWeeklyCap cap;
			if (mobaData.MobaRewardsWeeklyCap == null || !mobaData.MobaRewardsWeeklyCap.TryGetValue(id, out cap) || cap == null)
				return amount;
			CurrencyLimit limit;
			int acquired = MOBACurrencyLimits.TryGetValue(id, out limit) ? limit.AcquiredAmount : 0;
			return Math.Max(0, Math.Min(amount, cap.RewardAmount - acquired));
		}

		/// <summary>
		/// When the ritual (a live event naming fusion recipes) that offers this recipe ends; null
		/// when no ritual in progress names it.
		/// </summary>
		public DateTime? GetRitualEndDate(string fusionId)
		{
			TimeLimitedRitualEvent ritual = GameTimeLimitedEvents?.Select(x => x.Event).OfType<TimeLimitedRitualEvent>()
				.FirstOrDefault(x => x.IsInProgress(World) && x.RitualIds.Contains(fusionId));
			return ritual?.EndDate;
		}

		/// <summary>
		/// Claims an achievement's rewards (a goal, a challenge, ...) and hands the answer to the
		/// callback; a cancelled claim answers timed out.
		/// </summary>
		public void ClaimAchievement(AchievementType type, string id, Action<UserInterfaceRequestResponse> callback = null)
		{
			ClaimAchievementTask(type, id, callback).FireAndForgetTask();
		}

		async Task ClaimAchievementTask(AchievementType type, string id, Action<UserInterfaceRequestResponse> callback)
		{
			UserInterfaceRequestResponse response;
			try
			{
				response = await ClaimRequest(World.CancellationToken, type, id);
			}
			catch (OperationCanceledException)
			{
				response = new UserInterfaceRequestResponse();
				response.SetTimeout();
			}
			callback?.Invoke(response);
		}
	}
}
