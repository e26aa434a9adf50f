/*
 * Draws one reward row for the multi-reward list of a guild check-in tile: a currency icon with
 * its amount to the right. The creating list sets the row's position, and its Amount and
 * CurrencyPath set the text and icon.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Menus.Guild.Controls
{
    class GuildCheckInRewardItem : Sprite, IFastAccess
    {
        string _currencyPath;
        TextBase tf_amount;
        BitmapBase mc_Icon;
        
        public string Amount
        {
            get
            {
                return tf_amount.Text;
            }
            set
            {
                tf_amount.Text = value;
            }
        }

        /// <summary>
        /// Assigning a path stores it and reloads the icon bitmap right away.
        /// </summary>
        public string CurrencyPath
        {
            get
            {
                return _currencyPath;
            }
            set
            {
                _currencyPath = value;
                mc_Icon.LoadBitmap(_currencyPath);
            }
        }


        public GuildCheckInRewardItem()
        {
            // The icon sits at the row origin at 1.2 scale, and the amount text starts 120 units
            // to its right.
            mc_Icon = new BitmapBase(_loaded.GuildCurrency);
            mc_Icon.Name = "mc_Icon";
            mc_Icon.ScaleX = mc_Icon.ScaleY = 1.2f;
            AddChild(mc_Icon);

            tf_amount = new TextBase();
            tf_amount.Name = "tf_amount";
            tf_amount.X = 120;
            tf_amount.Y = 60;
            tf_amount.FontName = "BebasNeue";
            tf_amount.FontSize = 65;
            tf_amount.TextColor = 0xeaecf6;
            tf_amount.Width = 130;
            tf_amount.Align = TextFormatAlign.LEFT;
            tf_amount.Text = "2";
            AddChild(tf_amount);
        }
    }
}
