using System.Collections.Generic;
using Game;
using Ixtarex.Engine;

namespace UserInterface.Bridges
{
	/// <summary>
	/// The downloadable assets the menus want on the device before they show them (the live ops'
	/// packs), by their database key: a reference starts the asset's download through the CRM.
	/// </summary>
	public static class ConnectivityPackDownloaderBridge
	{
		/// <summary>
		/// The assets asked for, by database key.
		/// </summary>
		public static Dictionary<string, string> References { get; } = new Dictionary<string, string>();

		public static void NewReference(string dbKey, string assetName)
		{
			References[dbKey] = assetName;
			GameApplication.Instance?.World?.CRM?.GetUserComponent<GameCrmComponent>()?.GetDownloadableAssetInfo(assetName);
		}
	}
}
