using Ixtarex.Engine.UI.Flash.Display;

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
			LEFT = Left,
			RIGHT = Right,
			CENTER = Center
		}

		public VAnchorType VAnchor { get; protected set; }
		public HAnchorType HAnchor { get; protected set; }
		public float VPadding { get; protected set; }
		public float HPadding { get; protected set; }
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
			switch (anchor)
			{
				case VAnchorType.Top: Y = padding; break;
				case VAnchorType.Bottom: Y = Stage.StageHeight - Height - padding; break;
				case VAnchorType.Center: Y = (Stage.StageHeight - Height) * 0.5f + padding; break;
			}
		}

		public void Anchor(HAnchorType anchor, float padding = 0f)
		{
			HAnchor = anchor;
			HPadding = padding;
			if (Stage == null)
				return;
			switch (anchor)
			{
				case HAnchorType.Left: X = padding; break;
				case HAnchorType.Right: X = Stage.StageWidth - Width - padding; break;
				case HAnchorType.Center: X = (Stage.StageWidth - Width) * 0.5f + padding; break;
			}
		}

		/// <summary>Places the control again against its anchors (after the stage is resized).</summary>
		public virtual void UpdateLayout()
		{
			Anchor(VAnchor, VPadding);
			Anchor(HAnchor, HPadding);
		}
	}
}
