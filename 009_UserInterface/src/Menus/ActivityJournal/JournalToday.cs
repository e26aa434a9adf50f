using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Rewards.Controls;

namespace UserInterface.Menus.ActivityJournal
{
	/// <summary>
	/// Today's journal: tab 0 holds the news feed, each next tab one daily login calendar. After a
	/// calendar's claim animation, PlayClaimAnimations goes on with the next calendar that has a
	/// claim of today's login to show. The close button and the back key close it.
	/// </summary>
	public class JournalToday : PopUpMenu
	{
		private PlayerProfileBridge _profileBridge;
		private ScrollableListBase list_tabs;
		private ScrollableListBase list_news;
		private SimpleButton btn_close;
		private readonly List<DailyRewardCalendarEvent> _calendars = new List<DailyRewardCalendarEvent>();

		public ScrollableListBase ListTabs
		{
			get { return list_tabs; }
		}

		public bool IsPendingClaimAnimation { get; set; }

		public JournalToday()
		{
			Name = "menu_journalToday";
		}

		protected override void Init()
		{
			base.Init();
			_profileBridge = Root.GetBridge<PlayerProfileBridge>();
			var newsRect = new Rectangle(0f, 0f, 1500f, 800f);
			list_news = new ScrollableListBase(ListStrategies.STRATEGY_LIST, typeof(TodayEventBackgroundItem), newsRect, newsRect);
			list_news.Name = "list_news";
			list_news.Y = 150f;
			mc_content.AddChild(list_news);
			int calendarCount = _profileBridge.GetCalendarCount();
			for (int i = 0; i < calendarCount; i++)
			{
				var calendar = new DailyRewardCalendarEvent();
				calendar.Name = "mc_calendar" + i;
				calendar.CalendarId = _profileBridge.GetCalendarId(i);
				calendar.Y = 150f;
				calendar.Visible = false;
				mc_content.AddChild(calendar);
				_calendars.Add(calendar);
			}
			var tabsRect = new Rectangle(0f, 0f, 1500f, 144f);
			list_tabs = new ScrollableListBase(ListStrategies.STRATEGY_LIST, typeof(CommonTabButton), tabsRect, tabsRect);
			list_tabs.Name = "list_tabs";
			mc_content.AddChild(list_tabs);
			btn_close = new SimpleButton(Assets.commonButton.btn_large);
			btn_close.Name = "btn_close";
			btn_close.X = 1300f;
			btn_close.Y = 960f;
			btn_close.LabelID = "menu.common_btn_close";
			mc_content.AddChild(btn_close);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_tabs.ItemSelect += TabsItemSelectHandler;
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_tabs.ItemSelect -= TabsItemSelectHandler;
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			if (!IsDataUpToDate)
			{
				IsDataUpToDate = true;
				list_news.ItemCount = Stage.World.CRM?.GetUserComponent<GameCrmComponent>()?.GetNewsFeedItemCount() ?? 0;
				list_tabs.ItemCount = 1 + _calendars.Count;
				list_tabs.SelectedIndex = 0;
				ShowTab(0);
			}
		}

		/// <summary>
		/// Shows the news tab on its event of that index.
		/// </summary>
		public void OpenEventIndex(int index)
		{
			list_tabs.SelectedIndex = 0;
			ShowTab(0);
			list_news.SelectedIndex = index;
		}

		/// <summary>
		/// Goes on after the calendar at calendarIndex: the next calendar with today's login still
		/// to show gets its tab and plays its claim; with none left, no claim is pending.
		/// </summary>
		public void PlayClaimAnimations(int calendarIndex)
		{
			for (int i = calendarIndex + 1; i < _calendars.Count; i++)
			{
				if (_calendars[i].IsFirstLogin)
				{
					list_tabs.SelectedIndex = i + 1;
					ShowTab(i + 1);
					_calendars[i].PlayClaimAnimation();
					return;
				}
			}
			IsPendingClaimAnimation = false;
		}

		public override void OnBackKeyPress()
		{
			CloseTouchEndHandler(null, null);
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}

		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			ShowTab(e.ItemIndex);
		}

		private void ShowTab(int tabIndex)
		{
			list_news.Visible = tabIndex == 0;
			for (int i = 0; i < _calendars.Count; i++)
			{
				_calendars[i].Visible = tabIndex == i + 1;
				if (_calendars[i].Visible)
				{
					_calendars[i].RefreshData();
				}
			}
		}
	}
}
