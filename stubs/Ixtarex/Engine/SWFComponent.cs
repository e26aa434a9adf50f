// Stand-in for the engine runtime: the component that holds a Flash stage and its UI root, and
// runs a frame of the UI (its tweens and display list) on each update.
using System;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine
{
	public class SWFComponent : Component
	{
		public static float GlobalFontScale { get; set; } = 1f;

		private readonly World world;
		private Stage stage;

		public float Width { get; set; } = 2048f;
		public float Height { get; set; } = 1536f;
		public new World World => base.World ?? world;
		public Stage Stage => stage ?? (stage = new Stage(this, World, Width, Height));
		public float FontScale { get; set; } = 1f;
		public float FontMaxScale { get; set; } = 1f;
		public bool MultiTouch { get; set; } = true;
		// How many bitmaps the renderer keeps as textures (no renderer here: it is only kept).
		public int BitmapTextureCacheSize { get; set; }
		public float CameraDistance { get; set; } = 1000f;

		public event EventHandler RootCreated;
		public event EventHandler RootDestroyed;

		public SWFComponent()
		{
			UpdateOnPause = true;    // the menus run while the game is paused
		}

		public SWFComponent(World world, float width, float height) : this()
		{
			this.world = world;
			Width = width;
			Height = height;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			Update(TimeSpan.FromSeconds(World.DeltaTime.Seconds));
		}

		/// <summary>One frame of the UI: the tweens, then the display list.</summary>
		public void Update(TimeSpan dt)
		{
			Ixtarex.Engine.UI.Animation.Tween.UpdateAll((float)dt.TotalMilliseconds);
			Ticker.Instance.OnTick();
			Stage.AdvanceFrame(dt);
		}

		/// <summary>Puts the UI root on the stage, under the name Flash gives a movie's root ("root"), where it starts itself.</summary>
		public void SetRoot(DisplayObject root)
		{
			root.Name = "root";
			Stage.AddChild(root);
			RootCreated?.Invoke(this, EventArgs.Empty);
		}

		public void RemoveRoot(DisplayObject root)
		{
			Stage.RemoveChild(root);
			RootDestroyed?.Invoke(this, EventArgs.Empty);
		}
	}
}
