using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Finds the local player's clan component through the world's clan manager.
	/// </summary>
	public static class ClanSceneExtension
	{
		public static ClanComponent GetClanComponent(this World world)
		{
			return world?.Clan?.GetUserComponent<ClanComponent>();
		}
	}
}
