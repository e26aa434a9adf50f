using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Controls
{
	/// <summary>
	/// A gear slot a mission may drop, shown by the slot's icon (its caller sets the image).
	/// </summary>
	public class DropInfosGearItem : Sprite
	{
		public AssetBase AssetGearIcon { get; private set; }

		public DropInfosGearItem()
		{
			AssetGearIcon = new AssetBase { Name = "mc_gearIcon" };
			AddChild(AssetGearIcon);
		}
	}
}
