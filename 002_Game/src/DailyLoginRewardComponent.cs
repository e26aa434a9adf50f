/*
 * Keeps a dictionary of reward calendars keyed by id and fills each calendar's daily and end
 * rewards. On create, the component subscribes to its DatabaseLoader and starts an asynchronous
 * load of the design spreadsheet. When the tables change, the dictionary is rebuilt from the
 * "CalendarList" table. Both public methods call EnsureLoaded before they touch the dictionary.
 * AddCalendarDefinition adds calendars built from time-limited events, and GetCalendarDefinitions
 * returns the collection after trimming duplicate Monthly entries.
 */
namespace Game
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Game.Util;
	
	[Component("Meta/DailyLoginReward", false)]
	public class DailyLoginRewardComponent : Component, IFastAccess
	{
		#region Properties

		public class CalendarReward
		{
			public string TitleID { get; set; } = string.Empty;
			public string SubtitleID { get; set; } = string.Empty;
			public string MessageID { get; set; } = string.Empty;
			public List<LevelRewardData> RewardList { get; set; } = new List<LevelRewardData>();
		}

		public class Calendar
		{
			public enum CalendarType
			{
				None,
				Weekly,
				Monthly,
				Event,
				ReturningUser,
				NewUser
			}

			public string CalendarID { get; set; } = string.Empty;
			public List<CalendarReward> RewardInfoList { get; set; } = new List<CalendarReward>();
			public List<CalendarReward> EndRewardInfoList { get; set; } = new List<CalendarReward>();
			public string TitleID { get; set; } = string.Empty;
			public string TabID { get; set; } = string.Empty;
			public string DescID { get; set; } = string.Empty;

			private int duration;
			/// <summary>
			/// For Monthly calendars the stored value is ignored and the day count of the server's
			/// current month is returned, for example 29 in a leap-year February; every other type
			/// returns what the setter stored.
			/// </summary>
			public int Duration
			{ 
				get
				{
					if (Type == CalendarType.Monthly) // This is to cover the scenario when User is playing the game from the previous month end and goes online in the next month.
					{
						return DateTime.DaysInMonth(GameApplication.Instance.World.GetWorldServerTime().Year, GameApplication.Instance.World.GetWorldServerTime().Month);
					}
					else
					{
						return duration;
					}
				}
				set { duration = value; }
			}
			
			public CalendarType Type { get; set; }
			public int Priority { get; set; }
			
			/// <summary>
			/// Maps each calendar type to its localization key; None or any unlisted value gives an
			/// empty string.
			/// </summary>
			string GetTitleID(CalendarType type, bool isLastDay = false)
			{
				switch (type)
				{
					case CalendarType.Weekly:
						return "menu.inbox_message_weekly_title";
					case CalendarType.Monthly:
						return "menu.inbox_message_generic_title";
					case CalendarType.Event:
						return "menu.inbox_message_event_title";
					case CalendarType.ReturningUser:
						return "menu.inbox_message_returning_title";
					case CalendarType.NewUser:
						return "menu.inbox_message_newuser_title";
					default:
						return "";
				}
			}
			string GetSubtitleID(CalendarType type, bool isLastDay = false)
			{
				switch (type)
				{
					case CalendarType.Weekly:
						return "menu.inbox_message_generic_subtitle";
					case CalendarType.Monthly:
						return "menu.inbox_message_generic_subtitle";
					case CalendarType.Event:
						return "menu.inbox_message_generic_subtitle";
					case CalendarType.ReturningUser:
						return "menu.inbox_message_generic_subtitle";
					case CalendarType.NewUser:
						return "menu.inbox_message_generic_subtitle";
					default:
						return "";
				}
			}
			/// <summary>
			/// The key here depends only on isLastDay: daily rewards get the generic description
			/// and end rewards get the last-day one.
			/// </summary>
			string GetMessageID(CalendarType type, bool isLastDay = false)
			{
				if (!isLastDay)
				{
					return "menu.inbox_message_generic_desc";
				}
				else
				{
					return "menu.inbox_message_generic_desc_last_day";
				}
			}

			public void Init(PlayerProfileComponent profile, TimeLimitedCalendarEvent evt)
			{
				CalendarID = evt.Id;
				TitleID = evt.CalendarTitle;
				TabID = evt.CalendarSubtile;
				DescID = evt.CalendarMessage;
				// With no listed days, the length is the whole days between StartDate and EndDate;
				// for example, a start on the 1st and an end on the 8th gives 7. Otherwise it is
				// the number of day entries.
				Duration = (evt.Days == null || evt.Days.Count() <= 0) ? (evt.EndDate - evt.StartDate).Days : evt.Days.Count();
				// The event's CalendarID must match a CalendarType name exactly, or Enum.Parse
				// throws.
				Type = (CalendarType)Enum.Parse(typeof(CalendarType),evt.CalendarID);
				Priority = evt.Priority;

				if (evt.Days != null)
				{
					// Each day yields one CalendarReward, so the index in RewardInfoList matches
					// the day index in evt.Days.
					foreach (var day in evt.Days)
					{
						List<LevelRewardData> reward = new List<LevelRewardData>();
						foreach (var currency in day)
						{
							reward.Add(profile!.GetReward(new KeyValuePair<string,int>(currency.Id, currency.Quantity),Tracking.IncomeSource.TRACKING_TODO));
						}
						RewardInfoList.Add(new CalendarReward(){TitleID = GetTitleID(Type), SubtitleID = GetSubtitleID(Type), MessageID = GetMessageID(Type), RewardList = reward});
					}
				}

				if (evt.EndRewards != null)
				{
					// All end rewards are merged into a single CalendarReward that carries the
					// last-day message.
					List<LevelRewardData> reward = new List<LevelRewardData>();
					foreach(var currency in evt.EndRewards)
					{
						reward.Add(profile!.GetReward(new KeyValuePair<string, int>(currency.Id, currency.Quantity), Tracking.IncomeSource.TRACKING_TODO));
					}
					EndRewardInfoList.Add(new CalendarReward(){TitleID = GetTitleID(Type, true), SubtitleID = GetSubtitleID(Type, true), MessageID = GetMessageID(Type, true), RewardList = reward});
				}
			}
		}
		public string RETURNING_USER_ID = "ReturningUser";
		public string NEW_USER_ID = "NewUser";
		#endregion

		/// <summary>
		/// Stays null until the table handler runs. Each reload replaces it entirely, which drops
		/// calendars added through AddCalendarDefinition.
		/// </summary>
		private Dictionary<string, Calendar>? calendarDefinitions;
		private DatabaseLoader dailyLoginRewardDatabaseLoader = new DatabaseLoader();

		#region Public Methods
		protected override void OnCreate()
		{
			base.OnCreate();

			// The handler is attached before LoadAsync starts, so the first table notification is
			// not missed.
			dailyLoginRewardDatabaseLoader.TablesChanged += DailyLoginRewardDatabaseChanged;
			dailyLoginRewardDatabaseLoader.LoadAsync("Design/CalendarRewards.xlsx", World, false, World.GetGlobalComponent<GameClientComponent>()!.DLCTask);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			dailyLoginRewardDatabaseLoader.Dispose();
		}

		public Dictionary<string, Calendar>? GetCalendarDefinitions()
		{
			// calendarDefinitions is read with the null-forgiving operator below, so the loader
			// must have delivered the table first.
			dailyLoginRewardDatabaseLoader.EnsureLoaded();

			// Only on the client, not on the server.
			if (!World.IsServer())
			{
				// Add into Profile for production of the Player.
				World.GetProfileComponent()?.AddCalendarDefinition(this);
			}

			// Remove Monthly Calendar if there are more than 1.
			if (calendarDefinitions!.Where(x => x.Value.Type == Calendar.CalendarType.Monthly).ToList().Count() > 1) 
			{
				// Only the entry whose key is "Monthly" is removed. Other Monthly-type calendars
				// under different keys stay; for example, with keys "Monthly" and "MonthlyEvent",
				// "MonthlyEvent" remains.
				calendarDefinitions!.Remove(Calendar.CalendarType.Monthly.ToString());
			}

			return calendarDefinitions;
		}
		public void AddCalendarDefinition(PlayerProfileComponent profile, TimeLimitedCalendarEvent evt)
		{
			dailyLoginRewardDatabaseLoader.EnsureLoaded();

			// A repeated event id is ignored, so the first calendar built for that id keeps its
			// rewards.
			if (!calendarDefinitions!.ContainsKey(evt.Id))
			{
				Calendar calendar = new Calendar();
				calendar.Init(profile,evt);
				calendarDefinitions.Add(evt.Id, calendar);
			}
		}
		private void DailyLoginRewardDatabaseChanged(Database database)
		{
			Database.AddNamespaceFromType<DailyLoginRewardComponent>();
			// Rows are keyed by their CalendarID column and become Calendar objects through their
			// property setters.
			calendarDefinitions = database.LoadTableAsDict<string, Calendar>("CalendarList", "CalendarID");
		}
		#endregion
	}
}
