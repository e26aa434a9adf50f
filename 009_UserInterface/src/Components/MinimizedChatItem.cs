/*
 * Control that shows one collapsed chat line as two text fields: a username on the left and the
 * message to its right. The constructor builds both fields and adds them as children. Username and
 * Message read and write each field's Text directly, so the fields are never null after
 * construction.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Components
{
	public class MinimizedChatItem : Control
	{
        public string Username
        {
            get
            {
				return this.tf_username.Text;

            } set
            {
				this.tf_username.Text = value;

            }
        }

		public string Message
		{
			get
			{
				return this.tf_message.Text;

			}
			set
			{
				this.tf_message.Text = value;

			}
		}

        public MinimizedChatItem()
        {
			// The message field is added first, so the username field, added later, sits above it
			// in child order.
			this.tf_message = new TextBase();
			this.tf_message.Name = "tf_message";
			this.tf_message.X = 166f;
			this.tf_message.FontSize = 24;
			this.tf_message.FontName = "Roboto";
			this.tf_message.TextColor = 15396086U;

            this.tf_message.Width = 1850f;
            this.tf_message.Align = TextFormatAlign.Left;
            base.AddChild(this.tf_message);

            this.tf_username = new TextBase();
            this.tf_username.Name = "tf_username";
            // The username spans X 17 to 152 (17 + 135), leaving a gap before the message starts
            // at X 166.
            this.tf_username.X = 17f;
            this.tf_username.FontSize = 26;
            this.tf_username.FontName = "Roboto-Bold";
            this.tf_username.TextColor = 15396086U;

            this.tf_username.Width = 135f;
            this.tf_username.Align = TextFormatAlign.Center;
            // The username is shown upper-case and centred in its narrow column.
            this.tf_username.IsUpperCase = true;
            base.AddChild(this.tf_username);

        }



		private TextBase tf_username;
		private TextBase tf_message;

	}
}
