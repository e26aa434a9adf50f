using System.Linq;
using System.Threading;
using System.Threading.Tasks;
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
	}
}
