/*
 * Lays out each line of a text pane as a multiline HTML text field spanning the view bounds'
 * width, in a fixed style: Roboto at size 30, colour 0xEAECF6, leading 12, aligned by
 * DefaultAlign.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Components
{
    /// <summary>
    /// Customizable TextPane default : font size=30, color=EAECF6
    /// </summary>
    public class TextPaneBase : TextPane
    {
        /// <summary>
        /// Read each time a line is laid out, so a change only affects lines laid out afterwards.
        /// </summary>
        public TextFormatAlign DefaultAlign = TextFormatAlign.Center;
        /// <summary>
        /// Generic TextPane
        /// </summary>
        public TextPaneBase(ListSettings setting) : base(setting)
        {
        }

        protected override void LineDataHandler(object sender, ListViewItemEventArgs e)
        {
            Textfield textField = (Textfield)e.DisplayItem;
            textField.Name = "Line" + e.ItemIndex;
            textField.X = Setting.ViewBounds.X;
            textField.Width = Setting.ViewBounds.Width;
            // A new TextFormat is built per line, so no two lines share one format object.
            TextFormat tf = new TextFormat();
            tf.FontName = "Roboto";
            tf.FontSize = 30;
            tf.Align = DefaultAlign;
            tf.Color = 0xEAECF6;
            tf.Leading = 12;
            textField.TextFormat = tf;
            textField.Multiline = true;
            textField.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.NoClipCenter;
            textField.StyleSheet = StyleSheet;
            textField.HtmlText = Lines[e.ItemIndex];
            // Text height plus LineSpacing sets each line's height, which is what spaces the lines
            // apart.
            textField.Height = textField.TextHeight + LineSpacing;
            e.DisplayItem = textField;          
        }
    }
}
