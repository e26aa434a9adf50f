namespace Game
{
	/// <summary>
	/// What a connection error popup shows: its title and text, where the error came from and
	/// whether the player may close it.
	/// </summary>
	public class ConnectionErrorInfo
	{
		public string TitleTextId { get; set; }
		public string BodyTextId { get; set; }
		public string DataCenter { get; set; }
		public string Message { get; set; }
		public string StackTrace { get; set; }
		public bool AllowClose { get; set; } = true;
	}
}
