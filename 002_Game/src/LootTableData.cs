namespace Game
{
	/// <summary>
	/// A row of a design loot table (gacha, black market, ads): what it gives, how many, and its
	/// weight (Rate) against the table's other rows.
	/// </summary>
	public partial class LootTableData
	{
		public string Id { get; set; }
		public float Rate { get; set; }
		public int MinAmount { get; set; }
		public int MaxAmount { get; set; }
		public int SellPrice { get; set; }
		public string DescriptionLoc { get; set; }
	}
}
