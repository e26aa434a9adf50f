namespace Ixtarex.Engine
{
	/// <summary>
	/// The transports a player's messages go by: the online platform's inbox and chats, in-game
	/// signals and the devices' push services.
	/// </summary>
	public enum MessagingTransportType
	{
		Default,
		OnlinePlatform,
		ONLINE_PLATFORM,
		Inbox,
		Chat,
		FreeChat,
		InGame,
		Signal,
		Http,
		SOCIAL,
		PubNub,
		GCM,
		Gcm,
		FCM,
		APNS,
	}
}
