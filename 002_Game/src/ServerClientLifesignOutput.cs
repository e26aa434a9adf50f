namespace Game
{
	/// <summary>
	/// The server's answer to the client's lifesign, as far as the client reads it: the text to
	/// show, the data center and whether the player may close the message.
	/// </summary>
	public class ServerClientLifesignOutput
	{
		public string MessageToClientStringID { get; set; }
		public string DataCenter { get; set; }
		public string Message { get; set; }
		public bool? AllowClose { get; set; }
	}
}
