using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// Base of the UI controls: a sprite that can be shown, hidden and anchored to an edge or the
	/// centre of its stage with a padding.
	/// </summary>
	public class Control : Sprite
	{
		/// <summary>The fast-access token lookup the controls' generated code chains to: Control adds no member.</summary>
		protected static int InitFastMap(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => __ne3d4c169e652bd281002979e(fastTokenKey, level);

		public enum VAnchorType
		{
			None,
			Top,
			Bottom,
			Center,
			// Against the top or bottom of the viewport (the stage) as the control's parent sees it.
			TOP_P,
			BOTTOM_P,
			// Padding from the top of the parent (not of the stage).
			Releative,
			TOP = Top,
			BOTTOM = Bottom,
			CENTER = Center
		}

		public enum HAnchorType
		{
			None,
			Left,
			Right,
			Center,
			// Padding as a percentage of the stage's width.
			Percent,
			LEFT = Left,
			RIGHT = Right,
			CENTER = Center
		}

		/// <summary>
		/// The control's box (in its own space) that the anchors place; empty: the control's size
		/// from its origin.
		/// </summary>
		public Rectangle AnchorBounds { get; set; }

		public VAnchorType VAnchor { get; set; }
		public HAnchorType HAnchor { get; set; }
		public float VPadding { get; set; }
		public float HPadding { get; set; }
		public bool Shown => Visible;

		public virtual void Show()
		{
			Visible = true;
		}

		public virtual void Hide()
		{
			Visible = false;
		}

		/// <summary>Places the control against the given edge of the stage, padding away from it.</summary>
		public void Anchor(VAnchorType anchor, float padding = 0f)
		{
			VAnchor = anchor;
			VPadding = padding;
			if (Stage == null)
				return;
			bool bounded = AnchorBounds.Width > 0 || AnchorBounds.Height > 0;
			float top = bounded ? AnchorBounds.Y : 0f, height = bounded ? AnchorBounds.Height : Height;
			switch (anchor)
			{
				case VAnchorType.Top: Y = padding - top; break;
				case VAnchorType.Bottom: Y = Stage.StageHeight - height - padding - top; break;
				case VAnchorType.Center: Y = (Stage.StageHeight - height) * 0.5f + padding - top; break;
				case VAnchorType.TOP_P: Y = ViewportY(0f) + padding - top; break;
				case VAnchorType.BOTTOM_P: Y = ViewportY(Stage.StageHeight) - height - padding - top; break;
				case VAnchorType.Releative: Y = padding - top; break;
			}
		}

		public void Anchor(HAnchorType anchor, float padding = 0f)
		{
			HAnchor = anchor;
			HPadding = padding;
			if (Stage == null)
				return;
			bool bounded = AnchorBounds.Width > 0 || AnchorBounds.Height > 0;
			float left = bounded ? AnchorBounds.X : 0f, width = bounded ? AnchorBounds.Width : Width;
			switch (anchor)
			{
				case HAnchorType.Left: X = padding - left; break;
				case HAnchorType.Right: X = Stage.StageWidth - width - padding - left; break;
				case HAnchorType.Center: X = (Stage.StageWidth - width) * 0.5f + padding - left; break;
				case HAnchorType.Percent: X = Stage.StageWidth * padding / 100f - left; break;
			}
		}

		/// <summary>The stage's height y in the parent's space.</summary>
		private float ViewportY(float y)
		{
			return Parent != null ? Parent.GlobalToLocal(new Vector2(0f, y)).Y : y;
		}

		/// <summary>Takes the control's content box as the bounds the anchors place, and places it again.</summary>
		public void UpdateAnchorBound()
		{
			AnchorBounds = LocalBounds;
			UpdateLayout();
		}

		/// <summary>Places the control again against its anchors (after the stage is resized).</summary>
		public virtual void UpdateLayout()
		{
			Anchor(VAnchor, VPadding);
			Anchor(HAnchor, HPadding);
		}
	}
}
