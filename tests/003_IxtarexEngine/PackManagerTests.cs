using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Xunit;

namespace Tests.Engine
{
	public class PackManagerTests
	{
		// A group that Config/packs.json lists downloads its packs (and their indexes) from the
		// -dlcUrl server and mounts them, so their files are read; a group with a pack the server
		// does not have fails, and the manager's update reports it.
		[Fact]
		public async Task AGroupFromThePacksFileDownloadsAndMountsAndAMissingPackFails()
		{
			string directory = Directory.GetCurrentDirectory();
			string dir = Directory.CreateTempSubdirectory("packs").FullName;
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
			probe.Stop();
			using var server = new HttpListener();
			server.Prefixes.Add(url);
			server.Start();
			// The packs' server: the files of its folder, by name.
			string served = Directory.CreateDirectory(Path.Combine(dir, "served")).FullName;
			_ = Task.Run(async () =>
			{
				while (server.IsListening)
				{
					HttpListenerContext call;
					try { call = await server.GetContextAsync(); }
					catch (Exception) { return; }
					string file = Path.Combine(served, call.Request.Url.AbsolutePath.TrimStart('/'));
					byte[] body = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
					call.Response.StatusCode = File.Exists(file) ? 200 : 404;
					call.Response.OutputStream.Write(body, 0, body.Length);
					call.Response.Close();
				}
			});
			try
			{
				Directory.SetCurrentDirectory(dir);
				using (var pack = ZipFile.Open(Path.Combine(served, "base.pak"), ZipArchiveMode.Create))
				using (var entry = new StreamWriter(pack.CreateEntry("Data/hello.txt").Open()))
					entry.Write("hello");
				File.WriteAllBytes(Path.Combine(served, "base.idx"), new byte[] { 1 });
				Directory.CreateDirectory("Config");
				File.WriteAllText("Config/packs.json", "{\"base\":[\"base.pak\"],\"broken\":[\"base.pak\",\"missing.pak\"]}");
				new GameApplication(new[] { "-dlcUrl", url });
				var packs = new PackManager();
				int failures = 0;
				packs.DownloadFailed += (sender, e) => failures++;

				Assert.True(await packs.DownloadGroupAsync("base"));
				await Task.Run(() => packs.AddGroupToSearchPath("base"));
				Assert.Equal("hello", AssetStream.ReadAllText("Data/hello.txt"));

				Assert.False(await packs.DownloadGroupAsync("broken"));
				packs.Update();
				Assert.Equal(1, failures);
			}
			finally
			{
				TalrolinStream.PopZip();
				Directory.SetCurrentDirectory(directory);
				server.Stop();
				Directory.Delete(dir, true);
			}
		}
	}
}
