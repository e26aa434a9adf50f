/*
 * Shows a debug label over a filled rectangle sized to the text field. Setting Text or
 * BackgroundColor redraws the rectangle at once; TextColor only passes through to the field.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.Debug.DebugDisplayContainer
{
    /// <summary>
    /// One debug text on screen: a label on a coloured background that fits the text.
    /// </summary>
    public class DebugDisplayText : Sprite
    {
        private readonly TextBase tf_text;
        private uint _backgroundColor;

        public uint BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                _backgroundColor = value;
                DrawBackground();
            }
        }

        public uint TextColor
        {
            get { return tf_text.TextColor; }
            // No redraw here, because the rectangle does not depend on the text colour.
            set { tf_text.TextColor = value; }
        }

        public string Text
        {
            get { return tf_text.Text; }
            set
            {
                tf_text.Text = value;
                DrawBackground();
            }
        }

        public DebugDisplayText()
        {
            tf_text = new TextBase();
            tf_text.Name = "tf_text";
            tf_text.UseDefaultShadow = false;
            AddChild(tf_text);
        }

        private void DrawBackground()
        {
            // Clearing first keeps old rectangles from piling up. The new one takes the field's
            // width and height at the moment Text or the colour is set.
            Graphics.Clear();
            Graphics.BeginFill(_backgroundColor);
            Graphics.DrawRect(0, 0, tf_text.Width, tf_text.Height);
            Graphics.EndFill();
        }
    }
}
