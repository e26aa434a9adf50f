/*
 * Draws one row of the customer care ticket history. The constructor lays out the background, an
 * icon holder, the title, the date and a hidden red square. SetData fills them from an issue or
 * blanks them for null. Because of that, a row can be reused for another ticket without leftovers.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.Setting.Controls
{
    /// <summary>
    /// A ticket of the customer care's history: its status icon (pending or resolved), title and
    /// date, with a red dot while it holds a message not read yet.
    /// </summary>
    public class CustomerCareTicketItem : Sprite
    {
        private readonly BitmapBase mc_background;
        private readonly Sprite mc_iconHolder;
        private readonly TextBase tf_title;
        private readonly TextBase tf_date;
        private readonly Sprite mc_redDot;

        /// <summary>
        /// Reads and writes the red square's visibility directly.
        /// </summary>
        public bool ShowRedDot
        {
            get { return mc_redDot.Visible; }
            set { mc_redDot.Visible = value; }
        }

        public CustomerCareTicketItem()
        {
            mc_background = new BitmapBase(menuSettings.customareCare_button);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            mc_iconHolder = new Sprite();
            mc_iconHolder.Name = "mc_iconHolder";
            mc_iconHolder.X = 20;
            mc_iconHolder.Y = 20;
            AddChild(mc_iconHolder);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.X = 120;
            tf_title.Y = 15;
            tf_title.Width = 900;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 45;
            tf_title.TextColor = 0xEAECF6u;
            AddChild(tf_title);

            tf_date = new TextBase();
            tf_date.Name = "tf_date";
            tf_date.X = 120;
            tf_date.Y = 70;
            tf_date.Width = 900;
            tf_date.FontName = "Roboto";
            tf_date.FontSize = 30;
            tf_date.TextColor = 0x9698F4u;
            AddChild(tf_date);

            // A 20 by 20 red square drawn at the row's top-left corner.
            mc_redDot = new Sprite();
            mc_redDot.Name = "mc_redDot";
            mc_redDot.Graphics.BeginFill(0xFF0000u);
            mc_redDot.Graphics.DrawRect(0, 0, 20, 20);
            mc_redDot.Graphics.EndFill();
            // Hidden until SetData finds an unread issue.
            mc_redDot.Visible = false;
            AddChild(mc_redDot);
        }

        /// <summary>
        /// Shows the ticket; no ticket empties the row.
        /// </summary>
        public void SetData(CustomerCareIssueVO issue, RootManager root)
        {
            // Old icons are removed first, so a reused row never stacks two icons.
            mc_iconHolder.RemoveAllChildren();
            tf_title.Text = issue?.Title ?? "";
            // "g" formats the issue's date and time as short date plus short time in the current
            // culture.
            tf_date.Text = issue?.DateTime.ToString("g") ?? "";
            // A null issue always hides the dot.
            ShowRedDot = issue != null && !issue.Read;
            if (issue != null)
            {
                mc_iconHolder.AddChild(new BitmapBase(issue.GetIcon()));
            }
        }
    }
}
