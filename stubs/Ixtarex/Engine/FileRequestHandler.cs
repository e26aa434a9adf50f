// Stand-in for the engine runtime's file downloads: the progress of one download (sizes in
// bytes, speed in bytes a second) and its cancellation.
using System;
using System.Threading;

namespace Ixtarex.Engine
{
	public class FileRequestHandler
	{
		readonly CancellationTokenSource cancellation = new CancellationTokenSource();

		public long TotalSize { get; set; }

		public long DownloadedSize { get; set; }

		public float DownloadSpeed { get; set; }

		public CancellationToken CancellationToken => cancellation.Token;

		public event EventHandler DownloadStarted;

		public event EventHandler DownloadEnded;

		public void OnDownloadStarted() => DownloadStarted?.Invoke(this, EventArgs.Empty);

		public void OnDownloadEnded() => DownloadEnded?.Invoke(this, EventArgs.Empty);

		public void Cancel() => cancellation.Cancel();
	}
}
