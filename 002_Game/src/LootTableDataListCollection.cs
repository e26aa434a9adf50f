namespace Game
{
	/// <summary>
	/// A design table of loot rows (the ads' and the gacha's loot tables), read in order.
	/// </summary>
	public class LootTableDataListCollection<T> : GenericListCollection<T>
		where T : class
	{
		public void ForEach(System.Action<T> action)
		{
			foreach (T item in (System.Collections.Generic.IEnumerable<T>)this)
			{
				action(item);
			}
		}
	}
}
