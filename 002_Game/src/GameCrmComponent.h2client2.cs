using System;
using System.Collections.Generic;
using Ixtarex.Util;

namespace Game
{
	public partial class GameCrmComponent
	{
		readonly Dictionary<string, DownloadableAsset> downloadableAssets = new Dictionary<string, DownloadableAsset>();

		/// <summary>
		/// The asset of that name, whose download starts on the first request.
		/// </summary>
		public DownloadableAsset GetDownloadableAssetInfo(string assetName)
		{
			if (string.IsNullOrEmpty(assetName) || Session == null)
				return null;
			if (!downloadableAssets.TryGetValue(assetName, out DownloadableAsset asset))
			{
				downloadableAssets[assetName] = asset = new DownloadableAsset(assetName);
				asset.Download(Session, CancellationToken).FireAndForgetTask();
			}
			return asset;
		}

		/// <summary>
		/// The icon's file when it is downloaded already; otherwise null, and the callback gets the
		/// file once the download ends.
		/// </summary>
		public string GetIconPath(string iconName, Action<DownloadIconUserInterfaceRequestResponse> onComplete)
		{
			DownloadableAsset asset = GetDownloadableAssetInfo(iconName);
			string path = asset?.GetAssetPath(null);
			if (asset != null && path == null && onComplete != null)
				asset.OnSuccess += (sender, e) => onComplete(new DownloadIconUserInterfaceRequestResponse { IconPath = asset.GetAssetPath(null) });
			return path;
		}
	}
}
