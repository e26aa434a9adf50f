using Game;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Inbox
{
	/// <summary>
	/// The profile's inbox messages by category, unread ones first, each group in the profile's
	/// order; Init takes a fresh copy of them.
	/// </summary>
	public class InboxBridge : Bridge
	{
		private List<InboxMessage> _messages = new List<InboxMessage>();

		public InboxBridge(RootManager root) : base(root)
		{
		}

		public void Init()
		{
			_messages = Profile?.InboxMessages?.ToList() ?? new List<InboxMessage>();
		}

		private List<InboxMessage> GetMessages(int category)
		{
			return _messages.Where(x => (int)x.MessageCategory == category).OrderBy(x => x.IsRead).ToList();
		}

		public int GetMessageCount(int category)
		{
			return GetMessages(category).Count;
		}

		public int GetUnreadMessageCount(int category)
		{
			return GetMessages(category).Count(x => !x.IsRead);
		}

		public MessageVO GetItem(int category, int index)
		{
			InboxMessage message = GetMessages(category).ElementAtOrDefault(index);
			return message == null ? null : new MessageVO(message);
		}

		/// <summary>
		/// Claims the message's rewards on the profile, then hands its result to callback.
		/// </summary>
		public void Claim(string id, Action<InboxMessage.ClaimResult> callback)
		{
			MoreAsync.FireAndForgetTask(ClaimTask(id, callback));
		}

		private async System.Threading.Tasks.Task ClaimTask(string id, Action<InboxMessage.ClaimResult> callback)
		{
			InboxMessage.ClaimResult result = await Profile.ClaimInboxMessageRequest(id, Stage.World.CancellationToken);
			Init();
			callback?.Invoke(result);
		}
	}
}
