// Stand-in for the engine's debug overlay: texts shown on screen for debugging (nothing is drawn).
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class DebugDisplayComponent : Component
	{
		public static bool ShowDebugDisplayTexts { get; set; }

		/// <summary>A text of the overlay: its id, place, scale and string.</summary>
		public class TextInfo
		{
			public int Id { get; set; }
			public int X { get; set; }
			public int Y { get; set; }
			public float Scale { get; set; } = 1f;
			public string Text { get; set; }
		}

		readonly Dictionary<int, TextInfo> texts = new Dictionary<int, TextInfo>();
		int nextTextId;

		/// <summary>Told when a text is made, changed or deleted (with its id).</summary>
		public event Action<DebugDisplayComponent, int> OnTextModified;

		// The texts shown on screen, by id (nothing is drawn: they are kept).
		public IReadOnlyDictionary<int, string> Texts
		{
			get
			{
				var byId = new Dictionary<int, string>();
				foreach (var pair in texts)
					byId[pair.Key] = pair.Value.Text;
				return byId;
			}
		}

		public IEnumerable<TextInfo> GetDebugTexts() => texts.Values;

		public int CreateText(string text)
		{
			return CreateText(text, 0, 0, 1.0, UI.Flash.Text.TextFormatAlign.Left, UI.Flash.Text.TextFormatVAlign.Top, 0, 0);
		}

		// Alignment, colour and layer only matter to the drawing.
		public int CreateText(string text, int x, int y, double scale, UI.Flash.Text.TextFormatAlign align, UI.Flash.Text.TextFormatVAlign valign, int color, int layer)
		{
			int id = nextTextId++;
			texts[id] = new TextInfo { Id = id, X = x, Y = y, Scale = (float)scale, Text = text };
			OnTextModified?.Invoke(this, id);
			return id;
		}

		public void SetText(int id, string text)
		{
			if (texts.TryGetValue(id, out TextInfo info))
			{
				info.Text = text;
				OnTextModified?.Invoke(this, id);
			}
		}

		public void DeleteText(int id)
		{
			if (texts.Remove(id))
				OnTextModified?.Invoke(this, id);
		}
	}
}
