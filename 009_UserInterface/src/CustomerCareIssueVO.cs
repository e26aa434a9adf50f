using System;
using System.Collections.Generic;
using UserInterface.Bridges;
using Game;
using UserInterface.Assets;

/// <summary>
/// Display wrapper built from a CustomerCareTicket; its message list is a list of new wrappers, one
/// per ticket message, so changes to it do not touch the ticket's list.
/// </summary>
public class CustomerCareIssueVO : VariableObject
{
	/// <summary>
	/// The ticket identifier.
	/// </summary>
	public int TicketID { get; set; }

	/// <summary>
	/// The ticket mask.
	/// </summary>
	public string TicketMask { get; set; }

	/// <summary>
	/// The title.
	/// </summary>
	public string Title { get; set; }

	/// <summary>
	/// The status code.
	/// </summary>
	public int StatusCode { get; set; }

	/// <summary>
	/// The status.
	/// </summary>
	public CustomerCareTicketStatus Status
	{
		get
		{
			// Any nonzero status code counts as closed; only zero means open.
			if (StatusCode != 0)
			{
				return CustomerCareTicketStatus.Closed;
			}
			return CustomerCareTicketStatus.Open;
		}
	}

	/// <summary>
	/// The date time.
	/// </summary>
	public DateTime DateTime { get; set; }

	/// <summary>
	/// The type.
	/// </summary>
	public string Type { get; set; }

	/// <summary>
	/// The read.
	/// </summary>
	public bool Read { get; set; }

	/// <summary>
	/// The rated.
	/// </summary>
	public int Rated { get; set; }

	/// <summary>
	/// The message list.
	/// </summary>
	public List<CustomerCareMessageVO> MessageList = new List<CustomerCareMessageVO>();

	/// <summary>
	/// Initializes a new instance of the <see cref="CustomerCareIssueVO"/> class.
	/// </summary>
	/// <param name="ticket">Ticket.</param>
	public CustomerCareIssueVO(CustomerCareTicket ticket)
	{
		this.TicketID = ticket.TicketID;
		this.TicketMask = ticket.TicketMask;
		// Messages keep the ticket's order; nothing here sorts them.
		ticket.MessageList.ForEach(x => MessageList.Add(new CustomerCareMessageVO(x)));
		this.DateTime = ticket.DateTime;
		this.Title = ticket.Title;
		this.StatusCode = ticket.Status;
		this.Read = ticket.Read;
		this.Rated = ticket.Rated;
	}

	/// <summary>
	/// Gets the message at index.
	/// </summary>
	/// <returns>The message at index.</returns>
	/// <param name="index">Index.</param>
	public CustomerCareMessageVO GetMessageAtIndex(int index)
	{
		// An index out of range or a null entry gives an empty message rather than throwing, so
		// callers can index freely.
		if (index >= 0 && index < MessageList.Count && MessageList[index] != null)
			return MessageList[index];
		return new CustomerCareMessageVO();
	}

	/// <summary>
	/// Compares the type.
	/// </summary>
	/// <returns>The type.</returns>
	/// <param name="a">The first issue.</param>
	/// <param name="b">The second issue.</param>
	public static int CompareType(CustomerCareIssueVO a, CustomerCareIssueVO b)
	{
		// Ascending by raw status code, so open tickets (code zero) sort before closed ones when
		// codes are not negative.
		return a.StatusCode.CompareTo(b.StatusCode);
	}

	/// <summary>
	/// Compares the time.
	/// </summary>
	/// <returns>The time.</returns>
	/// <param name="a">The first issue.</param>
	/// <param name="b">The second issue.</param>
	public static int CompareTime(CustomerCareIssueVO a, CustomerCareIssueVO b)
	{
		// Arguments are swapped on purpose to sort newest first, e.g. a ticket from the 5th comes
		// before one from the 3rd.
		return b.DateTime.CompareTo(a.DateTime);
	}

	/// <summary>
	/// Gets the icon.
	/// </summary>
	/// <returns>The icon.</returns>
	public string GetIcon()
	{
		// Open tickets show the pending icon; every other status shows the resolved icon.
		if (Status == CustomerCareTicketStatus.Open)
			return menuSettings.customareCare_submit_icon_pending;
		else
			return menuSettings.customareCare_submit_icon_resolved;
	}
}

public class CustomerCareMessageVO : VariableObject
{
	/// <summary>
	/// The message content.
	/// </summary>
	public string MessageContent { get; set; }

	/// <summary>
	/// The person.
	/// </summary>
	public int Person { get; set; }

	/// <summary>
	/// The time.
	/// </summary>
	public DateTime Time { get; set; }

	/// <summary>
	/// Used as the empty fallback returned by GetMessageAtIndex.
	/// </summary>
	public CustomerCareMessageVO() { }

	public CustomerCareMessageVO(CustomerCareMessage message)
	{
		this.MessageContent = message.MessageContent;
		this.Person = message.Person;
		this.Time = message.Time;
	}

	/// <summary>
	/// Compares the time of two messages.
	/// </summary>
	/// <returns>The comparison result.</returns>
	/// <param name="a">The first message.</param>
	/// <param name="b">The second message.</param>
	public static int CompareType(CustomerCareMessageVO a, CustomerCareMessageVO b)
	{
		// Ascending by time, oldest message first, despite the method name.
		return a.Time.CompareTo(b.Time);
	}
}

public class CustomerCareFAQVO : VariableObject
{
	/// <summary>
	/// The header title.
	/// </summary>
	public string HeaderTitle { get; set; }

	/// <summary>
	/// The question.
	/// </summary>
	public string Question { get; set; }

	/// <summary>
	/// The answer.
	/// </summary>
	public string Answer { get; set; }

	/// <summary>
	/// The type.
	/// </summary>
	public int Type { get; set; }

	/// <summary>
	/// Initializes a new instance of the <see cref="CustomerCareFAQVO"/> class.
	/// </summary>
	/// <param name="headerTitle">Header title.</param>
	/// <param name="question">Question.</param>
	/// <param name="answer">Answer.</param>
	/// <param name="type">Type.</param>
	public CustomerCareFAQVO(string headerTitle, string question, string answer, int type)
	{
		this.HeaderTitle = headerTitle;
		this.Question = question;
		this.Answer = answer;
		this.Type = type;
	}
}
