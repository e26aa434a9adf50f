namespace Game
{
	public partial class HeroDef
	{
		// The hero's element, as the champions' table gives it for its id.
		public Element Element => aWorld?.GetGameDatabase()?.GetHeroData(HeroID)?.Element ?? Element.Count;

		public Element GetElement()
		{
			return Element;
		}
	}
}
