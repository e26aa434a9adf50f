// Stand-in for the engine's Flash UI runtime: the top of a display list, with its size, the
// component that owns it and the world it shows.
using System;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class Stage : DisplayObjectContainer
	{
		private float _stageWidth;
		private float _stageHeight;

		public SWFComponent Component { get; private set; }
		public World World { get; set; }

		public event EventHandler StageResized;

		public Stage(SWFComponent component, World world, float width, float height)
		{
			Component = component;
			World = world;
			_stageWidth = width;
			_stageHeight = height;
			Stage = this;
		}

		public int StageWidth => (int)_stageWidth;
		public int StageHeight => (int)_stageHeight;
		public Vector2 StageSize => new Vector2(_stageWidth, _stageHeight);
		public Vector2 Size => StageSize;
		public Rectangle StageRect => new Rectangle(0, 0, _stageWidth, _stageHeight);

		/// <summary>One frame: advances every object on the stage that needs it.</summary>
		public void AdvanceFrame(TimeSpan dt)
		{
			AdvanceTree(this, ref dt);
		}

		private static void AdvanceTree(DisplayObject o, ref TimeSpan dt)
		{
			if (o.NeedsAdvance)
				o.Advance(ref dt);
			if (o is DisplayObjectContainer c)
				foreach (DisplayObject child in c.Children)
					AdvanceTree(child, ref dt);
		}

		public void Resize(float width, float height)
		{
			_stageWidth = width;
			_stageHeight = height;
			StageResized?.Invoke(this, EventArgs.Empty);
		}
	}
}
