namespace UserInterface.Menus.HUD
{
	/// <summary>
	/// Where the hub shows a live-ops feed image that is still downloading: the feed list and the
	/// row in it.
	/// </summary>
	public class LiveOpsFeedImage
	{
		public int ListIndex { get; private set; }

		public int ItemIndex { get; private set; }

		public LiveOpsFeedImage(int listIndex, int itemIndex)
		{
			ListIndex = listIndex;
			ItemIndex = itemIndex;
		}
	}
}
