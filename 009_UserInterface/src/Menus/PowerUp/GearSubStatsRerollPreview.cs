using UserInterface.Components;

namespace UserInterface.Menus.PowerUp
{
	/// <summary>
	/// The preview of a gear's rerolled sub stats.
	/// </summary>
	public class GearSubStatsRerollPreview : PopUpMenu
	{
		public GearSubStatsRerollPreview()
		{
			Name = "menu_gearSubStatsRerollPreview";
		}
	}
}
