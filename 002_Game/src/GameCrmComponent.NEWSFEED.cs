namespace Game
{
	public partial class GameCrmComponent
	{
		/// <summary>
		/// The answer to a news feed card's image request: whether the image came and the local path
		/// it can be loaded from.
		/// </summary>
		public class NewsfeedRequestResponse
		{
			public enum RequestStatus
			{
				Success,
				Failure,
			}

			public RequestStatus Status { get; set; }

			public string Path { get; set; }
		}
	}
}
