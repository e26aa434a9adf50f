// Stand-in for the engine runtime's downloadable content: fetches a pack over HTTP from the
// base address the command line gives (-dlcUrl, a server on this machine) into the working
// directory, telling its progress to the request handler.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public class DownloadableContent
	{
		public DownloadableContent(Uri baseUri)
		{
			BaseUri = baseUri;
		}

		public Uri BaseUri { get; private set; }

		public async Task<bool> DownloadAsync(string name, FileRequestHandler handler)
		{
			try
			{
				using (var client = new HttpClient())
				using (var response = await client.GetAsync(new Uri(BaseUri, name), HttpCompletionOption.ResponseHeadersRead, handler.CancellationToken))
				{
					if (!response.IsSuccessStatusCode)
						return false;
					handler.TotalSize = response.Content.Headers.ContentLength ?? 0;
					handler.OnDownloadStarted();
					var started = DateTime.UtcNow;
					using (var input = await response.Content.ReadAsStreamAsync())
					using (var output = File.Create(name))
					{
						var buffer = new byte[81920];
						int read;
						while ((read = await input.ReadAsync(buffer, 0, buffer.Length, handler.CancellationToken)) > 0)
						{
							await output.WriteAsync(buffer, 0, read, handler.CancellationToken);
							handler.DownloadedSize += read;
							handler.DownloadSpeed = (float)(handler.DownloadedSize / System.Math.Max((DateTime.UtcNow - started).TotalSeconds, 0.001));
						}
					}
					return true;
				}
			}
			catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException || e is IOException)
			{
				return false;
			}
			finally
			{
				handler.OnDownloadEnded();
			}
		}
	}
}
