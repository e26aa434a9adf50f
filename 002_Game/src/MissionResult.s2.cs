namespace Game
{
	public partial class MissionResult
	{
		/// <summary>
		/// The chat message that tells the clan how the mission ended.
		/// </summary>
		public PlayerProfileComponent.ResponseChatInfo ChatInfo { get; set; }
	}
}
