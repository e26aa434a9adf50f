namespace UserInterface.Menus.Inventory
{
	/// <summary>
	/// The parameter the champion rating screen is pushed with: the hero whose rating it shows.
	/// </summary>
	public class ChampionRatingParams
	{
		public string HeroID { get; set; }

		public ChampionRatingParams(string heroId)
		{
			HeroID = heroId;
		}
	}
}
