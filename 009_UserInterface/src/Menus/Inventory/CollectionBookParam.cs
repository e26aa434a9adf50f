namespace UserInterface.Menus.Inventory
{
	/// <summary>
	/// The parameter the collection book is pushed with: the tab it opens on.
	/// </summary>
	public class CollectionBookParam
	{
		public CollectionBookTab CollectionBookTab { get; set; } = CollectionBookTab.Champions;
	}
}
