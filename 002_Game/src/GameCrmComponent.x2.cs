using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Game
{
	// The CRM's settings the screens read: the ad's reward multiplier and its opt-out, the shop's
	// subscription, the outfits' purchase states, the
	// live ops' pop-up columns, and the news feed's images (downloaded once into the cache).
	public partial class GameCrmComponent
	{
		public const int DefaultAdRewardMultiplier = 2;

		// A day.
		public const int DefaultAdRewardMultiplierDisabledTime = 86400;

		public int GetAdRewardMultiplier() => GetParameter(nameof(GetAdRewardMultiplier), DefaultAdRewardMultiplier);

		public int GetAdRewardMultiplierDisabledTime() => GetParameter(nameof(GetAdRewardMultiplierDisabledTime), DefaultAdRewardMultiplierDisabledTime);

		/// <summary>
		/// Whether the app store offers a subscription (the MOBA screens' premium button).
		/// </summary>
		public bool IsThereASubscriptionItemInTheShop() => IapItems.Any(IsSubscription);

		public string GetDeltaDNAUserID() => DDNA.Instance?.UserID ?? string.Empty;

		/// <summary>
		/// What the shop sets on an outfit: its id and its purchase states ("unavailable",
		/// "shopexclusive", ...).
		/// </summary>
		public class OutfitStatus
		{
			public string Id { get; set; }

			public List<string> Status { get; set; } = new List<string>();
		}

		public List<OutfitStatus> GetOutfitStatus() => GetParameter(nameof(OutfitStatus), new List<OutfitStatus>());

		public partial class GameNewsFeedItem
		{
			// The card's small image (its asset's name when IsIrisAsset).
			public string SmallImage { get; set; }
		}

		/// <summary>
		/// The live ops' pop-up: its columns of cards, by the column's index.
		/// </summary>
		Dictionary<int, List<GameNewsFeedItem>> PopupColumns => GetParameter(nameof(PopupColumns), new Dictionary<int, List<GameNewsFeedItem>>());

		public List<int> GetPopupColumnsIndexes() => PopupColumns.Keys.OrderBy(x => x).ToList();

		public List<GameNewsFeedItem> GetPopupItems(int index)
		{
			return PopupColumns.TryGetValue(index, out List<GameNewsFeedItem> items) && items != null ? items : new List<GameNewsFeedItem>();
		}

		public int GetPopupItemCount(int index) => GetPopupItems(index).Count;

		const string NewsFeedCacheFolder = "newsfeed";

		/// <summary>
		/// The local path of a news feed's image asset: from the cache, else downloaded there
		/// first; the answer fails when the asset can't be had.
		/// </summary>
		public void GetNewsFeedImagePath(string assetName, Action<NewsfeedRequestResponse> callback)
		{
			MoreAsync.FireAndForgetTask(GetNewsFeedImagePathTask(assetName, World.CancellationToken, callback));
		}

		async Task GetNewsFeedImagePathTask(string assetName, CancellationToken ct, Action<NewsfeedRequestResponse> callback)
		{
			NewsfeedRequestResponse response = new NewsfeedRequestResponse { Status = NewsfeedRequestResponse.RequestStatus.Failure };
			try
			{
				string path = await DownloadNewsFeedImage(assetName, ct);
				if (path != null)
				{
					response.Status = NewsfeedRequestResponse.RequestStatus.Success;
					response.Path = path;
				}
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception)
			{
			}
			callback?.Invoke(response);
		}

		async Task<string> DownloadNewsFeedImage(string assetName, CancellationToken ct)
		{
			if (string.IsNullOrEmpty(assetName))
				return null;
			string cached = Path.Combine(NewsFeedCacheFolder, assetName);
			if (!CacheStream.Exists(cached))
			{
				AssetsService assets = World.Authentication?.Session?.GetService<AssetsService>();
				if (assets == null)
					return null;
				byte[] data = await assets.GetAsset(assetName, null, ct);
				ct.ThrowIfCancellationRequested();
				if (data == null || data.Length == 0)
					return null;
				using (CacheStream stream = CacheStream.OpenWrite(cached))
					stream.Write(data, 0, data.Length);
			}
			return Path.Combine(TalrolinStream.CachePath, cached);
		}

		/// <summary>
		/// Downloads the images of the news feed's and the pop-up's cards ahead of the hub.
		/// </summary>
		public void PreloadNewsFeedIcons()
		{
			IEnumerable<string> images = NewsFeed.Where(x => x.IsIrisAsset).Select(x => x.SmallImage ?? x.Image)
				.Concat(PopupColumns.Values.Where(x => x != null).SelectMany(x => x).Where(x => x.IsIrisAsset).Select(x => x.SmallImage ?? x.Image))
				.Where(x => !string.IsNullOrEmpty(x)).Distinct();
			foreach (string image in images)
				MoreAsync.FireAndForgetTask(PreloadNewsFeedImage(image, World.CancellationToken));
		}

		async Task PreloadNewsFeedImage(string assetName, CancellationToken ct)
		{
			try
			{
				await DownloadNewsFeedImage(assetName, ct);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Developer's: forgets the downloaded news feed images, so the cards fetch them again.
		/// </summary>
		public void DebugNewsfeed()
		{
			string folder = Path.Combine(TalrolinStream.CachePath, NewsFeedCacheFolder);
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
		}

		/// <summary>
		/// Developer's: fetches the pop-up's card images again.
		/// </summary>
		public void DebugNewsfeedPopup()
		{
			DebugNewsfeed();
			PreloadNewsFeedIcons();
		}
	}
}
