// Stand-in for the engine's Flash UI runtime: a text field. Text is measured with a fixed
// glyph size (no fonts are loaded): each character is half the font size wide.
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;

namespace Ixtarex.Engine.UI.Flash.Text
{
	public class Textfield : InteractiveObject
	{
		public delegate void TextChangedDelegate(object sender, EventArgs e);

		private string _text = "";

		public event TextChangedDelegate TextChanged;
		public event FocusEventHandler FocusIn;
		public event FocusEventHandler FocusOut;

		public TextFormat TextFormat { get; set; } = new TextFormat { FontSize = 12 };
		public StyleSheet StyleSheet { get; set; }
		public bool Multiline { get; set; }
		public AntiSpillType AntiSpillType { get; set; }
		public TextfieldType TextfieldType { get; set; }
		public int MaxChars { get; set; }
		public int MaxLines { get; set; }
		public string Restrict { get; set; }
		public bool UseDefaultShadow { get; set; }
		public bool SupportsEmbeddedImage { get; set; } = true;

		public string FontName { get { return TextFormat.FontName; } set { TextFormat.FontName = value; } }
		public int FontSize { get { return TextFormat.FontSize; } set { TextFormat.FontSize = value; } }
		public uint TextColor { get { return TextFormat.Color; } set { TextFormat.Color = value; } }
		public TextFormatAlign Align { get { return TextFormat.Align; } set { TextFormat.Align = value; } }
		public TextFormatVAlign VAlign { get { return TextFormat.VAlign; } set { TextFormat.VAlign = value; } }
		public float Leading { get { return TextFormat.Leading; } set { TextFormat.Leading = value; } }

		public virtual string Text
		{
			get { return _text; }
			set
			{
				string text = value ?? "";
				if (text == _text)
					return;
				_text = text;
				TextChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>HTML text; the tags are kept out of the measured text.</summary>
		public virtual string HtmlText
		{
			get { return _text; }
			set { Text = System.Text.RegularExpressions.Regex.Replace(value ?? "", "<[^>]*>", ""); }
		}

		/// <summary>The text without markup; setting it sets the text as it is.</summary>
		public string PlainText
		{
			get { return Text; }
			set { Text = value; }
		}

		public int NumLines => Text.Length == 0 ? 0 : Text.Split('\n').Length;

		public float TextWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in Text.Split('\n'))
					longest = System.Math.Max(longest, line.Length);
				return longest * FontSize * 0.5f;
			}
		}

		public float TextHeight => NumLines * (FontSize + Leading);

		public void DispatchFocusIn(FocusEventArgs e)
		{
			FocusIn?.Invoke(this, e);
		}

		public void DispatchFocusOut(FocusEventArgs e)
		{
			FocusOut?.Invoke(this, e);
		}
	}
}
