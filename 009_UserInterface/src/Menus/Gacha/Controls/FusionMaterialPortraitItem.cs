using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.ChampionPortraitItem;

namespace UserInterface.Menus.Gacha.Controls
{
	/// <summary>
	/// A material slot of a fusion recipe: the hero the recipe asks for (EmptyVO, greyed) until
	/// the player places one (MaterialVO), whose id the fusion sends.
	/// </summary>
	public class FusionMaterialPortraitItem : ChampionPortraitItem
	{
		public ChampionVO EmptyVO { get; set; }

		public ChampionVO MaterialVO { get; set; }

		public VFXManager VfxManager { get; set; }

		// The slot's index in the recipe's materials.
		public int DataIndex { get; set; }

		public void RefreshDisplay()
		{
			ChampionVO = MaterialVO ?? EmptyVO;
			UniqueID = MaterialVO?.UniqueID ?? -1;
			IsGrayedOut = MaterialVO == null;
		}
	}
}
