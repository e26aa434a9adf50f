/*
 * Builds a world map tab button that layers a separator, a selected-state bitmap, a glow and a
 * label inside the base content, with an icon placed outside it to the left. IsSelected drives the
 * selected look and also turns off mouse input on the chosen tab, so it cannot be clicked again.
 * The layout size is fixed by UpdateLocalBounds instead of being measured from the children.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
    public class WorldMapTabButton : ButtonBase
    {
        private Sprite mc_icon;
        private BitmapBase mc_selected;
        private BitmapBase mc_glow;

        public Sprite Icon
        {
            get { return mc_icon; }
            set { mc_icon = value; }
        }

        public bool IsSelected
        {
            // Selection state is read back from the selected bitmap's visibility, which only the
            // setter changes after construction.
            get { return this.mc_selected.Visible; }
            set 
            {
                // Selecting turns off mouse input and shows both the glow and the selected bitmap.
                // The label switches between two colours, and the unselected one matches the
                // constructor's initial colour.
                MouseEnabled = !value;
                mc_glow.Visible = mc_selected.Visible = value;
                Textfield.TextColor = (uint)(value ? 15396086 : 10600446);
            }
        }

        public WorldMapTabButton(string iconPath)
        {
            // create separator
            BitmapBase mc_separator = new BitmapBase(UserInterface.Assets.commonMisc.tab_separator);
            mc_separator.Name = "mc_separator";
            mc_content.AddChild(mc_separator);

            // create selected tab
            mc_selected = new BitmapBase(UserInterface.Assets.commonMisc.tab_selected);
            mc_selected.Name = "mc_selectedIcon";
            mc_content.AddChild(mc_selected);

            // create separator's glow
            mc_glow = new BitmapBase(UserInterface.Assets.commonMisc.tab_separator_glow);
            mc_glow.Name = "mc_icon";
            mc_glow.X = -20;
            mc_glow.Y = -22;
            mc_content.AddChild(mc_glow);

            // create text field
            Textfield.Name = "tf_label";
            Textfield.X = 34;
            // The label is inset 34 pixels and made 68 narrower than the separator, which leaves
            // equal side margins. It sits at the separator's half height, raised by 2.
            Textfield.Y = mc_separator.Height * 0.5f - 2;
            Textfield.Align = TextFormatAlign.Left;
            Textfield.Width = mc_separator.Width - 68;
            Textfield.FontName = "BebasNeue";
            Textfield.FontSize = 40;
            Textfield.TextColor = 10600446u;
            Textfield.UseDefaultShadow = false;
            Textfield.IsUpperCase = true;
            mc_content.AddChild(Textfield);

            // create icon
            this.mc_icon = new UserInterface.Components.BitmapBase(iconPath);
            this.mc_icon.Name = "mc_icon";
            // A negative X equal to its own width puts the icon just left of the button, outside
            // mc_content.
            this.mc_icon.X = - this.mc_icon.Width;
            base.AddChild(this.mc_icon);
            this.AnimationEnabled = false;

            // Applies the unselected state through the setter so mouse input, visibility and
            // colour all start out consistent.
            this.IsSelected = false;
        }

        public override Rectangle UpdateLocalBounds()
        {
            // Fixed 300 by 106 bounds whatever the children measure, including the icon drawn at
            // negative X.
            return new Rectangle(0f, 0f, 300f, 106f);
        }
    }
}
