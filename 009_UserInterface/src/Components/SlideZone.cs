using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Components
{
	/// <summary>
	/// An invisible zone of the given size that takes touches: a drag that begins on it calls
	/// MoveMethod with each move over the stage (how far the touch went since the last one), until
	/// the touch ends.
	/// </summary>
	public class SlideZone : Control
	{
		public Action<Vector2> MoveMethod;

		private Vector2 _lastPos;

		public SlideZone(float width, float height)
		{
			Graphics.BeginFill(0x000000u, 0f);
			Graphics.DrawRect(0, 0, width, height);
			Graphics.EndFill();
			HitRect = new Rectangle(0, 0, width, height);
			TouchBegin += TouchBeginHandler;
			RemovedFromStage += (object sender, EventArgs e) => StopSliding();
		}

		private void TouchBeginHandler(object sender, TouchEventArgs e)
		{
			StopSliding();
			_lastPos = e.StagePos;
			Stage.TouchMove += StageTouchMoveHandler;
			Stage.TouchEnd += StageTouchEndHandler;
		}

		private void StageTouchMoveHandler(object sender, TouchEventArgs e)
		{
			Vector2 delta = e.StagePos - _lastPos;
			_lastPos = e.StagePos;
			MoveMethod?.Invoke(delta);
		}

		private void StageTouchEndHandler(object sender, TouchEventArgs e)
		{
			StopSliding();
		}

		private void StopSliding()
		{
			if (Stage == null)
				return;
			Stage.TouchMove -= StageTouchMoveHandler;
			Stage.TouchEnd -= StageTouchEndHandler;
		}
	}
}
