// Stand-in for the engine's Flash UI runtime: a text format.
namespace Ixtarex.Engine.UI.Flash.Text
{
	public class TextFormat
	{
		public string FontName { get; set; }
		public int FontSize { get; set; }
		public uint Color { get; set; }
		public TextFormatAlign Align { get; set; }
		public TextFormatVAlign VAlign { get; set; }
		public TextFormatVAlign Valign { get { return VAlign; } set { VAlign = value; } }
		public float Leading { get; set; }
		public bool Bold { get; set; }
		public bool Italic { get; set; }
	}
}
