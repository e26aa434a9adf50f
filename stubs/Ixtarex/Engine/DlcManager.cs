// Stand-in for the engine runtime's DLC manager: the packs the game still has to download (those requested), and
// their download from the address the command line gives (-dlcUrl, a server on this machine) through
// DownloadableContent. There is no version server: checking the version changes nothing.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public class DlcManager
	{
		public class RequestInfos
		{
			public RequestInfos(int totalFiles, long totalInstallSize)
			{
				TotalFiles = totalFiles;
				TotalInstallSize = totalInstallSize;
			}

			public int TotalFiles { get; private set; }

			public long TotalInstallSize { get; private set; }
		}

		bool sessionStarted;

		// The packs to download, by file name, with their sizes.
		public Dictionary<string, long> PendingFiles { get; } = new Dictionary<string, long>();

		public Task CheckVersion(CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			return Task.CompletedTask;
		}

		public RequestInfos GetRequestInfos()
		{
			long size = 0;
			foreach (long fileSize in PendingFiles.Values)
				size += fileSize;
			return new RequestInfos(PendingFiles.Count, size);
		}

		public class ProgressEventArgs : System.EventArgs
		{
			public long DownloadedSize { get; set; }

			public long DownloadTotalSize { get; set; }
		}

		// After each pack downloaded: the bytes done of all that was pending.
		public event System.EventHandler<ProgressEventArgs> DlcProgress;

		// A download begins, and all that was pending is downloaded.
		public event System.EventHandler DlcDownloadStarted;

		public event System.EventHandler DlcDownloadComplete;

		// Whether a download was started before (it goes on without asking again).
		public bool IsExistingSession() => sessionStarted;

		public async Task StartAsyncDownload(CancellationToken ct)
		{
			sessionStarted = true;
			DownloadableContent content = GameApplication.Instance?.DownloadableContent;
			if (content == null)
				return;
			long total = GetRequestInfos().TotalInstallSize, done = 0;
			DlcDownloadStarted?.Invoke(this, System.EventArgs.Empty);
			foreach (string file in new List<string>(PendingFiles.Keys))
			{
				ct.ThrowIfCancellationRequested();
				long size = PendingFiles[file];
				if (await content.DownloadAsync(file, new FileRequestHandler()))
				{
					PendingFiles.Remove(file);
					done += size;
					DlcProgress?.Invoke(this, new ProgressEventArgs { DownloadedSize = done, DownloadTotalSize = total });
				}
			}
			if (PendingFiles.Count == 0)
				DlcDownloadComplete?.Invoke(this, System.EventArgs.Empty);
		}
	}
}
