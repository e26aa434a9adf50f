/*
 * Downloads content packs, each a .pak file with a matching .idx file, through GameApplication's
 * DownloadableContent, and requests for a pack that is already downloading share the running
 * download. Groups loaded from Config/packs.json map a group name to pack names.
 * DownloadGroupAsync starts every pack of a group at once, and AddGroupToSearchPath downloads
 * packs one by one and pushes them onto the zip search path. Progress combines static totals, kept
 * up to date by each pack's download events, with the live sizes of downloads in flight. A failed
 * group download is reported through DownloadFailed only when Update is polled.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
	using System.Threading.Tasks;
	using System.Runtime.CompilerServices;
	using Ixtarex.Util;
	using Newtonsoft.Json;

    public class PackManager
    {
		private const string PackConfigPath = "Config/packs.json";
		/// <summary>
		/// Packs already pushed onto the search path by AddGroupToSearchPath, so each one is pushed
		/// at most once per manager.
		/// </summary>
		List<string> loadedPacks = new List<string>();

		/// <summary>
		/// Maps a group name to its pack names; a value must be a string[] for the group methods to
		/// see any packs, and the map stays null when no config file exists.
		/// </summary>
		private Dictionary<string,object> groups;
		
        /// <summary>
        /// Set by DownloadGroupAsync, then reported and cleared by Update.
        /// </summary>
        private bool DownloadGroupFailed;
		public event EventHandler DownloadFailed;
		
		/// <summary>
		/// Each amount is expressed in its paired unit, which GetDownloadInfos chooses.
		/// </summary>
		public struct DownloadInfos
		{
			public float  Downloaded;
			public Unit DownloadedUnit;

			public float DownloadTotal;
			public Unit DownloadTotalUnit;

			public float CurrentDownloadSpeed;
			public Unit CurrentDownloadSpeedUnit;

			public string GetDownloaded()
			{
				// Bytes use the default format and KB or MB add one decimal through ".0", e.g.
				// 12.34 KB gives "12.3" and 0.5 KB gives ".5".
				return string.Format("{0:" + ((DownloadedUnit == Unit.B) ? "" : ".0") + "}", Downloaded);
			}
			
			public string GetDownloadTotal()
			{
				// Bytes are rounded to a whole number through "#", e.g. 512.4 gives "512"; KB and
				// MB keep one decimal.
				return string.Format("{0:#" + ((DownloadTotalUnit == Unit.B) ? "" : ".0") + "}", DownloadTotal);
			}
			
			public string GetCurrentDownloadSpeed()
			{
				// Bytes always show at least one digit through "0"; KB and MB show one decimal,
				// e.g. 2.46 MB/s gives "2.5".
				return string.Format("{0:" + ((CurrentDownloadSpeedUnit == Unit.B) ? "0" : "#.0") + "}", CurrentDownloadSpeed);
			}

			/// <summary>
			/// Multiplies by 1024 for each unit step and truncates, e.g. 1.5 KB gives 1536 bytes.
			/// </summary>
			public uint DownloadTotalByte
			{
				get 
				{
					var total = DownloadTotal;
					switch (DownloadTotalUnit) 
					{
						case Unit.KB: 
						{
							total *= 1024;
						}break;
						case Unit.MB: 
						{
							total *= 1024 * 1024;
						}break;
					}
					return (uint)total;
				}
			}
			
			public uint DownloadedByte
			{
				get 
				{
					var downloaded = Downloaded;
					switch (DownloadedUnit) 
					{
						case Unit.KB: 
						{
							downloaded *= 1024;
						}break;
						case Unit.MB: 
						{
							downloaded *= 1024 * 1024;
						}break;
					}
					return (uint)downloaded;
				}
			}
			
			public enum Unit 
			{
				B,
				KB,
				MB
			};
		}
		
		/// <summary>
		/// Shared by all PackManager instances. The first total grows when a file download starts
		/// and shrinks when one ends short; the second grows after each successful pack or index
		/// task.
		/// </summary>
		static long totalToDownloadPacksSize = 0;
		static long totalDownloadCompletedPacksSize = 0;

		/// <summary>
		/// Holds one pack's .pak and .idx downloads; its constructor hooks both handlers into the
		/// shared size accounting.
		/// </summary>
		private class DownloadingPack
		{
			public DownloadingPack(string name, Task<bool> downloadTask, Task<bool> downloadIndexTask, FileRequestHandler downloadFile, FileRequestHandler downloadFileIndex)
			{
				Name = name;
				DownloadTask = downloadTask;
				DownloadIndexTask = downloadIndexTask;
				DownloadFile = downloadFile;
				DownloadFileIndex = downloadFileIndex;

				DownloadFile.DownloadStarted += downloadFile_DownloadStarted;
				DownloadFileIndex.DownloadStarted += downloadFile_DownloadStarted;
				DownloadFileIndex.DownloadEnded += DownloadFile_DownloadEnded;
				DownloadFile.DownloadEnded += DownloadFile_DownloadEnded;
			}
			/// <summary>
			/// Static, so it guards the to-download total across every pack.
			/// </summary>
			static object totalToDownloadPacksSizeMutex = new object();
			void DownloadFile_DownloadEnded(object sender, EventArgs e)
			{
				var x = sender as FileRequestHandler;
				// A file that ends short of its size is taken out of the total again, e.g. a
				// 5000-byte file stopped at 3000 bytes removes the 5000 that was added when it
				// started.
				if (x != null && x.DownloadedSize != x.TotalSize) //if canceled or failed
				{
					lock (totalToDownloadPacksSizeMutex)
					{
						totalToDownloadPacksSize -= x.TotalSize;
					}
				}
			}

			void downloadFile_DownloadStarted(object sender, EventArgs e)
			{
				lock (totalToDownloadPacksSizeMutex)
				{
					var x = sender as FileRequestHandler;
					totalToDownloadPacksSize += x.TotalSize;
				}
			}

			public void Cancel()
			{
				DownloadFile.Cancel();
				DownloadFileIndex.Cancel();
			}
			
			public string Name {get; set;}
			public Task<bool> DownloadTask {get; private set;}
			public Task<bool> DownloadIndexTask {get; private set;}
			public FileRequestHandler DownloadFile {get; private set;}
			public FileRequestHandler DownloadFileIndex {get; private set;}
		}

		#region App and Game connection used
		object downloadingTasksMutex = new object();
		List<DownloadingPack> downloadingTasks = new List<DownloadingPack>();
		
		/// <summary>
		/// Sums the live speed and received bytes of every pack in flight and adds the completed
		/// total. Each figure is then divided by 1000 at most twice, e.g. 2,500,000 B/s becomes 2.5
		/// with unit MB.
		/// </summary>
		public DownloadInfos GetDownloadInfos()
		{
			DownloadInfos ret = new DownloadInfos();

			float downloadSpeedInB = 0;
			float downloadedInB = 0;
			float downloadTotalInB = 0;

			lock(downloadingTasksMutex)
			{
				foreach (var l in downloadingTasks)
				{
					if (l.DownloadFile != null)
					{
						downloadSpeedInB += l.DownloadFile.DownloadSpeed;
						downloadedInB += l.DownloadFile.DownloadedSize;
					}
					if (l.DownloadFileIndex != null)
					{
						downloadSpeedInB += l.DownloadFileIndex.DownloadSpeed;
						downloadedInB += l.DownloadFileIndex.DownloadedSize;
					}
				}
				downloadedInB += totalDownloadCompletedPacksSize;
				downloadTotalInB = totalToDownloadPacksSize;
			}

			ret.CurrentDownloadSpeedUnit = DownloadInfos.Unit.B;
			if (downloadSpeedInB > 1000)
			{
				downloadSpeedInB = downloadSpeedInB / 1000;
				ret.CurrentDownloadSpeedUnit = DownloadInfos.Unit.KB;
			}
			if (downloadSpeedInB > 1000)
			{
				downloadSpeedInB = downloadSpeedInB / 1000;
				ret.CurrentDownloadSpeedUnit = DownloadInfos.Unit.MB;
			}
			ret.CurrentDownloadSpeed = downloadSpeedInB;
			
			if (downloadTotalInB > 0) //if no data is retreive do not set data
			{
				ret.DownloadTotalUnit = DownloadInfos.Unit.B;
				if (downloadTotalInB > 1000)
				{
					downloadTotalInB = downloadTotalInB / 1000;
					ret.DownloadTotalUnit = DownloadInfos.Unit.KB;
				}
				if (downloadTotalInB > 1000)
				{
					downloadTotalInB = downloadTotalInB / 1000;
					ret.DownloadTotalUnit = DownloadInfos.Unit.MB;
				}
				ret.DownloadTotal = downloadTotalInB;
				
				// The downloaded amount is converted only inside this branch, so when no total is
				// known it also stays zero.
				ret.DownloadedUnit = DownloadInfos.Unit.B;
				if (downloadedInB > 1000)
				{
					downloadedInB = downloadedInB / 1000;
					ret.DownloadedUnit = DownloadInfos.Unit.KB;
				}
				if (downloadedInB > 1000)
				{
					downloadedInB = downloadedInB / 1000;
					ret.DownloadedUnit = DownloadInfos.Unit.MB;
				}
				ret.Downloaded = downloadedInB;
			}
			
			return ret;
		}
		
		public async Task<bool> DownloadPackAsync(string packName)
		{
			// Returns false when no downloadable content source exists.
			if (GameApplication.Instance.DownloadableContent == null)
			{
				return false;
			}

			DownloadingPack downloadingPack;
			lock (downloadingTasksMutex)
			{
				// Concurrent calls for the same name share one entry and await the same tasks
				// instead of starting a second download.
				downloadingPack = downloadingTasks.FirstOrDefault(t => t.Name == packName);
				if (downloadingPack == null)
				{
					var fileRH = new FileRequestHandler();
					var idxFileRH = new FileRequestHandler();
					var firstTask = GameApplication.Instance.DownloadableContent.DownloadAsync(packName, fileRH);
					// The index name replaces ".pak" with ".idx", e.g. "maps.pak" becomes
					// "maps.idx"; both downloads start at once.
					var secondTask = GameApplication.Instance.DownloadableContent.DownloadAsync(packName.Replace(".pak", ".idx"), idxFileRH);

					downloadingPack = new DownloadingPack(packName, firstTask, secondTask, fileRH, idxFileRH);

					downloadingTasks.Add(downloadingPack);
				}
			}

			var success = await downloadingPack.DownloadTask;
			if (success)
			{
				totalDownloadCompletedPacksSize += downloadingPack.DownloadFile.TotalSize;
			}
			// The index is awaited even when the pack failed, and the result is true only when
			// both succeed.
			var sucessIndex = await downloadingPack.DownloadIndexTask;
			if (sucessIndex)
			{
				totalDownloadCompletedPacksSize += downloadingPack.DownloadFileIndex.TotalSize;
			}

			lock (downloadingTasksMutex)
			{
				// Every awaiting caller reaches this line; List.Remove on an entry that is already
				// gone just returns false.
				downloadingTasks.Remove(downloadingPack);
			}
			return success && sucessIndex;
		}
		
		/// <summary>
		/// Starts all packs before awaiting any, so they download together. After the first failure
		/// the remaining tasks are not awaited but keep running. An unknown group throws
		/// KeyNotFoundException from the dictionary indexer.
		/// </summary>
		public async Task<bool> DownloadGroupAsync(string group)
		{
			DownloadGroupFailed = false;
			var success = true;
			
			var packs = this.groups[group] as string[];
			if (packs != null) 
			{
				var tasks = new List<Task<bool>> ();
				foreach (var p in packs) 
				{
					tasks.Add(DownloadPackAsync(p));
				}
				foreach(var t in tasks) 
				{
					if (success)
					{
						success = await t;
					}
				}
			}

			DownloadGroupFailed = !success;
			return success;
		}
		
		/// <summary>
		/// Cancels both files of every pack in flight; entries leave the list only when
		/// DownloadPackAsync has finished awaiting them.
		/// </summary>
		public void CancelAllDownloads()
		{
			lock (downloadingTasksMutex)
			{
				foreach (var l in downloadingTasks)
				{
					l.Cancel();
				}
			}
		}
		#endregion
		
		#region Game helper methods
        public void UpdateGroups(Dictionary<string,object> groupsJson)
		{
			groups = groupsJson;
		}
		
		public PackManager()
		{
			// Without the file, groups stays null until UpdateGroups provides a map.
			if (TalrolinStream.Exists(PackConfigPath))
			{
				// Each group is a list of pack names, kept as the string[] the groups' readers take.
				this.groups = JsonConvert.DeserializeObject<Dictionary<string,string[]>>(AssetStream.ReadAllText(PackConfigPath)).ToDictionary(x => x.Key, x => (object)x.Value);
			}
			DownloadGroupFailed = false;
		}
		
		/// <summary>
		/// Downloads each pack that is not loaded yet, blocking on each one, and pushes it whatever
		/// the download result.
		/// </summary>
		public void AddGroupToSearchPath(string group)
		{
			var packs = this.groups[group] as string[];
			if (packs != null) 
			{
				// Each push goes to the front, so iterating in reverse keeps the listed order: for
				// [a, b, c] it pushes c, b, a, and a ends up first.
				foreach (var p in packs.Reverse()) 
				{
					if (!loadedPacks.Contains(p))
					{
						DownloadPackAsync(p).Wait();
						TalrolinStream_private.PushZipSearchPathFront(p);
						loadedPacks.Add(p);
					}
				}
			} 
		}
		
		/// <summary>
		/// Meant to be polled. It raises DownloadFailed on the polling thread and clears the flag;
		/// with no subscriber the flag stays set until one is added.
		/// </summary>
		public void Update()
		{
			if (DownloadGroupFailed && DownloadFailed != null)
			{
				DownloadFailed(this, EventArgs.Empty);
				DownloadGroupFailed = false;
			}
		}
		#endregion
    }
}
