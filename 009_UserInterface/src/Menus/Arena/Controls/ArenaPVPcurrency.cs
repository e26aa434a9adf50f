/*
 * Pairs a currency icon with an amount text field. Its public properties write straight through to
 * those two children and keep no state of their own.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Menus.Arena.Controls
{
	public class ArenaPVPcurrency : Sprite
	{
		#region Properties
		public string Amount
		{
			get { return tf_amount.Text; }
			set { tf_amount.Text = value; }
		}

		public string IconPath
		{
			get { return mc_icon.IconPath; }
			set { mc_icon.IconPath = value; }
		}

		public TextBase TextfieldAmount
        {
			get { return tf_amount; }
        }

		public CurrencyIcon AssetIcon
		{
			get { return mc_icon; }
		}
		#endregion

		/// <summary>
		/// The parameterless form, used for every entry in ArenaLeagueRewardsItem, forwards
		/// Rectangle.Invalid as the icon bounds.
		/// </summary>
		public ArenaPVPcurrency() : this(Rectangle.Invalid) {}

		#region Constructor
		public ArenaPVPcurrency(Rectangle bounds)
		{
			// The icon is added before the text, so the text draws above it where they overlap.
			mc_icon = new CurrencyIcon(bounds);
			mc_icon.Name = "mc_icon";
			AddChild(mc_icon);

			tf_amount = new TextBase();
			tf_amount.Name = "tf_amount";
			tf_amount.TextColor = 0xeaecf6;
			tf_amount.FontSize = 50;
			tf_amount.Width = 250;
			// The text starts 46 units right of the icon's origin, so the amount reads after the
			// icon.
			tf_amount.X = 46;
			tf_amount.Y = 0;
			tf_amount.Align = TextFormatAlign.LEFT;
			tf_amount.UseDefaultShadow = false;
			AddChild(tf_amount);

		}
		#endregion

		TextBase tf_amount;
		CurrencyIcon mc_icon;
	}
}
