/*
 * Plays frames cut from one sprite-sheet bitmap by painting a single cell onto a child canvas with
 * an offset bitmap fill. A tween on this object serves as a ticker: each update calls OnUpdate,
 * which steps the frame index and redraws through the CurrentFrame setter. Play, GoToAndStop and
 * removal from the stage all kill the running tween first, so only one ticker is held at a time.
 */
using System;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine;

namespace UserInterface.Controls.CommonMisc
{
	public class SpriteSheetAnimation : Sprite
	{
		private int _timeInterval = 30;
		private ITween tween;
		private BitmapBase _bitmap;
		private Sprite mc_canvas;

		private float cellWidth;
		private float cellHeight;

		private int _currentFrame = 0;
		public int CurrentFrame
		{
			get { return _currentFrame; }
			set
			{
				_currentFrame = value;
				DrawFrame(_currentFrame);
			}
		}
		private int _rows;
		private int _cols;
		private int _maxFrame;//row * cols - 1;

		public SpriteSheetAnimation(string sheetPath, int cols, int rows, int timeInterval = 30, bool useYoyo = false)
		{
			mc_canvas = new Sprite();
			mc_canvas.Name = "mc_canvas";
			AddChild(mc_canvas);

			this._rows = cols;
			this._cols = rows;
			this._timeInterval = timeInterval;
			this._useYoyo = useYoyo;
			this._bitmap = new BitmapBase(sheetPath);
			this.cellWidth = _bitmap.Width / cols;
			this.cellHeight = _bitmap.Height / rows;

			// Frames are numbered row by row from 0, so a 4 by 2 sheet gives frames 0 to 7.
			this._maxFrame = cols * rows - 1;
			DrawFrame(0);

			RemovedFromStage += RemovedFromStageHandler;

		}

		~SpriteSheetAnimation()
		{
			RemovedFromStageHandler(null, null);
		}

		private int _factor = 1;
		private bool _useYoyo = false;

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			RemovedFromStage -= RemovedFromStageHandler;
			Stop();
		}

		public void GoToAndStop(int frame)
		{
			Stop();
			// Out-of-range frames are clamped, so on that sheet 10 becomes 7 and -2 becomes 0.
			if (frame > _maxFrame)
			{
				frame = _maxFrame;
			}
			else if (frame < 0)
			{
				frame = 0;
			}
			CurrentFrame = frame;
		}
		public void GoToAndPlay(int frame)
		{
			if (frame > _maxFrame)
			{
				frame = _maxFrame;
			}
			else if (frame < 0)
			{
				frame = 0;
			}
			_currentFrame = frame;
			Play();
		}

		public void Play()
		{
			Stop();
			tween = TweenLite.To(this, _timeInterval, new TweenLiteArgs(onUpdate: OnUpdate, ease: Linear.EaseNone));
		}

		private void OnUpdate(ITween tween, object param)
		{
			if (_useYoyo)
			{
				// Draws the current frame before stepping. At either end it only flips direction
				// and returns, so end frames show for two updates, e.g. 0,1,2,3,3,2,1,0,0,1 for
				// four frames.
				CurrentFrame = _currentFrame;
				if (_currentFrame == _maxFrame && _factor == 1)
				{
					_factor = -1;
					return;
				}
				if (_currentFrame == 0 && _factor == -1)
				{
					_factor = 1;
					return;
				}
				_currentFrame = _currentFrame + _factor;
			}
			else
			{
				if (_currentFrame == _maxFrame)
				{
					CurrentFrame = 0;
				}
				else
				{
					CurrentFrame = _currentFrame + _factor;
				}
			}
			
		}

		public void Stop()
		{
			if (tween != null)
			{
				tween.Kill();
				tween = null;
			}
		}

		//draw specific column,row
		private void DrawFrame(int frame)
		{
			// _rows holds the cols argument, so this divides by the column count: frame 6 on a
			// 4-column sheet gives pageRow 1 and frameInPage 2, shifting the fill left two cells
			// and up one.
			int pageRow = (int)Math.Floor(frame / (float)_rows);
			int frameInPage = frame % _rows;

			Graphics graphics = mc_canvas.Graphics;
			graphics.Clear();
			graphics.BeginBitmapFill(_bitmap.Bitmap.BitmapData, Matrix.TranslationMatrix(new Vector3(-cellWidth * frameInPage, -cellHeight * pageRow, 0)), false);
			graphics.DrawRect(0, 0, cellWidth, cellHeight);
			graphics.EndFill();
		}

		public void Center()
		{
			mc_canvas.X = cellWidth * -0.5f;
			mc_canvas.Y = cellHeight * -0.5f;
		}
	}
}
