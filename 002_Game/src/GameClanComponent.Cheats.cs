using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	// The developers' cheats of the clan screens: money in the guild bank, and the kicks that
	// keep players out of a clan forgotten.
	public partial class GameClanComponent
	{
		/// <summary>
		/// Developer's: the player's clan's guild bank gets the amount (on the clan service, and
		/// in this copy).
		/// </summary>
		public static void AddGuildBankMoneyDebug(int amount)
		{
			World world = GameApplication.Instance?.World;
			PlayerProfileComponent profile = world?.GetProfile();
			Clan clan = profile == null ? null : world.Clan?.GetUserComponent<GameClanComponent>(profile.FedId)?.Clan;
			if (clan == null || !profile.IsDeveloper)
				return;
			clan.UpdateCustomProperty(GUILDBANK_MONEY_PROPNAME, clan.GetClanGuildBankMoney() + amount);
			clan.IncrementField(GUILDBANK_MONEY_PROPNAME, amount, world.CancellationToken, true).FireAndForget();
		}

		/// <summary>
		/// Developer's: the clan's record of kicked members is emptied in the copies the player
		/// holds, so a player kicked from it may ask to join again at once.
		/// </summary>
		public Task ResetKickMemberCheatRequest(string clanId)
		{
			foreach (Clan clan in GetSearchedClanList().Concat(new[] { Clan }).Where(x => x != null && x.Id == clanId))
				clan.UpdateCustomProperty(KICKED_MEMBERS, new JObject());
			return Task.CompletedTask;
		}
	}
}
