using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.OnlinePlatform.Api;
using Ixtarex.OnlinePlatform.Messaging;

namespace Ixtarex.Engine
{
	/// <summary>
	/// One transport of a player's messages, over the online platform's messaging: posts messages
	/// and hands the messages received to its listeners.
	/// </summary>
	public class MessagingTransport
	{
		private readonly Ixtarex.OnlinePlatform.Api.Messaging messaging;

		public MessagingTransport(Session session, MessagingTransportType type)
		{
			Session = session;
			Type = type;
			messaging = session.GetService<MessagingService>().GetMessaging(type.ToString().ToLowerInvariant());
		}

		public Session Session { get; private set; }

		public MessagingTransportType Type { get; private set; }

		public event EventHandler<IEnumerable<MessageData>> MessageReceived;

		public bool HasListeners => MessageReceived != null;

		public Task<bool> PostMessage(Credential recipient, string text, bool oneWay = false, bool canReplyAll = false, TimeSpan ttl = default(TimeSpan), string type = null, bool once = false, bool ephemeral = false, Dictionary<string, string> attachment = null, CancellationToken ct = default(CancellationToken))
		{
			return messaging.PostMessage(recipient, text, false, canReplyAll && !oneWay, once, ttl, type, null, ephemeral, null, attachment, ct);
		}

		/// <summary>
		/// Reads the messages waiting for the player and hands them on, if there are any.
		/// </summary>
		public async Task Receive(CancellationToken ct)
		{
			MessageList received = await messaging.RetrieveMessages(ct);
			List<MessageData> messages = received.Messages.Select(GiftData.From).ToList();
			if (messages.Count > 0)
			{
				lock (Unconfirmed)
					Unconfirmed.AddRange(messages);
				MessageReceived?.Invoke(this, messages);
			}
		}

		/// <summary>
		/// The messages handed on that the player's saved profile has not confirmed yet.
		/// </summary>
		public List<MessageData> Unconfirmed { get; } = new List<MessageData>();

		/// <summary>
		/// Starts receiving: the messages waiting now are read and handed on.
		/// </summary>
		public Task InitMessageReceiver(CancellationToken ct)
		{
			return Receive(ct);
		}
	}
}
