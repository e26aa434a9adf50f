using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Controls.CommonButtons
{
	/// <summary>
	/// A button with a label and a price: the currency's icon and the cost beside it, placed where
	/// the constructor says.
	/// </summary>
	public class PurchaseButton : VFXButton
	{
		protected TextBase tf_cost;

		protected ImageLoaderBase mc_currencyIcon;

		protected float _cost;

		protected string _currencyId;

		protected TextBase tf_label => Textfield;

		public TextBase CostAsset => tf_cost;

		public TextBase LabelAsset => tf_label;

		public ImageLoaderBase IconAsset => mc_currencyIcon;

		public string CurrencyId
		{
			get
			{
				return _currencyId;
			}
			set
			{
				_currencyId = value;
				mc_currencyIcon.ImagePath = CurrencyData.GetCurrencyIconPath(value);
			}
		}

		public float Cost
		{
			get
			{
				return _cost;
			}
			set
			{
				_cost = value;
				RefreshDisplay();
			}
		}

		public PurchaseButton() : this(commonButton.btn_large)
		{
		}

		public PurchaseButton(string background, float iconWidth = 90f, float iconHeight = 90f, float iconX = 0f, float iconY = 0f, float costX = 0f, float costY = 0f,
			float padding = 20f, float labelX = 0f, float labelY = 0f, bool isCentered = true, float heightBoundRatio = 1f)
			: base(background, isCentered, heightBoundRatio)
		{
			mc_currencyIcon = new ImageLoaderBase(iconWidth, iconHeight);
			mc_currencyIcon.Name = "mc_icon";
			mc_currencyIcon.X = iconX;
			mc_currencyIcon.Y = iconY;
			mc_content.AddChild(mc_currencyIcon);
			tf_cost = new TextBase();
			tf_cost.Name = "tf_cost";
			tf_cost.X = costX + iconWidth + padding;
			tf_cost.Y = costY;
			tf_cost.Align = TextFormatAlign.Left;
			mc_content.AddChild(tf_cost);
			tf_label.X = labelX;
			tf_label.Y = labelY;
		}

		/// <summary>
		/// The fast-access lookup that PurchaseButton3's falls back to. PurchaseButton keeps no fast
		/// member of its own and adds no level, so a name goes on to ButtonBase's lookup as it is.
		/// </summary>
		protected static int dqo(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			return ButtonBase.dte(fastTokenKey, level);
		}

		/// <summary>
		/// Writes the cost.
		/// </summary>
		public virtual void RefreshDisplay()
		{
			tf_cost.Text = TextUtilities.FormatNumber(_cost);
		}
	}
}
