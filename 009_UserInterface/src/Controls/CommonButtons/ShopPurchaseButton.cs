/*
 * Extends PurchaseButton with three additions, none of which change the purchase itself. A
 * promotion glow is placed behind all content and an old-price text sits just above the price. A
 * number badge is added outside the content sprite. The glow and the badge start hidden.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Controls.CommonButtons
{
	/// <summary>
	/// The shop's purchase button: the price, the former price struck beside it, a promotion glow
	/// and a red dot.
	/// </summary>
	public class ShopPurchaseButton : PurchaseButton
	{
		private TextBase tf_oldCost;

		private NewsIcon mc_newsIcon;

		public BitmapBase AssetPromoGlow { get; private set; }

		public float? OldCost
		{
			get
			{
				return _oldCost;
			}
			set
			{
				_oldCost = value;
				// A null OldCost empties the text, which hides the old price; a value is formatted
				// by TextUtilities.FormatNumber.
				tf_oldCost.Text = value.HasValue ? Utilities.TextUtilities.FormatNumber(value.Value) : "";
			}
		}

		private float? _oldCost;

		/// <summary>
		/// This writes the text directly without touching OldCost, so after a set, OldCost may not
		/// match what is shown.
		/// </summary>
		public string OldCostDisplay
		{
			get
			{
				return tf_oldCost.Text;
			}
			set
			{
				tf_oldCost.Text = value;
			}
		}

		public bool ShowPromoGlow
		{
			get
			{
				return AssetPromoGlow.Visible;
			}
			set
			{
				AssetPromoGlow.Visible = value;
			}
		}

		public bool ShowRedDot
		{
			get
			{
				return mc_newsIcon.Visible;
			}
			set
			{
				mc_newsIcon.Visible = value;
			}
		}

		public ShopPurchaseButton(string background, float iconWidth, float iconHeight, float iconX, float iconY, float costX, float costY,
			float padding, float labelX, float labelY, bool isCentered, float heightBoundRatio)
			: base(background, iconWidth, iconHeight, iconX, iconY, costX, costY, padding, labelX, labelY, isCentered, heightBoundRatio)
		{
			AssetPromoGlow = new BitmapBase();
			AssetPromoGlow.Name = "mc_promoGlow";
			AssetPromoGlow.Visible = false;
			// Index 0 puts the glow beneath everything already in mc_content.
			mc_content.AddChildAt(AssetPromoGlow, 0);
			tf_oldCost = new TextBase();
			tf_oldCost.Name = "tf_oldCost";
			tf_oldCost.X = tf_cost.X;
			// The old price sits one font size above the price line; for example, a price at Y 40
			// with size 30 puts the old price at Y 10.
			tf_oldCost.Y = tf_cost.Y - tf_cost.FontSize;
			mc_content.AddChild(tf_oldCost);
			mc_newsIcon = new NewsIcon(NewsIconType.Number);
			mc_newsIcon.Name = "mc_news";
			mc_newsIcon.Visible = false;
			AddChild(mc_newsIcon);
		}
	}
}
