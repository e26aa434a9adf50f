using UserInterface.Assets;

namespace UserInterface.Controls.CommonButtons
{
	/// <summary>
	/// A large purchase button whose label and cost take the sizes set on it when it refreshes.
	/// </summary>
	public class PurchaseButton2 : PurchaseButton
	{
		public int CostFontSize = 55;

		public int LabelFontSize = 50;

		public PurchaseButton2() : this(90f, 90f, 0f, 0f)
		{
		}

		public PurchaseButton2(float iconWidth, float iconHeight, float iconX, float iconY)
			: base(commonButton.btn_large, iconWidth, iconHeight, iconX, iconY)
		{
		}

		public override void RefreshDisplay()
		{
			tf_label.FontSize = LabelFontSize;
			tf_cost.FontSize = CostFontSize;
			base.RefreshDisplay();
		}
	}
}
