namespace Game
{
	/// <summary>
	/// The best donator handed to a group play invitation; the invitation reads nothing of it.
	/// </summary>
	public class DtInfo
	{
	}
}
