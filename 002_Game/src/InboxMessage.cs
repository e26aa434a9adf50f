/*
 * Models one inbox entry: a bindable set of texts, dates, purchase identifiers, rewards and claim
 * status. Texts can be held as LocInfo chains, where each part is a JSON array of a localization
 * id with optional arguments. GetTitle, GetSubtitle and GetMessage render these chains through a
 * LocalizationComponent and fall back to the plain string properties when no chain is set. Both
 * filling constructors give the message a fresh GUID id and take their dates from the world server
 * clock; the second one builds a message from an existing one plus extra text. Two small
 * event-argument classes close the file.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class InboxMessage : PropertyChanger
	{
		public enum ClaimResult
		{
			Success,
			/// <summary>
			/// Default value of Status for every message until something assigns another result.
			/// </summary>
			None,
			Unclaimable,
			Claimed,
			Deleted,
			Invalid,
		}

		public enum Category
		{
			Inbox,
			SystemNotification,
			SystemRestart,
			Message,
			Letter,
			Reward,
			eventInbox,

			/// <summary>
			/// Kept last so its value equals the number of categories before it (7); it works as a
			/// size, not as a category.
			/// </summary>
			Count
		}
		public enum Sender
		{
			Ixtarex,
			CustomerCare,
			DailyGift,
			PointCut,
			Shop,
			DailyLogin,
			EndArenaSeasonEvent,
			EndMobaSeasonEvent,
			SpendingEventMilestone,
			Coop,
			Guildwar,
			Recruit,
			Twitch,
		}

		public enum MessageType
		{
			PrivateInvitationRequest,
			GWDefenseReward,
			Coop,
		}

        #region Text Localization

        /// <summary>
        /// An ordered list of parts whose renderings are joined into one string by GetLoc; every
        /// Add overload appends to this instance and returns it, so calls can be chained.
        /// </summary>
        public class LocInfo
        {
            public class LocPart
            {
                public string LocJson;

                public LocPart()
                {

                }

                /// <summary>
                /// With (id) the JSON is ["id"]; with (id, array) the params expand to two
                /// elements, so new object[] {1,2,3} gives ["id",[1,2,3]], and a dictionary gives
                /// ["id",{...}].
                /// </summary>
                public LocPart(params object[] parts)
                {
                    LocJson = JsonConvert.SerializeObject(parts);
                }
            }

            public List<LocPart> Locs = new List<LocPart>();

            public LocInfo()
            {

            }

            public LocInfo(LocInfo locInfo)
            {
                // Copies the list, so later Adds on the copy leave the source's list untouched,
                // but the LocPart objects themselves are shared; a null source throws.
                Locs = new List<LocPart>(locInfo.Locs);
            }

            public LocInfo(string locId)
			{
				Locs.Add(new LocPart(locId));
			}

			public LocInfo(string locId, params object[] locParams)
			{
				Locs.Add(new LocPart(locId, locParams));
			}

            public LocInfo(string locId, Dictionary<string, object> locParams)
            {
                Locs.Add(new LocPart(locId, locParams));
            }

            public LocInfo Add(LocInfo locInfo)
            {
                // Appends the other chain's parts in order, so the rendered text of locInfo
                // follows this chain's existing text.
                Locs.AddRange(locInfo.Locs);
                return this;
            }

            public LocInfo Add(string locId)
			{
				Locs.Add(new LocPart(locId));
				return this;
            }

			public LocInfo Add(string locId, object[] locParams)
			{
				Locs.Add(new LocPart(locId, locParams));
				return this;
			}

            public LocInfo Add(string locId, Dictionary<string, object> locParams)
            {
                Locs.Add(new LocPart(locId, locParams));
                return this;
            }

			/// <summary>
			/// Walks the parts in order and appends each rendering to ret. An empty chain yields ""
			/// and never null, which lets the Get* methods below prefer a chain over the plain
			/// strings.
			/// </summary>
			public string GetLoc(LocalizationComponent locComp)
			{
				string ret = "";

                try
                {

				    foreach (var loc in Locs)
					{
						object[] parts = JsonConvert.DeserializeObject<object[]>(loc.LocJson);
						// A part whose first element is not a string is skipped. A part with more
						// than two elements is formatted by id alone, with its arguments ignored.
						if (parts != null && parts.Count() > 0 && parts[0] is string)
						{
							string locId = parts[0] as string;
							if (parts.Count() == 2)
							{
								// parts[1] comes back as a JSON token, so it is re-serialized and
								// parsed again. A dictionary is tried first, then an array, and if
								// both fail the id is formatted alone; for example ["id",[1,2,3]]
								// fails as a dictionary and is formatted with the array.
								string locParamsStr = JsonConvert.SerializeObject(parts[1]);

                                Dictionary<string, object> locParams;
                                if (locParamsStr.TryParseJson(out locParams))
                                {
                                    ret += locComp.FormatString(locId, locParams);
                                }
                                else
								{
									object[] locParamsArray;

									if (locParamsStr.TryParseJson(out locParamsArray))
									{
										ret += locComp.FormatString(locId, locParamsArray);
									}
									else
									{
										ret += locComp.FormatString(locId);
									}
								}
							}
							else
							{
								ret += locComp.FormatString(locId);
							}
						}
					}
                } 
                catch(Exception)
                {

                }

				return ret;
			}
		}

		public LocInfo TitleLocInfo = null;
		public LocInfo SubtitleLocInfo = null;
		public LocInfo MessageLocInfo = null;

        public string GetTitle(LocalizationComponent locComp)
        {
            // A non-null chain always wins, even when it renders to ""; Title is used only when
            // TitleLocInfo is null.
            return TitleLocInfo?.GetLoc(locComp) ?? Title;
        }
		
		public string GetSubtitle(LocalizationComponent locComp)
		{
			return SubtitleLocInfo?.GetLoc(locComp) ?? Subtitle;
		}

		public string GetMessage(LocalizationComponent locComp)
		{
			return MessageLocInfo?.GetLoc(locComp) ?? Message;
		}

		#endregion

		#region Debug Localization

		/// <summary>
		/// Debug entry point that prints sample chains to the console, rendered with the world's
		/// localization; it needs GameApplication.Instance.World to be available.
		/// </summary>
		[Debug("Test")]
		public static void DbgLoc()
		{
			Console.WriteLine("");
			Console.WriteLine("---------------------------------------------------------------------------------");

			// Exercises chaining: an id, then the literal " - ", then an id formatted with three
			// positional arguments.
			Console.WriteLine(string.Format("test  1: [{0}]", new LocInfo("menu.inbox_message_daily_reward").Add(" - ").Add("menu.inbox_message_daily_delivery", new object[] { 1, 2, 3 }).GetLoc(GameApplication.Instance.World.Localization)));

			Console.WriteLine(string.Format("test  2: [{0}]", new LocInfo("china.recruitment_inbox_recruiter_reward_message", new object[] { 1 }).GetLoc(GameApplication.Instance.World.Localization)));
			
			Console.WriteLine(string.Format("test  3: [{0}]", new LocInfo("china.recruitment_inbox_recruiter_reward_message", new object[] { "USERNAME" }).GetLoc(GameApplication.Instance.World.Localization)));
			
			Console.WriteLine(string.Format("test  4: [{0}]", new LocInfo("china.recruitment_inbox_recruiter_reward_message", new object[] { 1 }).GetLoc(GameApplication.Instance.World.Localization)));
			
			Console.WriteLine(string.Format("test  5: [{0}]", new LocInfo("china.recruitment_inbox_recruiter_reward_message", new object[] { "USERNAME" }).GetLoc(GameApplication.Instance.World.Localization)));

			// Exercises named arguments: the dictionary serializes to a JSON object, so GetLoc
			// takes the dictionary branch, and the appended " (+15)" is rendered as a separate
			// part.
			Console.WriteLine(string.Format("test  6: [{0}]", new LocInfo(
				"gear.gear_name_format", new Dictionary<string, object>() {
					{ "gearset", string.Format("gear.gear_set_{0}_with_slot", "Rage")},
					{ "gearslot", string.Format("gear.gear_slot{0}", 1) } }).Add(string.Format(" (+{0})", 15)).GetLoc(GameApplication.Instance.World.Localization)));

			Console.WriteLine(string.Format("test  7: [{0}]", new LocInfo("menu.common_item_boost_xp_x", new object[] { 55 }).GetLoc(GameApplication.Instance.World.Localization)));

			Console.WriteLine(string.Format("test  8: [{0}]", new LocInfo(string.Format("menu.shop_special_double_XP_{0}_title", 12)).GetLoc(GameApplication.Instance.World.Localization)));

			Console.WriteLine(string.Format("test  9: [{0}]", new LocInfo("menu.common_item_boost_gold_x", new object[] { 33 }).GetLoc(GameApplication.Instance.World.Localization)));

			Console.WriteLine(string.Format("test 10: [{0}]", new LocInfo(string.Format("champions.name_{0}", "bossbasilisk_light_awk")).GetLoc(GameApplication.Instance.World.Localization)));

			
			Console.WriteLine(string.Format("test 11: [{0}]", new LocInfo(string.Format("guildwar.inbox_message_{0}_season_reward_guild_desc", "guildwar"), new object[] { 1, 2, 3, 4 }).GetLoc(GameApplication.Instance.World.Localization)));

			Console.WriteLine("---------------------------------------------------------------------------------");
			Console.WriteLine("");
		}

		#endregion

		private string id;
		private Category messageCategory;
		private string title;
		private string subTitle;
		private string message;
		private string from;
		private string iapContentId;
		private string iapTransactionId;
		private DateTime creationDate;
		private DateTime expirationDate;
		private DateTime deletionDate;

		/// <summary>
		/// Each bindable property stores its value through NotifySet and passes the property name
		/// for change notification.
		/// </summary>
		public string Id
		{
			get { return id; }
			set { this.NotifySet(ref id, value, "Id"); }
		}

		public Category MessageCategory
		{
			get { return messageCategory; }
			set { this.NotifySet(ref messageCategory, value, "MessageCategory"); }
		}

		public List<LevelRewardData> Rewards { get; set; } = new List<LevelRewardData>();

		// The values that the message's texts are formatted with (a coupon's code, ...).
		public List<object> parameters { get; set; } = new List<object>();

		public string Title
		{
			get { return title; }
			set { this.NotifySet(ref title, value, "Title"); }
		}

		public string Subtitle
		{
			get { return subTitle; }
			set { this.NotifySet(ref subTitle, value, "Subtitle"); }
		}

		public string Message
		{
			get { return message; }
			set { this.NotifySet(ref message, value, "Message"); }
		}

		public string From
		{
			get { return from; }
			set { this.NotifySet(ref from, value, "From"); }
		}

		public string IapContentId
		{
			get { return iapContentId; }
			set { this.NotifySet(ref iapContentId, value, "IapContentId"); }
		}

		public string IapTransactionId
		{
			get { return iapTransactionId; }
			set { this.NotifySet(ref iapTransactionId, value, "IapTransactionId"); }
		}

		public ClaimResult Status
		{
			get { return status; }
			set { this.NotifySet(ref status, value, "Status"); }
		}

		private ClaimResult status = ClaimResult.None;

		public bool IsRead { get; set; }

		public bool IsClaimable
		{
			// Reads true only when the flag is set and at least one reward exists, so setting it
			// to true on a message without rewards still reads false; the setter changes only the
			// flag.
			get { return isClaimable && Rewards != null && Rewards.Count > 0; }
			set { this.NotifySet(ref isClaimable, value, "IsClaimable"); }
		}

		protected bool isClaimable = true;

		public DateTime CreationDate
		{
			get { return creationDate; }
			set { this.NotifySet(ref creationDate, value, "CreationDate"); }
		}

		public DateTime ExpirationDate
		{
			get { return expirationDate; }
			set { this.NotifySet(ref expirationDate, value, "ExpirationDate"); }
		}

		public DateTime DeletionDate
		{
			get { return deletionDate; }
			set { this.NotifySet(ref deletionDate, value, "DeletionDate"); }
		}

        #region Stuff

        public InboxMessage()
        {
            // The message starts with an empty Rewards list, so code that reads Rewards.Count gets
            // 0 instead of a null list.
            Rewards = new List<LevelRewardData>();
        }

        /// <summary>
        /// The expiration parameter is in days from the server time; deletion is always 99 days
        /// out. For example, expiration 7 makes the message expire at now+7d and be deleted at
        /// now+99d, while an expiration above 99 falls after the deletion date.
        /// </summary>
        public InboxMessage(Category messageCategory, LocInfo title, LocInfo subtitle, LocInfo message, string from, int expiration = 99)
        {
            Id = Guid.NewGuid().ToString();
            MessageCategory = messageCategory;
            TitleLocInfo = title;
            SubtitleLocInfo = subtitle;
            MessageLocInfo = message;
            From = from;

            // Empty plain strings mean that a null LocInfo renders as "" instead of null.
            Title = "";
            Subtitle = "";
            Message = "";

            DateTime now = GameApplication.Instance.World.GetWorldServerTime();

            CreationDate = now;
            ExpirationDate = now.AddDays(expiration);
            DeletionDate = now.AddDays(99);
        }

        /// <summary>
        /// Needs message.TitleLocInfo and message.SubtitleLocInfo to be non-null, because the
        /// LocInfo copy constructor reads their lists. The new subtitle is the source subtitle,
        /// then " - ", then msg.
        /// </summary>
        public InboxMessage(InboxMessage message, LocInfo msg, string from)
        {
            Id = Guid.NewGuid().ToString();
            MessageCategory = message.MessageCategory;
            Title = "";
            Subtitle = "";
            Message = "";

            TitleLocInfo = new LocInfo(message.TitleLocInfo);
            SubtitleLocInfo = new LocInfo(message.SubtitleLocInfo).Add(" - ").Add(msg);

            // If the source has no body, msg becomes the body. This assigns the same instance that
            // was appended to the subtitle, not a copy. Otherwise the source's body chain is
            // reused.
            if(message.MessageLocInfo == null && msg != TitleLocInfo)
            {
                MessageLocInfo = msg;
            }
            else if(message.MessageLocInfo != TitleLocInfo)
            {
                MessageLocInfo = message.MessageLocInfo;
            }
            else
            {
                MessageLocInfo = null;
            }

            // Any From other than "", null included, keeps the source's sender and all three
            // dates. An empty From takes the from argument and fresh dates at now+99 days.
            if (message.From != "")
            {
                From = message.From;
                CreationDate = message.CreationDate;
                ExpirationDate = message.ExpirationDate;
                DeletionDate = message.DeletionDate;
            }
            else
            {
                DateTime now = GameApplication.Instance.World.GetWorldServerTime();
                From = from;
                CreationDate = now;
                ExpirationDate = now.AddDays(99);
                DeletionDate = now.AddDays(99);
            }

            IapContentId = message.IapContentId;
            IapTransactionId = message.IapTransactionId;
        }



        #endregion
    }

    /// <summary>
    /// Plain data carrier with two settable string properties; nothing in this class fills them.
    /// </summary>
    public class HermesMessageReceivedEventArgs : EventArgs
    {
        public string From { get; set; }
        public string FedId { get; set; }
    }

    /// <summary>
    /// Plain data carrier holding a message body string and a FedId string.
    /// </summary>
    public class MessageContentForIAPRefundArgs : EventArgs
    {
        public string MessageBody { get; set; }
        public string FedId { get; set; }
    }
}
