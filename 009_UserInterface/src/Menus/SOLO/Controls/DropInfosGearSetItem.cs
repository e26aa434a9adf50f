using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.SOLO.Controls
{
	/// <summary>
	/// A gear set a mission may drop, shown as a gear of the set at its best tier and rarity (the
	/// preview the inventory makes); with useTapEvent a tap opens the gear's details.
	/// </summary>
	public class DropInfosGearSetItem : Sprite
	{
		private UserInterface.Controls.GearItem.GearItem mc_gear;

		public GearSetVO GearSet { get; private set; }

		public DropInfosGearSetItem(GearSetVO gearSet, bool useTapEvent, GearVO previewGear)
		{
			GearSet = gearSet;
			mc_gear = new UserInterface.Controls.GearItem.GearItem { Name = "mc_gear", GearVO = previewGear };
			mc_gear.MouseEnabled = useTapEvent;
			AddChild(mc_gear);
		}
	}
}
