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

		/// <summary>
		/// The transports made so far, by kind.
		/// </summary>
		protected Dictionary<MessagingTransportType, MessagingTransport> handlers => transports;

		/// <summary>
		/// The server starts receiving the player's messages on every transport.
		/// </summary>
		protected virtual void InitServerReceivers()
		{
			foreach (MessagingTransport transport in transports.Values.ToList())
				transport.InitMessageReceiver(CancellationToken).FireAndForgetTask();
		}

		/// <summary>
		/// The messages handed on so far are processed (the profile that applied them is saved).
		/// </summary>
		public System.Threading.Tasks.Task ConfirmProcessed(System.Threading.CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			foreach (MessagingTransport transport in transports.Values.ToList())
			{
				lock (transport.Unconfirmed)
					transport.Unconfirmed.Clear();
			}
			return System.Threading.Tasks.Task.CompletedTask;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			// The first read comes as soon as a transport is listened to.
			if (polling || DateTime.UtcNow < nextPoll || !transports.Values.Any(x => x.HasListeners))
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
