using UserInterface.Components;

namespace UserInterface.Menus.Gacha
{
	/// <summary>
	/// The popup of a fusion material, pushed by GachaFusion.
	/// </summary>
	public class FusionMaterialPopUp : PopUpMenu
	{
		public FusionMaterialPopUp()
		{
			Name = "menu_fusionMaterialPopUp";
		}
	}
}
