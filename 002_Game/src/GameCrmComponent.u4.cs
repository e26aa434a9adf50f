using System.Collections.Generic;
using System.Linq;

namespace Game
{
	public partial class GameCrmComponent
	{
		public partial class GameNewsFeedItem
		{
			public string Id { get; set; }
		}

		/// <summary>
		/// The live ops' news feed, as the CRM's config lists it.
		/// </summary>
		List<GameNewsFeedItem> NewsFeed => GetParameter(nameof(NewsFeed), new List<GameNewsFeedItem>());

		public int GetNewsFeedItemCount() => NewsFeed.Count;

		public GameNewsFeedItem GetNewsFeedItem(int index) => NewsFeed.ElementAtOrDefault(index);

		/// <summary>
		/// The card's place in the feed, -1 when none has this id.
		/// </summary>
		public int GetNewsFeedItemIndexById(string id) => NewsFeed.FindIndex(x => x.Id == id);

		/// <summary>
		/// Whether the app store offers a starter pack the player has not bought.
		/// </summary>
		public bool HasStarterPacks() => IapItems.Any(x => IsStarterPack(x) && !IsStarterPackBought(x.EntryId));
	}
}
