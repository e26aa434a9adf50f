using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A player's messaging: one transport per kind, made when first asked for; the transports that
	/// have listeners are read every PollInterval.
	/// </summary>
	public class MessagingSessionComponent : UserComponentBase
	{
		private readonly Dictionary<MessagingTransportType, MessagingTransport> transports = new Dictionary<MessagingTransportType, MessagingTransport>();
		private DateTime nextPoll;
		private bool polling;

		public TimeSpan PollInterval { get; set; } = TimeSpan.FromSeconds(10);

		public MessagingTransport GetTransport(MessagingTransportType type)
		{
			MessagingTransport transport;
			if (!transports.TryGetValue(type, out transport) && Session != null)
				transports[type] = transport = new MessagingTransport(Session, type);
			return transport;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (polling || DateTime.UtcNow < nextPoll)
				return;
			nextPoll = DateTime.UtcNow + PollInterval;
			Poll().FireAndForgetTask();
		}

		private async System.Threading.Tasks.Task Poll()
		{
			polling = true;
			try
			{
				foreach (MessagingTransport transport in transports.Values.Where(x => x.HasListeners).ToList())
					await transport.Receive(CancellationToken);
			}
			finally
			{
				polling = false;
			}
		}
	}
}
