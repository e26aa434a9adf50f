using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// Finds the players' profiles through the world's profile manager: the local player's (the
	/// first user's, on a client) or the one of a given fed id.
	/// </summary>
	public static class PlayerProfileSceneExtension
	{
		public static PlayerProfileComponent GetProfile(this World world)
		{
			return world?.Profile?.GetUserComponent<PlayerProfileComponent>();
		}

		public static PlayerProfileComponent GetProfile(this World world, Credential fedId)
		{
			return world?.Profile?.GetUserComponent<PlayerProfileComponent>(fedId);
		}

		public static PlayerProfileComponent GetProfileComponent(this World world)
		{
			return world.GetProfile();
		}

		public static PlayerProfileComponent GetProfileComponent(this World world, Credential fedId)
		{
			return world.GetProfile(fedId);
		}

		/// <summary>
		/// The object that holds a player's profile.
		/// </summary>
		public static GameObject GetProfileGameObject(this World world, Credential fedId)
		{
			return world.GetProfile(fedId)?.GameObject;
		}

		/// <summary>
		/// Any thread may ask: the profile is read, never made.
		/// </summary>
		public static PlayerProfileComponent TS_GetMainProfile(this World world)
		{
			return world.GetProfile();
		}

		/// <summary>
		/// Waits until the local player's profile is there and initialized.
		/// </summary>
		public static Task<PlayerProfileComponent> GetAsyncProfile(this World world, CancellationToken ct)
		{
			return world.Profile.GetUserComponentAsync<PlayerProfileComponent>(ct);
		}
	}
}
