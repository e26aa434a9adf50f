/*
 * Keeps a client-side file cache of remotely served assets (notice-board data, images and the
 * license screen) under Subdirectory, and holds the notice list with read marks persisted in local
 * storage. Notice data flows from LoadNoticeBoardMessages to GetNoticeData, which either downloads
 * through RetrieveRemoteAsset or returns cached bytes. In the cached case it also starts
 * CheckNewData, which compares SHA-256 hashes and re-downloads on mismatch. ParseNoticeBoard then
 * rebuilds NoticeboardList and applies NoticeReadedList. Image requests go through DownloadAsset,
 * guarded by downloadingImages. The IFastAccess members map member names to integer tokens per
 * inheritance level and pass deeper levels to the base Component.
 */
using Ixtarex.Engine;
using Ixtarex.Utils.Extensions;
using Ixtarex.Templates.MobileAds;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences.Tasks;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using System.Text;
using Ixtarex.Aspects;

namespace Game
{
	public class ChinaSpecificsComponent : Component, IFastAccess
	{
		/// <summary>
		/// Raised only from ParseNoticeBoard when refreshed data (isNew) was parsed, with
		/// World.GetProfile() as sender.
		/// </summary>
		public event EventHandler<ChinaSpecificsArgs> LoadNoticeboadDoneEvent;

		/// <summary>
		/// Folder relative to TalrolinStream.CachePath holding every cached asset; OnCreate forces
		/// it to empty on the server.
		/// </summary>
		public string Subdirectory { get; set; } = string.Empty;
		public string NoticeBoardDataFile { get; set; } = string.Empty;
		public string LicenseScreenFile { get; set; } = string.Empty;

		/// <summary>
		/// Replaced wholesale on each successful parse; each item's Readed flag drives
		/// GetNoticeUnRead.
		/// </summary>
		public List<NoticeBoardItem> NoticeboardList = new List<NoticeBoardItem>();
		/// <summary>
		/// Ids the user has opened; stays null until the first successful parse loads it from local
		/// storage, and MaskNoticeReaded does nothing while it is null.
		/// </summary>
		public List<int> NoticeReadedList;

		/// <summary>
		/// With Subdirectory "notice" and "a.png" this gives "notice/a.png" (platform separator);
		/// with an empty Subdirectory Path.Combine returns the asset name unchanged.
		/// </summary>
		public string ComputeAssetCachePath(string assetName)
		{
			return Path.Combine(Subdirectory, assetName);
		}

		public string ComputeFullAssetCachePath(string assetName)
		{
			// Absolute path handed back to UI callers in NoticeBoardRequestResponse.Path.
			return Path.Combine(TalrolinStream.CachePath, ComputeAssetCachePath(assetName));
		}

		/// <summary>
		/// Uses the same relative path that RetrieveRemoteAsset writes through
		/// CacheStream.OpenWrite.
		/// </summary>
		public bool IsAssetCached(string assetName)
		{
			return CacheStream.Exists(ComputeAssetCachePath(assetName));
		}

		public bool IsLicenseScreenDownloaded { get; set; }

		protected override void OnCreate()
		{
			base.OnCreate();

			// Clients make sure the cache folder exists before any write;
			// Directory.CreateDirectory also creates missing parents and is a no-op when the
			// folder exists.
			if (World.IsServer == false)
			{
				if (string.IsNullOrEmpty(Subdirectory) == false)
				{
					Directory.CreateDirectory(Path.Combine(TalrolinStream.CachePath, Subdirectory));
				}
				else if (Directory.Exists(TalrolinStream.CachePath) == false)
				{
					Directory.CreateDirectory(TalrolinStream.CachePath);
				}
			}
			else
			{
				Subdirectory = string.Empty;
			}

			IsLicenseScreenDownloaded = false;
		}

		public bool IsNoticeBoardEnable()
		{
			// A missing CRM or missing GameCrmComponent counts as disabled.
			var gameCrm = GameApplication.Instance.World.CRM?.GetUserComponent<GameCrmComponent>();
			if (gameCrm == null)
			{
				return false;
			}

			return gameCrm.IsNoticeEnabled();
		}

		public bool IsNoticeBoardAvailable()
		{
			if (IsNoticeBoardEnable() == false)
			{
				return false;
			}

			// Requires both the CRM switch and at least one parsed notice.
			return NoticeboardList.Count > 0;
		}

		public int GetNoticeUnRead()
		{
			var count = 0;
			// Counts unread items, e.g. three notices with one read gives 2.
			NoticeboardList.ForEach(x =>
			{
				count += x.Readed ? 0 : 1;
			});

			return count;
		}

		public void MaskNoticeReaded(int id)
		{
			if (NoticeReadedList != null)
			{
				// Storage is rewritten only for a new id; every list item carrying the id is
				// flagged, duplicates included.
				if (!NoticeReadedList.Contains(id))
				{
					NoticeReadedList.Add(id);
					SaveNoticeReadedList();
				}
				NoticeboardList.ForEach(x =>
				{
					if (x.Id == id)
					{
						x.Readed = true;
					}
				});
			}
		}

		private void SaveNoticeReadedList()
		{
			// Same key ParseNoticeBoard reads back on its first parse.
			World.LocalStorage.Set("NoticeBoardReadedList", JToken.FromObject(NoticeReadedList));
			World.LocalStorage.Save();
		}

		public void LoadNoticeBoardMessages()
		{
			// Runs in the background on the component's CancellationToken; results show up only in
			// NoticeboardList.
			MoreAsync.FireAndForgetTask(LoadNoticeBoardMessages(CancellationToken));
		}

		private async Task LoadNoticeBoardMessages(CancellationToken ct)
		{
			try
			{
				if (IsNoticeBoardEnable() == false)
				{
					return;
				}

				// Any exception here, cancellation included, is swallowed and the current list
				// stays as it was.
				var data = await GetNoticeData(World.Authentication.Session, ct);
				if (data != null)
				{
					ParseNoticeBoard(data);
				}
			}
			catch (Exception e)
			{
				
			}
			
		}

		/// <summary>
		/// With no cached file the download is awaited; otherwise cached bytes return at once while
		/// a background hash check may replace the file and reparse.
		/// </summary>
		public async Task<byte[]> GetNoticeData(Session session, CancellationToken ct)
		{
			if (IsAssetCached(NoticeBoardDataFile) == false)
			{
				return await RetrieveRemoteAsset(NoticeBoardDataFile, session, ct);
			}

			// check new data and download it 
			MoreAsync.FireAndForgetTask(CheckNewData(session, NoticeBoardDataFile, true, ct));

			return CacheStream.ReadAllBytes(Path.Combine(Subdirectory, NoticeBoardDataFile));
		}

		/// <summary>
		/// Hex-encodes the cached file's SHA-256 (BitConverter's dash-separated pairs, dashes
		/// stripped, lowercased) and compares it with the "hash" field of the remote metadata JSON;
		/// any mismatch triggers a fresh download.
		/// </summary>
		private async Task CheckNewData(Session session, string dataName, bool isCheckNoticeBoadConfig, CancellationToken ct)
		{
			try
			{
				// check for new version
				using (CacheStream stream = CacheStream.OpenRead(Path.Combine(Subdirectory, dataName)))
				{
					using (SHA256Managed sha256 = new SHA256Managed())
					{
						byte[] hashData = sha256.ComputeHash(stream);
						string hashLocalStr = BitConverter.ToString(hashData).Replace("-", "").ToLower();

						string hashRemoteData =
							await session.GetService<AssetsService>().GetAssetMetadata(dataName, "hash", ct);
						// Cancellation after the metadata call stops before comparing; the catch
						// swallows it.
						ct.ThrowIfCancellationRequested();

						JObject hashRemote = Json.LoadObject(hashRemoteData);
						if (hashRemote["hash"].ToString() != hashLocalStr)
						{
							// Releases the read handle before RetrieveRemoteAsset opens the same
							// cache path for writing.
							stream.Close();

							byte[] newData = await RetrieveRemoteAsset(dataName, session, ct);
							// Only notice data is reparsed; images and the license screen are only
							// rewritten to the cache.
							if (newData != null && isCheckNoticeBoadConfig == true)
							{
								ParseNoticeBoard(newData, true);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				
			}
		}

		/// <summary>
		/// isNew marks data re-downloaded after a hash mismatch; it resets read marks and raises
		/// the done event.
		/// </summary>
		private void ParseNoticeBoard(byte[] data, bool isNew = false)
		{
			try
			{
				var json = Json.LoadObject(Encoding.UTF8.GetString(data));
				// Data without a top-level "data" array leaves the current list untouched.
				if (json != null && json["data"] != null && json["data"].Type == JTokenType.Array)
				{
					var noticeboardDataList = json["data"].ToObject<List<NoticeBoardItem>>();
					NoticeboardList.Clear();
					NoticeboardList.AddRange(noticeboardDataList);

					if (NoticeReadedList == null)
					{
						// Lazy load on the first parse, defaulting to an empty list.
						NoticeReadedList = World.LocalStorage.Get("NoticeBoardReadedList", new List<int>());
					}
					if (isNew)
					{
						// Changed notice data drops every read mark, both in memory and in
						// storage.
						NoticeReadedList.Clear();
						SaveNoticeReadedList();
					}
					if (NoticeReadedList.Count > 0)
					{
						NoticeboardList.ForEach(x =>
						{
							if (NoticeReadedList.Contains(x.Id))
							{
								x.Readed = true;
							}
						});
					}

					// The first parse via LoadNoticeBoardMessages raises no event; only refreshed
					// data does.
					if (isNew == true)
					{
						LoadNoticeboadDoneEvent?.Invoke(World.GetProfile(), new ChinaSpecificsArgs());
					}
				}
			}
			catch (Exception e)
			{		
			}
		}

		/// <summary>
		/// The outcome arrives only through callback, once DownloadAsset finishes.
		/// </summary>
		public void GetImagePath(string imageName, Action<ChinaSpecificsComponent.NoticeBoardRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(DownloadAsset(imageName, CancellationToken, callback));
		}

		public class NoticeBoardRequestResponse : UserInterfaceRequestResponse
		{
			public string Id;	
			public string Path;
		}

		/// <summary>
		/// Names of images currently being fetched; a second request for the same name fails at
		/// once instead of waiting.
		/// </summary>
		private List<string> downloadingImages = new List<string>();
		private async Task DownloadAsset(string imageName, CancellationToken ct, Action<NoticeBoardRequestResponse> callback)
		{
			var response = new NoticeBoardRequestResponse{Id = imageName};
			if (string.IsNullOrEmpty(imageName))
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
				callback?.Invoke(response);
				return;
			}
			if (downloadingImages.Contains(imageName))
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
				callback?.Invoke(response);
				return;
			}
		
			// Cached images succeed immediately with the full path; a background check may later
			// rewrite the file.
			if (IsAssetCached(imageName))
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
				response.Path = ComputeFullAssetCachePath(imageName);
				// check new data and download it 
				MoreAsync.FireAndForgetTask(CheckNewData(World.Authentication.Session, imageName, false, ct));
			}
			else
			{		
				downloadingImages.Add(imageName);
				byte[] data = null;
				try
				{
					// A failure or cancellation leaves data null, so the callback receives the
					// response with Status never set.
					data = await RetrieveRemoteAsset(imageName, World.Authentication.Session, ct);
					ct.ThrowIfCancellationRequested();
				}
				catch (Exception e)
				{		
				}

				// Removed whatever the outcome, so a later request can retry.
				downloadingImages.Remove(imageName);
				if (data != null)
				{
					response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
					response.Path = ComputeFullAssetCachePath(imageName);
				}
			}

			callback?.Invoke(response);
		}

		/// <summary>
		/// Stores downloaded bytes at the relative cache path so IsAssetCached and CacheStream
		/// reads find them; null data writes nothing and is returned as is.
		/// </summary>
		private async Task<byte[]> RetrieveRemoteAsset(string assetName, Session session, CancellationToken ct)
		{
			byte[] data = await session?.GetService<AssetsService>().GetAsset(assetName, null, ct);
			ct.ThrowIfCancellationRequested();
			if (data != null)
			{
				using (CacheStream stream = CacheStream.OpenWrite(ComputeAssetCachePath(assetName)))
				{
					// If the cache stream cannot be written, the bytes are still returned to the
					// caller.
					if (stream.IsOpen && stream.CanWrite)
					{
						stream.Write(data, 0, data.Length);
						stream.Close();
					}
				}
			}

			return data;
		}

		public void DownloadLicenseScreenIfNeeded()
		{
			MoreAsync.FireAndForgetTask(DownloadLicenseScreenIfNeeded(CancellationToken));
		}

		public async Task DownloadLicenseScreenIfNeeded(CancellationToken ct)
		{
			try
			{
				// Downloads when missing; otherwise only starts the background hash check.
				if (IsAssetCached(LicenseScreenFile) == false)
				{
					await RetrieveRemoteAsset(LicenseScreenFile, World.Authentication.Session, ct);
					return;
				}

				MoreAsync.FireAndForgetTask(CheckNewData(World.Authentication.Session, LicenseScreenFile, false, ct));
			}
			catch (Exception e)
			{
				
			}
			
		}

		/// <summary>
		/// Each key pairs the type name with a member name; the numbers in __FastAccessMap and both
		/// switches must stay in step.
		/// </summary>
		static FastTokenKey __fastTokenKey1 = new FastTokenKey("[Game.dll]Game.ChinaSpecificsComponent", "LoadNoticeboadDoneEvent");
		static FastTokenKey __fastTokenKey2 = new FastTokenKey("[Game.dll]Game.ChinaSpecificsComponent", "NoticeboardList");
		static FastTokenKey __fastTokenKey3 = new FastTokenKey("[Game.dll]Game.ChinaSpecificsComponent", "NoticeReadedList");
		static FastTokenKey __fastTokenKey4 = new FastTokenKey("[Game.dll]Game.ChinaSpecificsComponent", "downloadingImages");
		static FastTokenKey __fastTokenKey5 = new FastTokenKey("[Game.dll]Game.ChinaSpecificsComponent", "Subdirectory");
		static FastTokenKey __fastTokenKey6 = new FastTokenKey("[Game.dll]Game.ChinaSpecificsComponent", "NoticeBoardDataFile");
		static FastTokenKey __fastTokenKey7 = new FastTokenKey("[Game.dll]Game.ChinaSpecificsComponent", "LicenseScreenFile");
		static FastTokenKey __fastTokenKey8 = new FastTokenKey("[Game.dll]Game.ChinaSpecificsComponent", "IsLicenseScreenDownloaded");
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// level counts how many class levels down the member lives; each non-zero level is
			// handed to the base with one less.
			if (level > 0)
			{
				base.SetFastValue(token, level - 1, value);
			}
			else
			{
				switch (token)
				{
					case 1: LoadNoticeboadDoneEvent = (EventHandler<ChinaSpecificsArgs>)value; break;
					case 2: NoticeboardList = (List<NoticeBoardItem>)value; break;
					case 3: NoticeReadedList = (List<int>)value; break;
					case 4: downloadingImages = (List<string>)value; break;
					case 5: this.Subdirectory = (string)value; break;
					case 6: this.NoticeBoardDataFile = (string)value; break;
					case 7: this.LicenseScreenFile = (string)value; break;
					case 8: this.IsLicenseScreenDownloaded = (bool)value; break;
					default: throw new FastAccessException(token);
				}
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level > 0)
			{
				return base.GetFastValue(token, level - 1);
			}
			else
			{
				switch (token)
				{
					case 1: return LoadNoticeboadDoneEvent;
					case 2: return NoticeboardList;
					case 3: return NoticeReadedList;
					case 4: return downloadingImages;
					case 5: return this.Subdirectory;
					case 6: return this.NoticeBoardDataFile;
					case 7: return this.LicenseScreenFile;
					case 8: return this.IsLicenseScreenDownloaded;
					default: throw new FastAccessException(token);
				}
			}
		}

		static Dictionary<FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// Synchronized, so the lazy map is built once even when the first calls race.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int __FastAccess(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(8)
				{
					{ __fastTokenKey1, 1 },
					{ __fastTokenKey2, 2 },
					{ __fastTokenKey3, 3 },
					{ __fastTokenKey4, 4 },
					{ __fastTokenKey5, 5 },
					{ __fastTokenKey6, 6 },
					{ __fastTokenKey7, 7 },
					{ __fastTokenKey8, 8 },
				};
			}

			int token;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
			{
				// Unknown keys go to Component with level + 1, recording how far below it this
				// class sits.
				token = Component.__FastAccess(fastTokenKey, level + 1);
			}
			else
			{
				// The level sits in bits 24 and up, e.g. token 3 at level 2 becomes 3 | (2 << 24)
				// = 33554435.
				token |= level << 24;
			}

			return token;
		}
	}
}
