/*
 * Lays out a purchase button so that its label, currency icon and formatted cost sit in one
 * left-aligned row centred across the background. RefreshDisplay reads the currency id and cost
 * held by the base class, then sets the icon, fonts and text before positioning them.
 */
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Menus.PowerUp.Controls
{
    public class PowerUpPurchaseButton : PurchaseButton
    {
        public PowerUpPurchaseButton() : base(commonButton.btn_large_orange, 100, 100, 270, 15f, 400, 64, -5f, 75, 64f, false)
        {
        }

        public override void RefreshDisplay()
        {
            //Get Icon
            mc_currencyIcon.ImagePath = CurrencyData.GetCurrencyIconPath(_currencyId);
            tf_label.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            tf_cost.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            tf_cost.FontName = "BebasNeue";
            tf_cost.FontSize = 55;
            tf_cost.Text = _cost.FormatNumber();

            //Position Strings
            float XPAD = 12f;
            
            // Full width of the row: label, gap, icon, gap, cost. A 100-wide label, 60-wide icon
            // and 80-wide cost give 100 + 12 + 60 + 12 + 80 = 264.
            float w = tf_label.TextWidth + XPAD + mc_currencyIcon.Bounds.Width + XPAD + tf_cost.TextWidth;
            float h = mc_background.Width;
            // Starts the row so that it is centred on the background's width. A 400-wide
            // background and a 264-wide row put the label at 68.
            tf_label.X = (h - w) * 0.5f;
            // The icon and the cost each follow the piece before them, with small fixed nudges (+4
            // and -5) on top of the 12-unit gap.
            mc_currencyIcon.X = tf_label.X + tf_label.TextWidth + XPAD + 4f;
            tf_cost.X = mc_currencyIcon.X + (mc_currencyIcon.Bounds.Width) + XPAD - 5;
        }
    }
}
