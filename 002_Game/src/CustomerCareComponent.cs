using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// The player's customer care tickets, as the profile's storage keeps them: they are read
	/// again on request, and a ticket with a message not read yet is notified.
	/// </summary>
	[Component("Game Specific/MetaGame/Customer Care", false)]
	public partial class CustomerCareComponent : Component
	{
		/// <summary>
		/// The profile's storage field that holds the tickets, by ticket mask.
		/// </summary>
		public const string CUSTOMER_CARE_KEY = "customer_care";

		public class CustomerCareUnreadEventArgs : EventArgs
		{
		}

		public event Action<EventArgs> CustomerCareShowNotification;

		public List<CustomerCareTicket> Tickets { get; private set; } = new List<CustomerCareTicket>();

		public bool HasUnreadMessages => Tickets.Any(x => !x.Read);

		/// <summary>
		/// Reads the tickets again.
		/// </summary>
		public async Task GetCCMessagesTask(CancellationToken ct)
		{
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

		public void SetReadStatus(string ticketMask)
		{
			foreach (CustomerCareTicket ticket in Tickets.Where(x => x.TicketMask == ticketMask))
				ticket.Read = true;
		}
	}
}
