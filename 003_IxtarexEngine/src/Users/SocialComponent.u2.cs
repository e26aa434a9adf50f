using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	public partial class SocialComponent
	{
		public void SetAccessToken(Sns sns, string accessToken) => socialLib.SetAccessToken(sns, accessToken);

		public bool IsSnsInitialized(Sns sns) => socialLib.IsInitialized(sns);

		/// <summary>
		/// Signs the player out of the social network, and tells the login's listeners (isAuto: not
		/// the player's own action).
		/// </summary>
		public async Task<SnsResult> Logout(Sns sns, CancellationToken ct, bool isAuto)
		{
			SnsResult result = await socialLib.Logout(sns, ct);
			SendLoginEvent(sns, result, isAuto, Credential.Me, string.Empty);
			return result;
		}
	}
}
