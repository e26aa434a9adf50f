using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	/// <summary>
	/// What a customer care request does to the player's tickets.
	/// </summary>
	public enum CustomerCareAction
	{
		Create,
		Reply,
		Close,
		Rate,
		Read,
	}

	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// The person of a ticket's message that the player wrote (the agents' answers carry others).
		/// </summary>
		public const int CustomerCarePlayer = 0;

		/// <summary>
		/// Changes the player's customer care tickets where the customer care keeps them (the
		/// storage's read-only field, which the game's server writes): a new ticket of a category
		/// with its title and first message, a reply, closing a ticket, its rating, or the player's
		/// read mark. The answer holds the tickets as stored; a ticket the field does not hold
		/// fails and nothing is written.
		/// </summary>
		public async Task<CustomerCareResponse> CustomerCareTicketRequest(CancellationToken ct, CustomerCareAction action, int ticketId, string type, string title, string text, int value)
		{
			var request = this.RemoteRequest();
			if (request.ShouldInvoke)
				return (CustomerCareResponse)await request.InvokeAsync(ct, action, ticketId, type, title, text, value);

			var response = new CustomerCareResponse();
			try
			{
				var storageService = Session.GetService<StorageService>();
				string data = await storageService.GetProfileField(CustomerCareComponent.CUSTOMER_CARE_KEY, "storage_ro", Credential.Me, ct);
				JObject tickets = string.IsNullOrEmpty(data) || data == "null" ? new JObject() : JObject.Parse(data);
				DateTime now = GetServerTime();
				CustomerCareTicket ticket;
				if (action == CustomerCareAction.Create)
				{
					int id = tickets.Properties().Select(x => x.Value.ToObject<CustomerCareTicket>().TicketID).DefaultIfEmpty(0).Max() + 1;
					ticket = new CustomerCareTicket { TicketID = id, TicketMask = Guid.NewGuid().ToString("N"), Title = title, Type = type, DateTime = now, Read = true };
					ticket.MessageList.Add(new CustomerCareMessage { MessageContent = text, Person = CustomerCarePlayer, Time = now });
				}
				else
				{
					ticket = tickets.Properties().Select(x => x.Value.ToObject<CustomerCareTicket>()).FirstOrDefault(x => x.TicketID == ticketId);
					if (ticket == null)
					{
						response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
						return response;
					}
					if (action == CustomerCareAction.Reply)
						ticket.MessageList.Add(new CustomerCareMessage { MessageContent = text, Person = CustomerCarePlayer, Time = now });
					else if (action == CustomerCareAction.Close)
						ticket.Status = 1;
					else if (action == CustomerCareAction.Rate)
						ticket.Rated = value;
					else
						ticket.Read = true;
				}
				tickets[ticket.TicketMask] = JObject.FromObject(ticket);
				response.CustomerCareTicketData = tickets.ToCompactString();
				await storageService.SetProfileField(CustomerCareComponent.CUSTOMER_CARE_KEY, response.CustomerCareTicketData, "storage storage_restricted", Credential.Me, null, default(StorageApi.Operation), ct);
				response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
			}
			catch (OperationCanceledException)
			{
				response.SetTimeout(false);
			}
			catch (Exception)
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			}
			return response;
		}
	}
}
