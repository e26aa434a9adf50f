/*
 * Plain data types for customer care: an empty event-args class, a response that carries a raw
 * JSON token and a ticket data string, and ticket records that each own a list of message records.
 */
namespace Game
{
    using System;
    using System.Collections.Generic;

    using Newtonsoft.Json.Linq;

    public class CustomerCareArgs : EventArgs
    {

    }

    public class CustomerCareResponse : UserInterfaceRequestResponse
    {
        public JToken JResult { get; set; }

        public string CustomerCareTicketData { get; set; } = "";
    }

    public class CustomerCareTicket
    {
        public int TicketID { get; set; }
        public string TicketMask { get; set; }
        public string Title { get; set; }
        public int Status { get; set; }
        public DateTime DateTime { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// A field rather than a property, starting as an empty list so messages can be added
        /// without a null check.
        /// </summary>
        public List<CustomerCareMessage> MessageList = new List<CustomerCareMessage>();
        public bool Read { get; set; }
        public int Rated { get; set; }
    }

    public class CustomerCareMessage
    {
        public string MessageContent { get; set; }
        public int Person { get; set; }
        public DateTime Time { get; set; }
    }
}
