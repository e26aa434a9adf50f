/*
 * Lays out each line of a text pane as a multiline HTML text field spanning the view bounds'
 * width, styled with the caller-supplied ScrollTextFormat and the pane's style sheet.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Components
{
    /// <summary>
    /// Customizable TextPane, TextFormat to be set
    /// </summary>

    public class ScrollTextBase : TextPane
    {
        /// <summary>
        /// The default TextFormat of the TextPane
        /// </summary>
        public TextFormat ScrollTextFormat { get; set; }

        public ScrollTextBase(ListSettings setting) : base(setting)
        {
        }
        protected override void LineDataHandler(object sender, ListViewItemEventArgs e)
        {

            Textfield textField = (Textfield)e.DisplayItem;
            textField.Name = "Line" + e.ItemIndex;
            textField.X = Setting.ViewBounds.X;
            textField.Width = Setting.ViewBounds.Width;
            // Every line gets this same ScrollTextFormat object, so it has to be set before any
            // lines are laid out.
            TextFormat tf = ScrollTextFormat;
            textField.TextFormat = tf;
            textField.Multiline = true;
            textField.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.Off;
            textField.StyleSheet = StyleSheet;
            textField.HtmlText = Lines[e.ItemIndex];
            // Height is the measured text height plus LineSpacing; for example, a text height of
            // 40 with spacing 8 gives 48.
            textField.Height = textField.TextHeight + LineSpacing;
            e.DisplayItem = textField;
        }
    }
}
