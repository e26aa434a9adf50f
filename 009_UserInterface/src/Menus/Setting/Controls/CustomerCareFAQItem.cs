/*
 * Shows one customer care FAQ entry: a light single-line title with a multi-line description 60
 * units under it, both set by string ID.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.Setting.Controls
{
    /// <summary>
    /// A question of the customer care's FAQ with its answer under it.
    /// </summary>
    public class CustomerCareFAQItem : Sprite
    {
        private readonly TextBase tf_title;
        private readonly TextBase tf_description;

        public string TitleStrId
        {
            get { return tf_title.StringID; }
            set { tf_title.StringID = value; }
        }

        public string DescriptionStrId
        {
            get { return tf_description.StringID; }
            set { tf_description.StringID = value; }
        }

        public CustomerCareFAQItem()
        {
            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.Width = 1500;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 45;
            // The title is light and the description is tinted, to tell question from answer.
            tf_title.TextColor = 0xEAECF6u;
            AddChild(tf_title);

            tf_description = new TextBase();
            tf_description.Name = "tf_description";
            tf_description.Y = 60;
            tf_description.Width = 1500;
            tf_description.FontName = "Roboto";
            tf_description.FontSize = 35;
            tf_description.TextColor = 0x9698F4u;
            // Only the description wraps, as answers run longer than the 1500-unit width.
            tf_description.Multiline = true;
            AddChild(tf_description);
        }
    }
}
