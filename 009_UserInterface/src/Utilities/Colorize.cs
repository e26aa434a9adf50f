using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Utilities
{
	/// <summary>
	/// Colour changes of display objects: a tint (percent of the colour mixed in), a brightness
	/// (percent added), and brightness, contrast and saturation through a colour matrix (1 changes
	/// nothing; desaturating is a saturation of 0).
	/// </summary>
	public static class Colorize
	{
		public static void Tint(DisplayObject target, uint color, float percent = 100f)
		{
			if (target == null)
				return;
			float p = percent / 100f;
			target.ColorTransform = new ColorTransform(
				new Vector2(1f - p, ((color >> 16) & 0xFF) / 255f * p),
				new Vector2(1f - p, ((color >> 8) & 0xFF) / 255f * p),
				new Vector2(1f - p, (color & 0xFF) / 255f * p),
				new Vector2(1f, 0f));
		}

		public static void Brightness(DisplayObject target, float percent)
		{
			if (target == null)
				return;
			float p = percent / 100f;
			target.ColorTransform = new ColorTransform(new Vector2(1f, p), new Vector2(1f, p), new Vector2(1f, p), new Vector2(1f, 0f));
		}

		public static void Desaturate(DisplayObject target)
		{
			SetColorMatrix(target, 1f, 1f, 0f);
		}

		/// <summary>Puts the colour matrix on the target, in place of the one it had.</summary>
		public static void SetColorMatrix(DisplayObject target, float brightness, float contrast, float saturation)
		{
			if (target == null)
				return;
			var filters = new List<Filter>();
			foreach (Filter f in target.Filters ?? new Filter[0])
				if (!(f is ColorMatrixFilter))
					filters.Add(f);
			filters.Add(new ColorMatrixFilter(brightness, contrast, saturation));
			target.Filters = filters.ToArray();
		}
	}
}
