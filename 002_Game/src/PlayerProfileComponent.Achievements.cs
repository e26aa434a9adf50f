using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	// The profile's events that the achievements, the leaderboards' matchers and the tracking count.
	public partial class PlayerProfileComponent
	{
		public delegate void GenericAchievementDelegate(PlayerProfileComponent profile, string type, uint count = 1);

		public delegate void PowerUpHeroDelegate(PlayerProfileComponent profile, HeroDef hero, int numSkillUps, int materialHeroesCount);

		public delegate void EvolveHeroDelegate(PlayerProfileComponent profile, HeroDef hero, int numSkillUps);

		public delegate void PowerUpGearDelegate(PlayerProfileComponent profile, GearInstance gear);

		public delegate void RecruitAchievementDelegate(PlayerProfileComponent profile, string type, JObject extraData);

		public delegate void RecruitPlayerDelegate(PlayerProfileComponent profile);

		public delegate void SummonChampionDelegate(PlayerProfileComponent profile, HeroReward result);

		public delegate void BuyBlackMarketItemDelegate(PlayerProfileComponent profile, BlackMarketSlot slot);

		public delegate void BuyItemFromShopDelegate(PlayerProfileComponent profile, string tabName);

		public delegate void AcquireNewHeroDelegate(PlayerProfileComponent profile, string heroId);

		public delegate void StartMissionDelegate(PlayerProfileComponent profile, MissionState state);

		public delegate void EndMissionDelegate(PlayerProfileComponent profile, MissionState state, List<LevelRewardData> rewards, MissionResult.Status status, bool useSpeedStone = false);

		public event GenericAchievementDelegate OnGenericAchievement;
		public event PowerUpHeroDelegate OnPowerUpHero;
		public event EvolveHeroDelegate OnEvolveHero;
		public event PowerUpGearDelegate OnPowerUpGear;
		public event RecruitAchievementDelegate OnRecruitAchievement;
		public event RecruitPlayerDelegate OnRecruitPlayer;
		public event SummonChampionDelegate OnSummonChampion;
		public event BuyBlackMarketItemDelegate OnBuyBlackMarketItem;
		public event BuyItemFromShopDelegate OnBuyItemFromShop;
		public event AcquireNewHeroDelegate OnAcquireNewHero;
		public event StartMissionDelegate OnStartMission;
		public event EndMissionDelegate OnEndMission;
		public event EventHandler<AchievementArgs> OnCompletedAchievement;
		public event EventHandler TutorialFinishedEvent;

		// The transactions on heroes and gear that the tracking reports.
		public event EventHandler<InteractionItemEventArgs> InteractionItemEvent;
		public event EventHandler<InteractionGearEventArgs> InteractionGearEvent;

		// Lets the social and clan components count an action of this player.
		public void InvokeGenericAchievement(string type, uint count = 1)
		{
			OnGenericAchievement?.Invoke(this, type, count);
		}

		// An achievement of this player was completed: its matchers and the leaderboards hear of it.
		public void CompletedAchievement(AchievementData achievement, AchievementType type)
		{
			OnCompletedAchievement?.Invoke(this, new AchievementArgs { Achi = achievement, Type = type });
		}

		// Tells the shop's listeners (the achievements) that an item was bought in a tab of the shop.
		public void DispatchBuyItemFromShop(string tabName)
		{
			OnBuyItemFromShop?.Invoke(this, tabName);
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
