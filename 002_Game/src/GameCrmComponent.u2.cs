namespace Game
{
	public partial class GameCrmComponent
	{
		/// <summary>
		/// A card of the live ops' news feed: where it leads, its colour, texts and image (a
		/// downloaded asset when IsIrisAsset).
		/// </summary>
		public partial class GameNewsFeedItem
		{
			public string Redirection { get; set; }

			public uint Color { get; set; }

			public string Label { get; set; }

			public string Title { get; set; }

			public string ShortDescription { get; set; }

			public string LongDescription { get; set; }

			public string Image { get; set; }

			public bool IsIrisAsset { get; set; }
		}
	}
}
