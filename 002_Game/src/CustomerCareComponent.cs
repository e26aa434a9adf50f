using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The player's customer care tickets, as the profile's storage keeps them: they are read
	/// again on request, and a ticket with a message not read yet is notified.
	/// </summary>
	[Component("Game Specific/MetaGame/Customer Care", false)]
	public class CustomerCareComponent : Component
	{
		/// <summary>
		/// The profile's storage field that holds the tickets, by ticket mask.
		/// </summary>
		public const string CUSTOMER_CARE_KEY = "customer_care";

		public class CustomerCareUnreadEventArgs : EventArgs
		{
		}

		public event Action<EventArgs> CustomerCareShowNotification;

		// The tickets were read again.
		public event EventHandler<CustomerCareArgs> CustomerCareDoneEvent;

		public List<CustomerCareTicket> Tickets { get; private set; } = new List<CustomerCareTicket>();

		public bool HasUnreadMessages => Tickets.Any(x => !x.Read);

		public void GetCustomerCareMessages()
		{
			GetCCMessagesTask(World.CancellationToken).FireAndForgetTask();
		}

		/// <summary>
		/// Reads the tickets again: a request, whose reading on the server's side notifies the
		/// player of an unread answer (the notifications are the server's).
		/// </summary>
		public async Task GetCCMessagesTask(CancellationToken ct)
		{
			var request = this.RemoteRequest();
			if (request.ShouldInvoke)
			{
				await request.InvokeAsync(ct);
				return;
			}
			PlayerProfileComponent profile = World.GetProfile();
			if (profile == null)
				return;
			string data = await profile.GetCustomerCareData();
			ct.ThrowIfCancellationRequested();
			JObject tickets = string.IsNullOrEmpty(data) ? new JObject() : JObject.Parse(data);
			Tickets = tickets.Properties().Select(x => x.Value.ToObject<CustomerCareTicket>()).ToList();
			if (HasUnreadMessages)
				CustomerCareShowNotification?.Invoke(new CustomerCareUnreadEventArgs());
			CustomerCareDoneEvent?.Invoke(this, new CustomerCareArgs());
		}

		public void CreateTicket(string category, string title, string description, Action<CustomerCareResponse> callback)
		{
			Send(CustomerCareAction.Create, 0, category, title, description, 0, callback);
		}

		public void ReplyTicket(string ticketID, string comment, Action<CustomerCareResponse> callback)
		{
			Send(CustomerCareAction.Reply, TicketId(ticketID), null, null, comment, 0, callback);
		}

		public void CloseTicket(string ticketID, Action<CustomerCareResponse> callback)
		{
			Send(CustomerCareAction.Close, TicketId(ticketID), null, null, null, 0, callback);
		}

		/// <summary>
		/// The player's rating of how the ticket was handled.
		/// </summary>
		public void RateCustomerCareService(string ticketID, int rating)
		{
			Send(CustomerCareAction.Rate, TicketId(ticketID), null, null, null, rating, null);
		}

		/// <summary>
		/// Tells the customer care which tickets the player has read.
		/// </summary>
		public void SetStatusForCCAgent()
		{
			foreach (CustomerCareTicket ticket in Tickets.Where(x => x.Read).ToList())
				Send(CustomerCareAction.Read, ticket.TicketID, null, null, null, 0, null);
		}

		// A ticket id that is no number is one no ticket has.
		static int TicketId(string ticketID) => int.TryParse(ticketID, out int id) ? id : -1;

		void Send(CustomerCareAction action, int ticketId, string type, string title, string text, int value, Action<CustomerCareResponse> callback)
		{
			MoreAsync.FireAndForgetTask(SendTask(action, ticketId, type, title, text, value, callback));
		}

		// The tickets shown are the stored ones the answer holds.
		async Task SendTask(CustomerCareAction action, int ticketId, string type, string title, string text, int value, Action<CustomerCareResponse> callback)
		{
			PlayerProfileComponent profile = World.GetProfile();
			CustomerCareResponse response = profile == null
				? new CustomerCareResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure }
				: await profile.CustomerCareTicketRequest(World.CancellationToken, action, ticketId, type, title, text, value);
			if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
				Tickets = JObject.Parse(response.CustomerCareTicketData).Properties().Select(x => x.Value.ToObject<CustomerCareTicket>()).ToList();
			callback?.Invoke(response);
		}

		public void SetReadStatus(string ticketMask)
		{
			foreach (CustomerCareTicket ticket in Tickets.Where(x => x.TicketMask == ticketMask))
				ticket.Read = true;
		}
	}
}
