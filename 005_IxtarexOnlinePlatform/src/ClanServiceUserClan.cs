using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
	public partial class ClanService
	{
		/// <summary>
		/// Reads the user's clan, named by the "clan" field of their standard profile, with its
		/// members, into Session.MyClan.
		/// </summary>
		public async Task<Clan> InitializeUserClan(CancellationToken ct)
		{
			var profile = await Session.GetService<StorageService>().GetProfile().GetStandardProfile(ct);
			Session.MyClan = string.IsNullOrEmpty(profile.Clan) ? null : await GetClan(ct, profile.Clan, true);
			return Session.MyClan;
		}
	}
}
