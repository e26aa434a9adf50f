/*
 * Restyles the inherited currency button as a display-only readout on a popup frame image, with
 * the text colour set by whether the amount is increased.
 */
namespace UserInterface.Controls.CommonButtons
{
    using Game.GameLogic;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI.Flash.Text;
    using System.Runtime.CompilerServices;
    using UserInterface;
    using UserInterface.Assets;

    public class VictoryIncentivizeCurrency : FreemiumBarCurrencyButton
    {
        public VictoryIncentivizeCurrency(bool isIncreased)
        {
            this.mc_background.Img = menuPopup.popup_doubleReward_frame_currency;
            // The background is drawn at 60% opacity.
            this.mc_background.Alpha = 0.6f;
            this.mc_currency.X = -50f;
            this.mc_currency.Y = -16f;
            this.mc_currency.Bounds = new Rectangle(0f, 0f, 120f, 120f);
            // The hex value is 75, so the text field spans x 75 to 205 with its 130 width.
            this.Textfield.X = 0x4b;
            this.Textfield.Y = 40f;
            this.Textfield.Width = 130f;
            this.Textfield.FontName = "BebasNeue";
            this.Textfield.FontSize = 50;
            // A true flag picks the first colour and false picks the second.
            this.Textfield.TextColor = isIncreased ? 0x65fa23U : 0xeaecf6U;
            this.Textfield.Align = 0;
            // Turning off mouse input makes the control ignore pointer events, so it only displays
            // the value.
            this.MouseEnabled = false;
        }
    }
}
