using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform.Api
{
	/// <summary>
	/// A session's messages over one transport: sending to a user's inbox and reading one's own.
	/// </summary>
	public class Messaging
	{
		public const string Scope = "message";

		public Messaging(Session session, string transport)
		{
			Session = session;
			Transport = transport;
		}

		public Session Session { get; private set; }
		public string Transport { get; private set; }

		private string Path(string credential) => $"messages/{Uri.EscapeDataString(Transport)}/{Uri.EscapeDataString(credential)}";

		/// <summary>
		/// Sends a message; the fields of message travel with it, the named options only where
		/// it does not set them. A failure is logged when logError is set, and thrown.
		/// </summary>
		public async Task<bool> PostMessage(Credential recipient, string text, bool groupMsg = false, bool canReplyAll = false, bool once = false, TimeSpan ttl = default(TimeSpan), string type = null, string subtype = null, bool ephemeral = false, int? numToSend = null, Dictionary<string, string> message = null, CancellationToken token = default(CancellationToken), bool priority = false, bool logError = false)
		{
			using (var request = new FedRequestMessage(OnlineService.Message, Path(recipient.ToString()), Session, Scope) { Method = HttpMethod.Post })
			{
				var parameters = request.Parameters;
				foreach (var field in message ?? new Dictionary<string, string>())
				{
					parameters.TryAdd(field.Key, field.Value);
				}
				parameters.TryAdd("text", text);
				parameters.TryAdd("type", type);
				parameters.TryAdd("subtype", subtype);
				parameters.TryAdd("group", (bool?)groupMsg);
				parameters.TryAdd("reply_all", (bool?)canReplyAll);
				parameters.TryAdd("once", (bool?)once);
				parameters.TryAdd("ephemeral", (bool?)ephemeral);
				parameters.TryAdd("priority", (bool?)priority);
				parameters.TryAdd("num_to_send", numToSend);
				if (ttl > TimeSpan.Zero)
				{
					parameters.TryAdd("ttl", (int?)ttl.TotalSeconds);
				}
				try
				{
					await Session.Federation.SendRequest(request, token);
					return true;
				}
				catch (OnlineRequestFailedException e)
				{
					Log.ErrorWhen(logError, $"Messaging.PostMessage to {recipient} failed", e);
					throw;
				}
			}
		}

		/// <summary>
		/// The messages in the session's inbox for this transport.
		/// </summary>
		public async Task<MessageList> RetrieveMessages(CancellationToken ct)
		{
			using (var request = new FedRequestMessage(OnlineService.Message, Path("me"), Session, Scope) { Method = HttpMethod.Get })
			{
				var response = await Session.JsonRequest(request, ct);
				return new MessageList((response.Token as JArray ?? new JArray()).OfType<JObject>().Select(x => new ReceivedMessage(x)).ToList());
			}
		}
	}
}
