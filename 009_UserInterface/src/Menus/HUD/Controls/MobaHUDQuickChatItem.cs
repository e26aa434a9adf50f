/*
 * Draws one quick-chat row: a 400x50 rectangle with a left-aligned Roboto text field on top.
 * RefreshData passes the entry's StringId to the field's StringID property rather than setting
 * literal Text.
 */
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Utilities;
using Game;
using static Game.MOBADataComponent;
using Ixtarex.Aspects;

namespace UserInterface.Menus.HUD.Controls
{
    [FastAccess]
    internal class MobaHUDQuickChatItem : Sprite
    {
        private Sprite mc_background;
        private TextBase tf_message;

        public MobaHUDQuickChatItem()
        {
            mc_background = Draw.DrawRectangle(0, 0, 400, 50, 0xff0000, null);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            tf_message = new TextBase();
            tf_message.Name = "tf_message";
            tf_message.TextColor = 0xeaecf6;
            tf_message.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            tf_message.FontName = "Roboto";
            tf_message.FontSize = 30;
            tf_message.Width = 500;
            // At X 10 with width 500, the field reaches x 510, which is past the right edge of the
            // 400-wide background.
            tf_message.X = 10;
            tf_message.Y = 25;
            AddChild(tf_message);
        }

        public void RefreshData(MobaQuickChat quickChat)
        {
            // The row keeps no reference to the entry; only its StringId is copied into the field.
            tf_message.StringID = quickChat.StringId;
        }
    }
}
