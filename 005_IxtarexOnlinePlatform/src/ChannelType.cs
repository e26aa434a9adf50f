namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Whether a chat room was joined as a public channel or as a named room.
	/// </summary>
	public enum ChannelType
	{
		Channel,
		Room
	}
}
