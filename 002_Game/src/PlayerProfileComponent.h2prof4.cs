using Ixtarex.OnlinePlatform;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
	public partial class PlayerProfileComponent
	{
		// Clearing this Normal mission of this scenario (or any later scenario) unlocks the MOBA mode.
		private const int MobaUnlockScenario = 3;
		private const int MobaUnlockMission = 14;

		// The MOBA players' group is the one named after the current MOBA event.
		private string GetMobaGroupName()
		{
			return GetCurrentEventId(EventType.Moba);
		}

		private Task InitMobaGroupTask(CancellationToken ct)
		{
			return TryJoinMobaGroupServer(ct);
		}

		// Reads the stored MOBA score before it is checked, unless it is already set.
		private async Task InitMobaScore(CancellationToken ct, bool force)
		{
			if (force || !IsMobaScoreSet)
			{
				await ReloadMobaSection(ct);
			}
		}

		// Loads the "mobaProfile" section from the storage again and keeps what it holds.
		private async Task ReloadMobaSection(CancellationToken ct)
		{
			var profile = Session.GetService<StorageService>().GetProfile();
			await ProfileSection.LoadSections(new List<ProfileSection> { profile.GetProfileSection<MobaSection>("mobaProfile") }, ct);
			ct.ThrowIfCancellationRequested();
			var section = await profile.GetProfileSection<MobaSection>("mobaProfile", ct);
			MobaSection = section.GetMobaInfo();
		}

		// The stats that a player's clan gives (none without a player or a clan).
		private async Task<Dictionary<Stats.Type, StatValue>> GetClanBonus(CancellationToken ct, string fedId)
		{
			if (string.IsNullOrEmpty(fedId))
			{
				return new Dictionary<Stats.Type, StatValue>();
			}
			var clanComponent = await World.Clan.GetUserComponentAsync<GameClanComponent>(fedId, ct);
			return clanComponent != null && clanComponent.HasClan ? clanComponent.ClanBonus.StatsList : new Dictionary<Stats.Type, StatValue>();
		}
	}
}
