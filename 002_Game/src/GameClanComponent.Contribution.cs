using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
	public partial class GameClanComponent
	{
		/// <summary>
		/// The guild bank money that spending energy earns, by the energy's converter row: its
		/// CurrencyAmount for each EnergyAmount spent (none without a row).
		/// </summary>
		public int ConvertEnergy(string energyId, int energyQty)
		{
			var converter = (clanEnergyConverterDataCollection ?? (clanEnergyConverterDataCollection = GetTable<ClanEnergyConverterDataCollection>(ClanEnergyConverterTableName)))
				?.FirstOrDefault(x => x.EnergyType == energyId);
			if (converter == null || converter.EnergyAmount <= 0)
				return 0;
			return energyQty * converter.CurrencyAmount / converter.EnergyAmount;
		}

		/// <summary>
		/// Writes the player's contribution to the clan on the player's member record.
		/// </summary>
		public async Task PostContribution(PlayerProfileComponent profile, int contribution, CancellationToken ct)
		{
			if (!HasClan || Clan.Me == null)
				return;
			var customProperties = new CustomProperties();
			customProperties.Add(CONTRIBUTION_PROPNAME, contribution);
			await UpdateMemberCustomFieldsServer(ct, Clan.Me, customProperties, null);
		}

		/// <summary>
		/// Adds the amount to the clan's guild bank money.
		/// </summary>
		public async Task ClanAddCurrency(int amount, CancellationToken ct)
		{
			if (HasClan && amount != 0)
				await Clan.IncrementField(GUILDBANK_MONEY_PROPNAME, amount, ct, !World.IsMultiplayerServer());
		}

		/// <summary>
		/// The clan's field that keeps its score in the event.
		/// </summary>
		public static string GetEventScorePropName(PlayerProfileComponent.EventType eventType)
		{
			switch (eventType)
			{
				case PlayerProfileComponent.EventType.Arena: return ARENA_SCORE_PROPNAME;
				case PlayerProfileComponent.EventType.Moba: return MOBA_SCORE_PROPNAME;
				default: return GUILDWAR_SCORE_PROPNAME;
			}
		}

		/// <summary>
		/// Adds the points to the clan's score in the event; the clan read back keeps the new score.
		/// </summary>
		public async Task ClanAddEventScore(CancellationToken ct, Clan clan, PlayerProfileComponent.EventType eventType, int points)
		{
			var updated = await clan.IncrementField(GetEventScorePropName(eventType), points, ct, !World.IsMultiplayerServer());
			if (updated != null)
				clan.CustomProperties = updated.CustomProperties;
		}
	}
}
