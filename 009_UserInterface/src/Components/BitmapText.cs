using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Components
{
	/// <summary>
	/// A text drawn with one of the bitmap fonts (combat numbers, combos), sized by its text: each
	/// glyph is as high as the font size and about half as wide. A size set by hand wins.
	/// </summary>
	public class BitmapText : Sprite
	{
		private const float GlyphWidthRatio = 0.55f;

		private float? _width, _height;

		public BitmapFont FontName { get; set; }

		public int FontSize { get; set; } = 20;

		public string Text { get; set; } = "";

		public TextFormatAlign Align { get; set; } = TextFormatAlign.Left;

		public TextFormatVAlign VAlign { get; set; } = TextFormatVAlign.Top;

		public float TextWidth => (Text?.Length ?? 0) * FontSize * GlyphWidthRatio;

		public float TextHeight => string.IsNullOrEmpty(Text) ? 0f : FontSize;

		public override float Width
		{
			get { return (_width ?? TextWidth) * ScaleX; }
			set { _width = value / (ScaleX == 0 ? 1 : ScaleX); }
		}

		public override float Height
		{
			get { return (_height ?? TextHeight) * ScaleY; }
			set { _height = value / (ScaleY == 0 ? 1 : ScaleY); }
		}
	}
}
