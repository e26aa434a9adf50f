using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.Setting.Controls
{
    /// <summary>
    /// A message of a customer care ticket: its text and when it was sent.
    /// </summary>
    public class CustomerCareMessageItem : Sprite
    {
        private readonly TextBase tf_message;
        private readonly TextBase tf_time;

        public CustomerCareMessageItem()
        {
            tf_time = new TextBase();
            tf_time.Name = "tf_time";
            tf_time.Width = 1400;
            tf_time.FontName = "Roboto";
            tf_time.FontSize = 28;
            tf_time.TextColor = 0x9698F4u;
            AddChild(tf_time);

            tf_message = new TextBase();
            tf_message.Name = "tf_message";
            tf_message.Y = 40;
            tf_message.Width = 1400;
            tf_message.FontName = "Roboto";
            tf_message.FontSize = 35;
            tf_message.TextColor = 0xEAECF6u;
            tf_message.Multiline = true;
            AddChild(tf_message);
        }

        /// <summary>
        /// Shows the message; no message empties the row (the list's last, spare row).
        /// </summary>
        public void SetData(CustomerCareMessageVO message, RootManager root)
        {
            tf_message.Text = message?.MessageContent ?? "";
            tf_time.Text = message?.Time.ToString("g") ?? "";
        }
    }
}
