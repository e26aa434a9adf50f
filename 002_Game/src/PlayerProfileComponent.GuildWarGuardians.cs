using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;

namespace Game
{
	// The guild war's guardians: the level of each of their skill rows and the skill chosen in each,
	// the next row an upgrade raises, and the skills' choice.
	public partial class PlayerProfileComponent
	{
		// A guardian: the level of each of its skill rows and the skill chosen in each.
		public class GuildWarGuardian
		{
			public List<int> LevelsPerRow { get; set; } = new List<int>();
			public List<string> SelectedSkills { get; set; } = new List<string>();
		}

		[SyncReliable]
		public GuildWarGuardian GuildWarAttackGuardian { get; set; } = new GuildWarGuardian();

		[SyncReliable]
		public GuildWarGuardian GuildWarDefenseGuardian { get; set; } = new GuildWarGuardian();

		GuildWarDataComponent guildWarDataComponent;

		// A defense guardian's skill must be one of the guardians' skills.
		bool IsValidDefenseGuardianSkill(string skillId)
		{
			return guildWarDataComponent.GetRowForGuardianSkill(skillId) != -1;
		}

		// Chooses the guardian's skill of each row: one skill per unlocked row, each of its row.
		SetGuardianSkillsResponse SetGuardianSkills(GuildWarGuardian guardian, List<string> skillIDs)
		{
			var response = new SetGuardianSkillsResponse();
			if (skillIDs == null || skillIDs.Count != guardian.LevelsPerRow.Count)
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
				return response;
			}
			for (int row = 0; row < skillIDs.Count; row++)
			{
				if (guildWarDataComponent.GetRowForGuardianSkill(skillIDs[row]) != row)
				{
					response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
					return response;
				}
			}
			guardian.SelectedSkills = new List<string>(skillIDs);
			response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
			return response;
		}

		// The row the next upgrade applies to: the lowest-level unlocked row below the table's
		// last level, else the next row to unlock; null when all are at their last level.
		public int? FindGuardianSkillRowToUpgrade(GuildWarGuardian guardian)
		{
			CurrencyCost[][] costs = guildWarDataComponent.GuardianUpgradeCost;
			int rows = guildWarDataComponent.GuardianSkills?.Length ?? 0;
			if (costs == null || rows == 0)
				return null;
			int? best = null;
			for (int row = 0; row < guardian.LevelsPerRow.Count && row < rows; row++)
			{
				int level = guardian.LevelsPerRow[row];
				if (level < costs.Length && row < costs[level].Length && (best == null || level < guardian.LevelsPerRow[best.Value]))
					best = row;
			}
			if (best == null && guardian.LevelsPerRow.Count < rows)
				best = guardian.LevelsPerRow.Count;
			return best;
		}

		/// <summary>
		/// Upgrades the guardians' next row (GuildwarGuardians).
		/// </summary>
		public Task<UpgradeGuardianResponse> UpgradeGuardianTask(CancellationToken ct)
		{
			return UpgradeGuardianRequest();
		}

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

		// Developer's: the guardians back to their first levels and no skills.
		public Task<UserInterfaceRequestResponse> DebugResetAttackGuardianTask() => DebugResetGuardianRequest(World.CancellationToken, true);

		public Task<UserInterfaceRequestResponse> DebugResetDefenseGuardianTask() => DebugResetGuardianRequest(World.CancellationToken, false);

		public async Task<UserInterfaceRequestResponse> DebugResetGuardianRequest(CancellationToken ct, bool attack)
		{
			var request = this.RemoteRequest("DebugResetGuardianRequest");
			if (request.ShouldInvoke)
				return (UserInterfaceRequestResponse)await request.InvokeAsync(ct, attack);
			return await DebugChange(ct, () =>
			{
				if (attack)
					GuildWarAttackGuardian = new GuildWarGuardian();
				else
					GuildWarDefenseGuardian = new GuildWarGuardian();
			});
		}
	}
}
