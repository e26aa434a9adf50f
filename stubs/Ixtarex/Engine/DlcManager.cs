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

		// Whether a download was started before (it goes on without asking again).
		public bool IsExistingSession() => sessionStarted;

		public async Task StartAsyncDownload(CancellationToken ct)
		{
			sessionStarted = true;
			DownloadableContent content = GameApplication.Instance?.DownloadableContent;
			if (content == null)
				return;
			foreach (string file in new List<string>(PendingFiles.Keys))
			{
				ct.ThrowIfCancellationRequested();
				if (await content.DownloadAsync(file, new FileRequestHandler()))
					PendingFiles.Remove(file);
			}
		}
	}
}
