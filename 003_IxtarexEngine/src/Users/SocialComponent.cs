using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A player's friends and social requests: the user component the social manager makes for
	/// each player.
	/// </summary>
	public class SocialComponent : SocialBaseComponent
	{
		/// <summary>
		/// The device's social networks' library.
		/// </summary>
		protected static SocialLib_protected socialLib => SocialLib_protected.GetInstance();

		public bool IsLoggedIn(Sns sns) => socialLib.IsLoggedIn(sns);

		/// <summary>
		/// Tells the social network that the player earned one of its achievements.
		/// </summary>
		public Task<SnsResult> GotAchievement(Sns sns, string id, CancellationToken ct) => socialLib.GotAchievement(sns, id, ct);

		/// <summary>
		/// A friend on a social network: its name and its credential there.
		/// </summary>
		public class Friend
		{
			public Friend(string name, Ixtarex.OnlinePlatform.Credential credential)
			{
				Name = name;
				Credential = credential;
			}

			public string Name { get; private set; }

			public Ixtarex.OnlinePlatform.Credential Credential { get; private set; }
		}

		/// <summary>
		/// Signs the player in to a social network again without asking, as the device allows.
		/// </summary>
		public System.Threading.Tasks.Task<SnsResult> TriggerAutoLogin(Sns sns, System.Threading.CancellationToken ct)
		{
			return SocialLib_protected.GetInstance().TriggerAutoLogin(sns, ct);
		}
	}
}
