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
		private List<AchievementData> _rawData;

		private List<ChallengeItemVO> _challenges = new List<ChallengeItemVO>();

		public bool IsInit { get; private set; }

		public ChallengeBridge(RootManager root) : base(root)
		{
		}

		public void InitRawData(Action callback)
		{
			_rawData = Stage.World.GetGlobalComponent<AchievementComponent>()?.GetAchievementList(AchievementType.Challenge);
			IsInit = _rawData != null;
			ParseRawData();
			callback?.Invoke();
		}

		public void ParseRawData()
		{
			InventoryBridge inventory = Root.GetBridge<InventoryBridge>();
			_challenges = (_rawData ?? new List<AchievementData>()).Select(x => new ChallengeItemVO(x, inventory)).ToList();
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
			UserInterfaceRequestResponse response = await Profile.ClaimRequest(Stage.World.CancellationToken, AchievementType.Challenge, vo.Id);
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
			RedirectionManager.Redirect(Root, vo.Type, achievementDefinition: vo.RawData);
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
