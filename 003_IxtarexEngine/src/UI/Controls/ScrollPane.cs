/*
 * Scrolls a content sprite by dragging. A touch that begins on the pane hooks move and end
 * handlers on the stage, so the drag keeps working when the finger leaves the pane, and the
 * captured touch end unhooks them. Each move shifts the content by the stage-space distance since
 * the last move. MoveBy clamps the content to Bounds and raises Change only when the position
 * really changes.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// A pane whose content follows a drag that began on it, kept inside the bounds sprite on the
	/// axes it scrolls.
	/// </summary>
	public class ScrollPane : Control
	{
		public delegate void ScrollPaneChangeHandler(object sender);

		private Vector2 lastPos;

		public ScrollPaneChangeHandler Change;

		public Sprite Content { get; set; }
		public Sprite Bounds { get; set; }
		public bool ScrollHorizontally { get; set; } = true;
		public bool ScrollVertically { get; set; } = true;
		public float ThrowMultiplier { get; set; } = 1f;

		public ScrollPane()
		{
			Content = new Sprite();
			Content.Name = "mc_content";
			AddChild(Content);
			TouchBegin += TouchBeginHandler;
		}

		protected virtual void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			lastPos = touchEvent.StagePos;
			// Added anew on each touch begin; StageTouchEndHandler removes both handlers.
			Stage.TouchMove += StageTouchMoveHandler;
			Stage.CaptureTouchEnd += StageTouchEndHandler;
		}

		protected virtual void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
		{
			MoveBy(touchEvent.StagePos - lastPos);
			lastPos = touchEvent.StagePos;
		}

		protected virtual void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Stage.TouchMove -= StageTouchMoveHandler;
			Stage.CaptureTouchEnd -= StageTouchEndHandler;
		}

		/// <summary>Moves the content; with bounds, it stops where its edge meets the bounds' edge.</summary>
		public void MoveBy(Vector2 delta)
		{
			float x = Content.X + (ScrollHorizontally ? delta.X : 0);
			float y = Content.Y + (ScrollVertically ? delta.Y : 0);
			if (Bounds != null)
			{
				// The bounds are measured in the pane's own space and compared with the content's
				// local bounds.
				var view = Bounds.GetBounds(this);
				var content = Content.UpdateLocalBounds();
				// Example: view 0 to 300 wide, content local bounds 0 to 500: x stays between -200
				// and 0.
				x = System.Math.Min(view.Left - content.Left, System.Math.Max(view.Right - content.Right, x));
				y = System.Math.Min(view.Top - content.Top, System.Math.Max(view.Bottom - content.Bottom, y));
				// Content that fits within the view on an axis does not move along it.
				if (content.Width <= view.Width) x = Content.X;
				if (content.Height <= view.Height) y = Content.Y;
			}
			if (x == Content.X && y == Content.Y)
				return;
			Content.X = x;
			Content.Y = y;
			Change?.Invoke(this);
		}
	}
}
