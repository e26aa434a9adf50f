/*
 * Gives UI code access to the world's global ChinaSpecificsComponent: notice board queries, read
 * marking, image path lookups and a license screen download. When the component is absent, calls
 * do nothing or return null, false or 0. The component's load-done event is relayed as
 * ChangeNoticeBoadDataEvent. The constructor subscribes to that event and Destroy unsubscribes, so
 * Destroy must run before the bridge is dropped. The notice board also counts as enabled only when
 * Stage.World.IsChina() is true.
 */
using System;
using System.Linq;
using Game;
using UserInterface.Bridges.ChinaSpecifics.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.ChinaSpecifics
{
	class ChinaSpecificsBridge : Bridge
	{
		public ChinaSpecificsComponent _chinaSpecificsComponent;

		public event EventHandler ChangeNoticeBoadDataEvent;

		public ChinaSpecificsBridge(RootManager root) : base(root)
		{
			_chinaSpecificsComponent = Stage.World.GetGlobalComponent<ChinaSpecificsComponent>();

			if (_chinaSpecificsComponent != null)
				_chinaSpecificsComponent.LoadNoticeboadDoneEvent += LoadNoticeboadEvent;
		}

		public void Init()
		{
		}

		public override void Destroy()
		{
			if (_chinaSpecificsComponent != null)
				_chinaSpecificsComponent.LoadNoticeboadDoneEvent -= LoadNoticeboadEvent;

			// Nulling the field turns every later call on this bridge into a no-op through the
			// null-conditional accesses.
			_chinaSpecificsComponent = null;

			base.Destroy();
		}

		public void RefreshNoticeBoardData()
		{
			_chinaSpecificsComponent?.LoadNoticeBoardMessages();
		}

		public bool IsNoticeBoardEnable()
		{
			// True only when the component exists, it reports the board enabled, and the world is
			// China; any other combination yields false.
			return _chinaSpecificsComponent == null ? false : _chinaSpecificsComponent.IsNoticeBoardEnable() ? Stage.World.IsChina() : false;
		}

		public bool IsNoticeBoardAvailable()
		{
			// IsNoticeBoardEnable runs first and fails when the component is null, so the
			// component is known to exist before its own availability check.
			return IsNoticeBoardEnable() ? _chinaSpecificsComponent.IsNoticeBoardAvailable() : false;
		}

		public NoticeBoardVO GetCurrentNotice( int itemIndex )
		{
			var noticeItem = GetItem( itemIndex );

			// An index past the list or a missing component gives a null item, and then a null VO
			// instead of an exception; for example, index 3 on a three-item list returns null.
			return noticeItem == null ? null : new NoticeBoardVO( noticeItem );
		}

		public void MaskNoticeReaded(int id)
		{
			_chinaSpecificsComponent?.MaskNoticeReaded(id);
		}

		public NoticeBoardItem GetItem(int itemIndex)
		{
			// ElementAtOrDefault returns null for negative or too-large indices.
			return _chinaSpecificsComponent?.NoticeboardList.ElementAtOrDefault(itemIndex);
		}

		public int GetNoticeBoardUnRead()
		{
			// Reports 0 whenever the board is disabled, even if the component holds unread
			// notices.
			return !IsNoticeBoardEnable() ? 0 : _chinaSpecificsComponent?.GetNoticeUnRead() ?? 0;
		}

		public int GetNoticeboardListCount()
		{
			return _chinaSpecificsComponent?.NoticeboardList.Count ?? 0;
		}

		public void GetImagePath(string imageName, Action<ChinaSpecificsComponent.NoticeBoardRequestResponse> callback = null)
		{
			_chinaSpecificsComponent?.GetImagePath(imageName, callback);
		}

		private void LoadNoticeboadEvent(object sender, ChinaSpecificsArgs e)
		{
			// Passes the component's sender and args on unchanged, so listeners see the component
			// as the sender.
			ChangeNoticeBoadDataEvent?.Invoke( sender, e );
		}

		public void DownloadIrisLicenseScreenIfNeeded()
		{
			_chinaSpecificsComponent?.DownloadLicenseScreenIfNeeded();
		}
	}
}
