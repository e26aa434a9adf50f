/*
 * A sprite that shows a notice board background image, covering itself with a translucent blocker
 * and a dot throbber while a bridge looks up the image's path. DownloadImage stores the bridge and
 * key, adds the overlay if it is missing and asks the bridge for the path. OnDownloadComplete then
 * either points the image loader at the path and removes the overlay, or schedules
 * RetryDownloading one second later, which calls DownloadImage again with the stored bridge and
 * key. Leaving the stage kills any pending retry and stops new ones. The fast-access members map
 * field names to integer tokens and hand names this type lacks to Sprite.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.ChinaSpecifics;
using UserInterface.Components;
using UserInterface.Controls.Throbber;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActivityJournal.Controls
{
	internal class NoticeBoardBackgroundItem : Sprite, IFastAccess
	{
		private ChinaSpecificsBridge _noticeBridge;

		private Tween _tween;

		/// <summary>
		/// Set when the sprite leaves the stage and checked before a retry is scheduled.
		/// </summary>
		private bool _isRemovedFromStage;

		public bool IsDownloadableImage;

		public bool IsDownloading;

		public string ImageKey;

		public ImageLoaderBase ImageLoader;

		public Sprite Blocker;

		public DotThrobber Throbber;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public NoticeBoardItem NBItem { get; internal set; }

		public NoticeBoardBackgroundItem()
		{
			ImageLoader = new ImageLoaderBase();
			ImageLoader.Name = "mc_imageLoader";
			ImageLoader.BasePath = string.Empty;
			AddChild(ImageLoader);
			// The handler unsubscribes itself, so its cleanup runs at most once.
			RemovedFromStage += RemovedFromStageHandler;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			RemovedFromStage -= RemovedFromStageHandler;
			_isRemovedFromStage = true;
			// Drops any pending delayed retry so it cannot fire after removal.
			_tween?.Kill(complete: false);
			_tween = null;
		}

		private void OnDownloadComplete(ChinaSpecificsComponent.NoticeBoardRequestResponse response)
		{
			IsDownloading = false;
			if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
			{
				// Once the path arrives, the overlay and the bridge are released, so nothing can
				// start another retry.
				ImageLoader.ImagePath = response.Path;
				Throbber?.Parent?.RemoveChild(Throbber);
				Throbber = null;
				Blocker?.Parent?.RemoveChild(Blocker);
				Blocker = null;
				_noticeBridge = null;
				_tween?.Kill(complete: false);
				_tween = null;
			}
			else
			{
				// On failure a retry is scheduled one second later; the tween is kept so leaving
				// the stage can cancel it. No retry is scheduled once the panel has left the stage.
				if (!_isRemovedFromStage)
				{
					_tween = Tween.DelayedCall(1000f, RetryDownloading);
				}
			}
		}

		private void RetryDownloading(object param)
		{
			// Repeats the last request with the bridge and ImageKey saved by DownloadImage.
			DownloadImage(_noticeBridge, ImageKey);
		}

		public void DownloadImage(ChinaSpecificsBridge noticeBoardBridge, string image)
		{
			_noticeBridge = noticeBoardBridge;
			IsDownloading = true;
			// The overlay is created only when absent, so retries reuse the existing blocker and
			// throbber instead of stacking new ones.
			if (Blocker == null)
			{
				Blocker = Draw.DrawRectangle(975f, 784f, 1842996u, new Sprite
				{
					Alpha = 0.85f
				});
				Blocker.Name = "mc_blocker";
				AddChild(Blocker);
			}
			if (Throbber == null)
			{
				// Placed at the centre of the blocker: 975 / 2 = 487.5 and 784 / 2 = 392.
				Throbber = new DotThrobber(3, 16777215u, 18f, 18f, 30f, 15)
				{
					X = 487.5f,
					Y = 392f
				};
				Throbber.Name = "mc_blocker";
				AddChild(Throbber);
			}
			// ImageKey is assigned before the call so a retry can reuse it; with a null bridge no
			// request is made, and IsDownloading stays true with the overlay shown.
			_noticeBridge?.GetImagePath(ImageKey = image, OnDownloadComplete);
		}

		/// <summary>
		/// Level 0 addresses this type's fields by tokens 1 to 9; a higher level is passed to the
		/// base type with one level removed, and an unknown token throws.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level == 0)
			{
				switch (token)
				{
				case 1:
					_noticeBridge = (ChinaSpecificsBridge)value;
					break;
				case 2:
					_tween = (Tween)value;
					break;
				case 3:
					IsDownloadableImage = (bool)value;
					break;
				case 4:
					IsDownloading = (bool)value;
					break;
				case 5:
					ImageKey = (string)value;
					break;
				case 6:
					ImageLoader = (ImageLoaderBase)value;
					break;
				case 7:
					Blocker = (Sprite)value;
					break;
				case 8:
					Throbber = (DotThrobber)value;
					break;
				case 9:
					NBItem = (NoticeBoardItem)value;
					break;
				default:
					throw new FastAccessException(token);
				}
			}
			else
			{
				base.SetFastValue(token, level - 1, value);
			}
		}

		/// <summary>
		/// Mirrors SetFastValue: the same tokens, the same level handling and the same exception.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			object result;
			if (level == 0)
			{
				switch (token)
				{
				case 1:
					result = _noticeBridge;
					break;
				case 2:
					result = _tween;
					break;
				case 3:
					result = IsDownloadableImage;
					break;
				case 4:
					result = IsDownloading;
					break;
				case 5:
					result = ImageKey;
					break;
				case 6:
					result = ImageLoader;
					break;
				case 7:
					result = Blocker;
					break;
				case 8:
					result = Throbber;
					break;
				case 9:
					result = NBItem;
					break;
				default:
					throw new FastAccessException(token);
				}
			}
			else
			{
				result = base.GetFastValue(token, level - 1);
			}
			return result;
		}

		/// <summary>
		/// The map is built lazily on first use; the synchronized attribute keeps concurrent first
		/// calls from building it at the same time.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int dbs(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				const string typeKey = "[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.NoticeBoardBackgroundItem";
				__FastAccessMap = new Dictionary<FastTokenKey, int>(9)
				{
					[new FastTokenKey(typeKey, "_noticeBridge")] = 1,
					[new FastTokenKey(typeKey, "_tween")] = 2,
					[new FastTokenKey(typeKey, "IsDownloadableImage")] = 3,
					[new FastTokenKey(typeKey, "IsDownloading")] = 4,
					[new FastTokenKey(typeKey, "ImageKey")] = 5,
					[new FastTokenKey(typeKey, "ImageLoader")] = 6,
					[new FastTokenKey(typeKey, "Blocker")] = 7,
					[new FastTokenKey(typeKey, "Throbber")] = 8,
					[new FastTokenKey(typeKey, "NBItem")] = 9
				};
			}
			int token;
			if (__FastAccessMap.TryGetValue(fastTokenKey, out token))
			{
				// The level goes in bits 24 and up: token 5 at level 1 gives 5 | (1 << 24) =
				// 16777221.
				token |= level << 24;
			}
			else
			{
				// Names not found here go to Sprite with level + 1, so the level in the token
				// tells the accessors how many base steps to take.
				token = Sprite.dbs(fastTokenKey, level + 1);
			}
			return token;
		}
	}
}
