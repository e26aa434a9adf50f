namespace Game
{
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The downloadable assets (database key, asset name) the menus ask the pack downloader to
		/// fetch as soon as a root starts; this build names none.
		/// </summary>
		public static readonly (string DBKey, string AssetName)[] PRELOAD_ASSET_SET_IRIS = new (string DBKey, string AssetName)[0];

		/// <summary>
		/// Chat opens with the arena, above level 3 (the rule the clan and social lists apply to
		/// other players).
		/// </summary>
		public bool IsChatUnlocked()
		{
			return IsArenaUnlock() && GetPlayerLevel() > 3;
		}
	}
}
