/// <summary>
/// Ticket states, open or closed, declared in the global namespace.
/// </summary>
public enum CustomerCareTicketStatus
{
    Open,
    Closed,
}
