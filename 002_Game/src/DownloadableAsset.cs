using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
	/// <summary>
	/// An asset (an icon, an image) that the CRM's content names: downloaded once from the assets
	/// service into the device's cache, then read from there.
	/// </summary>
	public class DownloadableAsset
	{
		public DownloadableAsset(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		/// <summary>
		/// Raised once the asset is in the cache.
		/// </summary>
		public event EventHandler OnSuccess;

		public bool IsDownloaded => CacheStream.Exists(Name);

		/// <summary>
		/// The asset's file in the cache, or the default path while it is not there.
		/// </summary>
		public string GetAssetPath(string defaultPath)
		{
			return IsDownloaded ? Path.Combine(TalrolinStream.CachePath, Name) : defaultPath;
		}

		public async Task Download(Session session, CancellationToken ct)
		{
			if (!IsDownloaded)
			{
				byte[] data = await session.GetService<AssetsService>().GetAsset(Name, null, ct);
				ct.ThrowIfCancellationRequested();
				if (data == null)
					return;
				using (CacheStream stream = CacheStream.OpenWrite(Name))
				{
					stream.Write(data, 0, data.Length);
				}
			}
			OnSuccess?.Invoke(this, EventArgs.Empty);
		}
	}
}
