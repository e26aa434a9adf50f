using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	// The guild war hub's view of the profile's guild war record: whether the record it shows is
	// outdated, whether an automatic matchup may start, and the early end of a matchup.
	public partial class PlayerProfileComponent
	{
		// Raised when the record the screens show must be read again, and when a request changed it.
		public event Action OnGuildwarOutdated;
		public event Action OnGuildwarUpdated;

		private bool guildwarDataOutdated;

		public bool GW_IsGuildwarDataOutdated() => guildwarDataOutdated;

		public void GW_SetGuildwarDataOutdated(bool outdated)
		{
			guildwarDataOutdated = outdated;
			if (outdated)
				OnGuildwarOutdated?.Invoke();
		}

		// An automatic matchup may start when the clan turned it on, is not disqualified and has
		// no matchup under way.
		public bool GW_CanAutoMatchup()
		{
			GuildwarInfo info = GetGuildwarInfo();
			return info != null && info.IsAutoMatchupEnabled() && !info.IsDisqualified() && !info.IsMatchupActive();
		}

		// Ends the matchup under way before its time: a victory claim or a surrender (cheat: at
		// any time). The callback, if any, gets the answer too.
		public async Task<PrematuredEndMatchupResponse> PrematuredEndMatchupTask(bool isVictory, bool cheat = false, Action<PrematuredEndMatchupResponse> callback = null, CancellationToken? ct = null)
		{
			PrematuredEndMatchupResponse response = await PrematuredEndMatchupRequest(cheat, isVictory);
			ct?.ThrowIfCancellationRequested();
			if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
				OnGuildwarUpdated?.Invoke();
			callback?.Invoke(response);
			return response;
		}

		// The guild war's rewards of the matchups that ended since the player last claimed them:
		// the gold of the last one it played (if won) and the war tokens of the victories.
		public Task<CheckMatchupEndResponse> GW_CheckMatchupEndTask() => GW_GetMatchupEndRewardsRequest();

		// Whether a matchup ended that GW_CheckMatchupEndTask has rewards for.
		public bool GW_MatchupRewardsAvailable()
		{
			GuildwarInfo info = GetGuildwarInfo();
			if (info == null)
				return false;
			DateTime now = GetServerTime();
			MatchupLog last = info.FindMatchupLog(GW_LastPlayedId);
			return (last != null && last.IsOver(now)) || info.GetMatchupLogsWhere(GW_LastMatchupRewardCheck, false, true, true, false).Any();
		}

		// The war tokens the player's defense won, kept in its bank until claimed.
		public Task<UserInterfaceRequestResponse> GW_ClaimWarTokenFromBanckTask() => GW_ClaimWarTokenFromBankRequest();

		// Starts the next automatic matchup with the clan's offensive bench as it stands.
		public Task<StartMatchupResponse> StartAutoMatchupTask() => SetAutoStartMatchupRequest(true, GetGuildwarInfo()?.GetOffensiveBench() ?? new List<string>());

		// The skills the guild war's attack and defense guardians take into battle.
		public async Task<SetGuardianSkillsResponse> SetAttackGuardianSkillsTask(CancellationToken ct, List<string> skillIDs)
		{
			SetGuardianSkillsResponse response = await SetAttackGuardianSkillsRequest(skillIDs);
			ct.ThrowIfCancellationRequested();
			return response;
		}

		public async Task<SetGuardianSkillsResponse> SetDefenseGuardianSkillsTask(CancellationToken ct, List<string> skillIDs)
		{
			SetGuardianSkillsResponse response = await SetDefenseGuardianSkillsRequest(skillIDs);
			ct.ThrowIfCancellationRequested();
			return response;
		}

		// Per level type: whether rushing a level asks for a confirmation first (it does until
		// turned off).
		private readonly Dictionary<LevelType, bool> rushConfirmation = new Dictionary<LevelType, bool>();

		public bool IsRushConfirmationActive(LevelType levelType)
		{
			return !rushConfirmation.TryGetValue(levelType, out bool active) || active;
		}

		public void SetRushConfirmationActive(LevelType levelType, bool active)
		{
			rushConfirmation[levelType] = active;
		}
	}
}
