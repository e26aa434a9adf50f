// Stand-in for the engine's debug overlay: texts shown on screen for debugging (nothing is drawn).
namespace Ixtarex.Engine
{
	public class DebugDisplayComponent : Component
	{
		public static bool ShowDebugDisplayTexts { get; set; }

		readonly System.Collections.Generic.Dictionary<int, string> texts = new System.Collections.Generic.Dictionary<int, string>();
		int nextTextId;

		// The texts shown on screen, by id (nothing is drawn: they are kept).
		public System.Collections.Generic.IReadOnlyDictionary<int, string> Texts => texts;

		public int CreateText(string text)
		{
			texts[nextTextId] = text;
			return nextTextId++;
		}

		// Place, scale, alignment and colour only matter to the drawing.
		public int CreateText(string text, int x, int y, double scale, UI.Flash.Text.TextFormatAlign align, UI.Flash.Text.TextFormatVAlign valign, int color, int layer)
		{
			return CreateText(text);
		}

		public void SetText(int id, string text)
		{
			if (texts.ContainsKey(id))
				texts[id] = text;
		}

		public void DeleteText(int id)
		{
			texts.Remove(id);
		}
	}
}
