namespace Game
{
	public partial class OutfitData
	{
		public partial class OutfitUpData
		{
			// The bonus an outfit level gives in PvE to the outfit's selling-point stat (the
			// OutfitUps table's columns of these names): a fraction when PvEValue_percent is above
			// 0 (0.05 is 5%), else the flat amount in PvEValue_flat. The wardrobe's outfit tab shows it.
			public float PvEValue_percent { get; set; }

			public float PvEValue_flat { get; set; }
		}
	}
}
