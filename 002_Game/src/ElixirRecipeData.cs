namespace Game
{
	/// <summary>
	/// An elixir lab recipe: the material and the currency it takes, and the currency it makes.
	/// </summary>
	public class ElixirRecipeData
	{
		public string RecipeId { get; set; }
		public string RecipeGroup { get; set; }
		public string MaterialCurrencyId { get; set; }
		public int MaterialQty { get; set; }
		public string CostCurrencyId { get; set; }
		public int CostQty { get; set; }
		public string ResultCurrencyId { get; set; }
		public int ResultQty { get; set; }
	}
}
