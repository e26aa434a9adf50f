using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Inbox;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Menus.Inbox.Controls;

namespace UserInterface.Menus.Inbox
{
	/// <summary>
	/// The inbox screen (plain): a row per message of the profile's inbox, category by category,
	/// as the inbox bridge copies them, again as a message arrives; claiming a row's rewards asks
	/// the profile and shows the messages again once it answers.
	/// </summary>
	public class Inbox : MenuBase
	{
		private InboxBridge _inboxBridge;
		private readonly List<MessageVO> _messages = new List<MessageVO>();

		private ScrollableListBase list_messages;

		public Inbox()
		{
			Name = "menu_inbox";

			list_messages = new ScrollableListBase(ListStrategies.VERTICAL, typeof(InboxMessageItem), new Rectangle(0f, 0f, 1500f, 820f), null, 1f, 1, 0f, 20f);
			list_messages.Name = "list_messages";
			list_messages.X = 200f;
			list_messages.Y = 200f;
			AddChild(list_messages);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			_inboxBridge = Root.GetBridge<InboxBridge>();
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// The rows are set once their handler listens.
			RefreshMessages();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_messages.ItemData += MessageItemDataHandler;
			Root.GlobalEventDispatcher.OnInboxRefreshed += InboxRefreshedHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_messages.ItemData -= MessageItemDataHandler;
			Root.GlobalEventDispatcher.OnInboxRefreshed -= InboxRefreshedHandler;
		}

		private void InboxRefreshedHandler(Ixtarex.Engine.UI.Flash.Events.EventDispatcher sender, Ixtarex.Engine.UI.Flash.Events.Event e)
		{
			RefreshMessages();
		}

		private void RefreshMessages()
		{
			_inboxBridge.Init();
			_messages.Clear();
			for (int category = 0; category < (int)InboxMessage.Category.Count; category++)
			{
				for (int index = 0; index < _inboxBridge.GetMessageCount(category); index++)
				{
					_messages.Add(_inboxBridge.GetItem(category, index));
				}
			}
			list_messages.ItemCount = _messages.Count;
		}

		private void MessageItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = (InboxMessageItem)e.DisplayItem;
			item.MessageVO = _messages[e.ItemIndex];
			item.Claim = ClaimMessage;
		}

		private void ClaimMessage(MessageVO message)
		{
			_inboxBridge.Claim(message.Id, result =>
			{
				if (Root != null)
				{
					RefreshMessages();
				}
			});
		}
	}
}
