// Stand-in for the engine runtime: the component that holds a Flash stage and its UI root.
using System;
using System.Threading;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine
{
	public class SWFComponent
	{
		public static float GlobalFontScale { get; set; } = 1f;

		public Stage Stage { get; private set; }
		public World World { get; private set; }
		public float FontScale { get; set; } = 1f;
		public float FontMaxScale { get; set; } = 1f;
		public bool MultiTouch { get; set; } = true;
		public float CameraDistance { get; set; } = 1000f;
		public CancellationToken CancellationToken => _cancellation.Token;

		private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

		public event EventHandler RootCreated;
		public event EventHandler RootDestroyed;

		public SWFComponent(World world, float width, float height)
		{
			World = world;
			Stage = new Stage(this, world, width, height);
		}

		/// <summary>One frame of the UI: the tweens, then the display list.</summary>
		public void Update(TimeSpan dt)
		{
			Ixtarex.Engine.UI.Animation.Tween.UpdateAll((float)dt.TotalMilliseconds);
			Stage.AdvanceFrame(dt);
		}

		/// <summary>Puts the UI root on the stage, where it starts itself.</summary>
		public void SetRoot(DisplayObject root)
		{
			Stage.AddChild(root);
			RootCreated?.Invoke(this, EventArgs.Empty);
		}

		public void RemoveRoot(DisplayObject root)
		{
			_cancellation.Cancel();
			Stage.RemoveChild(root);
			RootDestroyed?.Invoke(this, EventArgs.Empty);
		}
	}
}
