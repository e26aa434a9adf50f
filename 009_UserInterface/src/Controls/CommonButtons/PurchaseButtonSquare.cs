using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Controls.CommonButtons
{
	/// <summary>
	/// A square purchase button (a mission's rush): PurchaseButton3's label and one or two prices,
	/// laid out in the square background's bounds instead of the wide button's.
	/// </summary>
	public class PurchaseButtonSquare : PurchaseButton3
	{
		public PurchaseButtonSquare(string background, float heightboundRatio) : base(background, heightboundRatio)
		{
			HitRect = new Rectangle(0f, 0f, AssetBackground.Width, AssetBackground.Height * heightboundRatio);
		}
	}
}
