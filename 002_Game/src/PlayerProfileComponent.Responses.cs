using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	// The answers of the profile's requests that its pieces build and the UI reads.
	public partial class PlayerProfileComponent : MainProfileComponent
	{
		public class ArenaRankResult : UserInterfaceRequestResponse
		{
			public int Rank { get; set; }
		}

		public class RefreshArenaOpponentListResult : UserInterfaceRequestResponse
		{
			public enum Result
			{
				Success,
				Failure,
				Free,
				InActivityTime,
				OutOfActyity,
			}

			public Result ResultState { get; set; }
		}

		public class CalendarResult : UserInterfaceRequestResponse
		{
			public List<string> resultList = new List<string>();
		}

		// The champions' votes that the server holds.
		public class RefreshHeroesVoteResult : UserInterfaceRequestResponse
		{
			public Dictionary<string, HeroVotes> HeroVotes { get; set; }
		}

		public class VoteResult : UserInterfaceRequestResponse
		{
			public string HeroId { get; set; }
			public HeroVote HeroVote { get; set; }
		}

		public class PrematuredEndMatchupResponse : TransactionResponse<PrematuredEndMatchupResponse.EndMatchupStatus>
		{
			public enum EndMatchupStatus
			{
				Success,
				AlreadyEnded,
				AlreadyOver,
				Disqualified,
				SurrenderForbidden,
				ToSoon,
				VictoryAlreadyEnded,
				VictoryError,
			}

			public bool Victory { get; set; }
		}

		public class StartMatchupResponse : TransactionResponse<StartMatchupResponse.StartMatchupStatus>
		{
			public enum StartMatchupStatus
			{
				Success,
				AlreadyMatchup,
				AutomatchInvalid,
				DevModeException,
				Disqualified,
				NoActiveGuildwar,
				NoOpponentFound,
				NotAClanMember,
				NotEnoughEnergy,
				PromotionNeeded,
			}

			public ResponseChatInfo ChatInfo { get; set; }
			public string MatchupClanId { get; set; }
			public string MatchupClanName { get; set; }
			public bool Victory { get; set; }
		}

		public class GuildwarRegisterResponse : TransactionResponse<GuildwarRegisterResponse.GuildwarRegisterStatus>
		{
			public enum GuildwarRegisterStatus
			{
				Success,
				AlreadyRegister,
				CannotRegisterAtThisMoment,
				DevModeException,
				Disqualified,
				InvalidBenchSize,
				InvalidMember,
				PromotionNeeded,
			}

			public ResponseChatInfo ChatInfo { get; set; }
		}

		public class GuildwarDefenseResponse : TransactionResponse<GuildwarDefenseResponse.GuildwarDefenseStatus>
		{
			public enum GuildwarDefenseStatus
			{
				Success,
				DevModeException,
				DuplicateChampion,
				InvalidChampion,
				InvalidChampionCount,
			}

			public ResponseChatInfo ChatInfo { get; set; }
		}

		public class CheckMatchupEndResponse : TransactionResponse<CheckMatchupEndResponse.CheckMatchupEndResponseStatus>
		{
			public enum CheckMatchupEndResponseStatus
			{
				Success,
			}

			public List<LevelRewardData> rewardList = new List<LevelRewardData>();
		}

		public class ClaimScenarioMissionResult : TransactionResponse<ClaimScenarioMissionStatus>
		{
			public ClanBonus ClanBonus { get; set; }
			public string LevelToLoad { get; set; }
			public string TutorialStep { get; set; }
		}

		public class UpgradeGuardianResponse : UserInterfaceRequestResponse
		{
			public enum UpgradeGuardianResponseStatus
			{
				Success,
				MaxLevel,
				NotEnoughCurrency,
				NOT_ENOUGH_CURRENCY = NotEnoughCurrency,
			}

			public UpgradeGuardianResponseStatus UpgradeGuardianStatus { get; set; }
		}

		public class SetGuardianSkillsResponse : UserInterfaceRequestResponse
		{
		}

		// A chat line that a guild war request posts to the clan: its text id and its parameters.
		public class ResponseChatInfo
		{
			public string message;
			public List<string> data = new List<string>();
		}
	}

	// The server's answer to a guild war attack: the defender's two teams and guardian skills, its
	// clan bonus and the level to load.
	public class StartGuildWarMissionResult : TransactionResponse<GuildWarMissionStatus>
	{
		public List<LoadoutHeroCollection> SpawnInfos { get; set; }
		public List<string> DefenseGuardianSkills { get; set; }
		public Dictionary<Stats.Type, StatValue> ClanBonus { get; set; }
		public string LevelToLoad { get; set; }
		public string ArenaOpponentName { get; set; }
	}

	// A guild war opponent's defense as the server reads it: a team for each round, its guardian
	// skills and its name.
	public class GetGuildWarOpponentLoadoutResult : TransactionResponse<StartMissionStatus>
	{
		public LoadoutHeroCollection Round1SpawnInfos { get; set; }
		public LoadoutHeroCollection Round2SpawnInfos { get; set; }
		public List<string> DefenseGuardiansSkills { get; set; }
		public string OpponentName { get; set; }
	}

	// The server's answer to a mission start: the level to load and what the mission starts with.
	public class StartMissionResult : TransactionResponse<StartMissionStatus>
	{
		public Dictionary<Stats.Type, StatValue> ClanBonus { get; set; }
		public string LevelToLoad { get; set; }
		public string TutorialStep { get; set; }
	}

	// Tells the tracking that a gear was equipped on a hero, with the request's answer.
	public class EquipGearEventArgs : EventArgs
	{
		public EquipGearEventArgs(int gearUID, int heroUID, UserInterfaceRequestResponse response)
		{
			GearUID = gearUID;
			HeroUID = heroUID;
			Response = response;
		}

		public int GearUID { get; private set; }
		public int HeroUID { get; private set; }
		public UserInterfaceRequestResponse Response { get; private set; }
	}
}
