using Game;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Managers;

namespace UserInterface.Bridges.Challenge
{
	/// <summary>
	/// The challenges (the achievement component's Challenge list) as the hub and the challenge
	/// screen show them: the current one, the first one to claim, claiming and redirecting.
	/// </summary>
	public class ChallengeBridge : Bridge
	{
		private List<ChallengeItemVO> _challenges = new List<ChallengeItemVO>();

		public bool IsInit { get; private set; }

		public ChallengeBridge(RootManager root) : base(root)
		{
		}

		public void InitRawData(Action callback)
		{
			IsInit = Stage.World.GetGlobalComponent<AchievementComponent>()?.IsInit == true;
			ParseRawData();
			callback?.Invoke();
		}

		/// <summary>
		/// The challenges in the design's order with the states the player's profile holds; the
		/// current one (the first neither completed nor claimed) is ready, in progress once it
		/// counts.
		/// </summary>
		public void ParseRawData()
		{
			InventoryBridge inventory = Root.GetBridge<InventoryBridge>();
			AchievementComponent achievements = Stage?.World.GetGlobalComponent<AchievementComponent>();
			List<AchievementData> challenges = achievements != null && achievements.IsInit ? achievements.GetActiveChallengeList() : new List<AchievementData>();
			AchievementData current = challenges.FirstOrDefault(x => x.Active);
			_challenges = challenges.Select((x, i) => new ChallengeItemVO(x, inventory) { Index = i, ChapterId = x.Chapter, IsReady = x == current, IsInProgress = x == current && x.progression > 0 }).ToList();
		}

		public int GetChallengeCount()
		{
			return _challenges.Count;
		}

		public ChallengeItemVO GetChallenge(int index)
		{
			return _challenges.ElementAtOrDefault(index);
		}

		/// <summary>
		/// The first challenge not claimed yet.
		/// </summary>
		public ChallengeItemVO GetCurrentChallenge()
		{
			return _challenges.FirstOrDefault(x => !x.IsClaimed);
		}

		public ChallengeItemVO GetUnclaimedChallenge()
		{
			return _challenges.FirstOrDefault(x => x.IsCompleted && !x.IsClaimed);
		}

		public bool CheckUnclaimedChallenge()
		{
			return GetUnclaimedChallenge() != null;
		}

		public void ClaimReward(ChallengeItemVO vo, Action<UserInterfaceRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(ClaimRewardTask(vo, callback));
		}

		private async Task ClaimRewardTask(ChallengeItemVO vo, Action<UserInterfaceRequestResponse> callback)
		{
			// A roadmap's goal card claims its goal.
			UserInterfaceRequestResponse response = await Profile.ClaimRequest(Stage.World.CancellationToken, vo.RawData is GoalData ? AchievementType.Goal : AchievementType.Challenge, vo.Id);
			ParseRawData();
			callback?.Invoke(response);
		}

		/// <summary>
		/// The challenge's menu redirection (a RedirectionType name).
		/// </summary>
		public string GetMissionRedirection(ChallengeItemVO vo, bool fromChallengeMenu)
		{
			return vo?.RawData?.MenuRedirection;
		}

		public void MissionRedirection(ChallengeItemVO vo, bool fromChallengeMenu)
		{
			if (vo == null)
				return;
			RedirectionManager.Redirect(Root, vo.RawData, vo.Type);
		}

		public void DebugCompleteAchievement(AchievementType type, string id, Action<UserInterfaceRequestResponse> callback)
		{
			Profile.CompleteAchievementDebug(type, id, callback);
		}

		public void DebugResetAchievements()
		{
			Profile.ClearAchievementDebug();
		}
	}
}
