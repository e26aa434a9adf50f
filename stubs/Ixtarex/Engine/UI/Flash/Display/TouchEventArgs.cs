// Stand-in for the engine's Flash UI runtime: a touch (or mouse) event on the display list.
using Ixtarex.Engine.UI.Flash.Events;
namespace Ixtarex.Engine.UI.Flash.Display
{
	public class TouchEventArgs : Event
	{
		public enum TouchType
		{
			Begin,
			End,
			Move,
			Over,
			Out,
			Tap,
			Hold,
			TouchEnd,
			TouchOut,
			TOUCH_END,
			TOUCH_OUT,
			TOUCH_TAP,
			MOUSE_IN,
			MOUSE_OUT,
			CANCEL,
			STAGE,
			TIME_OUT,
			EVT_TOUCH_RELEASE_CAPTURE
		}

		/// <summary>The display object touched.</summary>
		public new DisplayObject Target
		{
			get { return base.Target as DisplayObject; }
			set { base.Target = value; }
		}

		public TouchType Type { get; private set; }
		public bool Movable { get; private set; }
		public int TouchId { get; private set; }
		public int TouchID => TouchId;
		public bool Capture { get; set; }
		public Vector2 StagePos { get; set; }
		public Vector2 LocalPos { get; set; }
		public object Param { get; set; }

		public TouchEventArgs(TouchType type, bool movable = true, bool bubbles = true, int touchId = 0, bool capture = false, Vector2 stagePos = default(Vector2), Vector2 localPos = default(Vector2))
			: base(bubbles, true)
		{
			Type = type;
			Movable = movable;
			TouchId = touchId;
			Capture = capture;
			StagePos = stagePos;
			LocalPos = localPos;
		}
	}
}
