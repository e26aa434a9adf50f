using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// What the game reads of other players' accounts through the world's online session.
	/// </summary>
	public static class AccountExtensionModule
	{
		/// <summary>
		/// The name of a player's social profile (null when the world has no session or the player
		/// none).
		/// </summary>
		public static async Task<string> RetrievePlayerName(World world, string fedId)
		{
			Session session = world?.Authentication?.Session;
			if (session == null || string.IsNullOrEmpty(fedId))
				return null;
			string credential = fedId.StartsWith("fed_id:") ? fedId : "fed_id:" + fedId;
			SocialProfile profile = await session.GetService<SocialProfileService>().GetSocialProfile(world.CancellationToken, (Credential)credential);
			return profile?.Name;
		}
	}
}
