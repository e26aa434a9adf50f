// Stand-in for the engine's Flash UI runtime: a display object that takes touches. A touch reaches
// only an object on the stage that is visible and mouse-enabled under visible parents that let
// touches through; it runs its capture handlers from the stage down, then the target's handlers,
// then bubbles up. A touch that a handler passes on goes where it is sent, and a touch's tap where
// the touch ended.
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class InteractiveObject : DisplayObject
	{
		public bool MouseEnabled { get; set; } = true;

		/// <summary>How the object takes several touches at once (kept; the stand-in sends each touch alike).</summary>
		public enum MultitouchMode
		{
			NONE,
			SINGLE,
			SingleTouch,
			SingleView,
			EXCLUSIVE_TOUCH,
			EDGE,
			LIMITED_POINTS,
			MouseEvents,
			NATIVE_GESTURES,
			SIMULATE_MULTITOUCH,
			SYNC_TOUCHES_ONLY,
			StartDrag,
			Tap
		}

		public MultitouchMode Multitouch { get; set; }
		public Rectangle HitRect { get; set; } = Rectangle.Invalid;

		/// <summary>A shape whose bounds replace the object's own for hit tests.</summary>
		protected Shape hitShape;

		public event TouchEventHandler TouchBegin;
		public event TouchEventHandler TouchEnd;
		public event TouchEventHandler TouchMove;
		public event TouchEventHandler TouchOver;
		public event TouchEventHandler TouchOut;
		public event TouchEventHandler TouchTap;
		public event TouchEventHandler TouchHold;
		public event TouchEventHandler MouseIn;
		public event TouchEventHandler MouseOut;
		public event TouchEventHandler CaptureTouchBegin;
		public event TouchEventHandler CaptureTouchEnd;
		public event TouchEventHandler CaptureTouchMove;
		public event TouchEventHandler CaptureTouchOver;
		public event TouchEventHandler CaptureTouchOut;
		public event TouchEventHandler CaptureTouchTap;
		public event TouchEventHandler CaptureTouchHold;

		/// <summary>True when a touch can reach it: on the stage, visible and enabled, under parents that let touches through.</summary>
		public bool CanTouchable()
		{
			if (Stage == null || !Visible || !MouseEnabled)
				return false;
			for (DisplayObjectContainer p = Parent; p != null; p = p.Parent)
				if (!p.Visible || !p.MouseChildren)
					return false;
			return true;
		}

		private enum Kind { Begin, End, Move, Over, Out, Tap, Hold, MouseIn, MouseOut }

		public void DispatchTouchBegin(TouchEventArgs e) { Dispatch(Kind.Begin, e); }
		public void DispatchBeginTouch(TouchEventArgs e) { Dispatch(Kind.Begin, e); }

		/// <summary>True when it and every parent up to the stage are visible.</summary>
		public bool IsTargetAbsoluteVisible()
		{
			for (DisplayObject o = this; o != null; o = o.Parent)
				if (!o.Visible)
					return false;
			return Stage != null;
		}
		public void DispatchTouchEnd(TouchEventArgs e) { Dispatch(Kind.End, e); }
		public void DispatchTouchMove(TouchEventArgs e) { Dispatch(Kind.Move, e); }
		public void DispatchTouchOver(TouchEventArgs e) { Dispatch(Kind.Over, e); }
		public void DispatchTouchOut(TouchEventArgs e) { Dispatch(Kind.Out, e); }
		public void DispatchTouchTap(TouchEventArgs e) { Dispatch(Kind.Tap, e); }
		public void DispatchTouchHold(TouchEventArgs e) { Dispatch(Kind.Hold, e); }
		public void DispatchMouseIn(TouchEventArgs e) { Dispatch(Kind.MouseIn, e); }
		public void DispatchMouseOut(TouchEventArgs e) { Dispatch(Kind.MouseOut, e); }

		private TouchEventHandler Handler(Kind kind, bool capture)
		{
			switch (kind)
			{
				case Kind.Begin: return capture ? CaptureTouchBegin : TouchBegin;
				case Kind.End: return capture ? CaptureTouchEnd : TouchEnd;
				case Kind.Move: return capture ? CaptureTouchMove : TouchMove;
				case Kind.Over: return capture ? CaptureTouchOver : TouchOver;
				case Kind.Out: return capture ? CaptureTouchOut : TouchOut;
				case Kind.Tap: return capture ? CaptureTouchTap : TouchTap;
				case Kind.Hold: return capture ? CaptureTouchHold : TouchHold;
				case Kind.MouseIn: return capture ? null : MouseIn;
				default: return capture ? null : MouseOut;
			}
		}

		// Dispatches running on this thread: one sent while another runs is the code passing a touch on.
		[System.ThreadStatic]
		private static int dispatching;

		// The object the last touch ended on: the tap that touch makes is its own and goes to it.
		[System.ThreadStatic]
		private static InteractiveObject touchEnded;

		private void Dispatch(Kind kind, TouchEventArgs e)
		{
			// As on the device, a touch lands only on what is visible and enabled; a touch that a handler
			// passes on (the HUD's touch map to the control under its zone) goes where it is sent, and
			// a touch's tap goes where the touch ended (its end may have disabled it: a selected tab).
			bool tapOfTouch = kind == Kind.Tap && touchEnded == this;
			if (dispatching == 0 && !CanTouchable() && !tapOfTouch)
				return;
			dispatching++;
			try
			{
				Deliver(kind, e);
			}
			finally
			{
				dispatching--;
			}
			if (dispatching == 0)
				touchEnded = kind == Kind.End ? this : null;
		}

		private void Deliver(Kind kind, TouchEventArgs e)
		{
			if (e.Target == null)
				e.Target = this;
			var chain = new List<InteractiveObject>();
			for (DisplayObject o = this; o != null; o = o.Parent)
				if (o is InteractiveObject io)
					chain.Add(io);
			for (int i = chain.Count - 1; i >= 0 && !e.IsPropagationStopped; i--)
				Invoke(chain[i], kind, true, e);
			for (int i = 0; i < chain.Count && !e.IsPropagationStopped; i++)
			{
				if (i > 0 && !e.Bubbles)
					break;
				Invoke(chain[i], kind, false, e);
			}
		}

		private static void Invoke(InteractiveObject o, Kind kind, bool capture, TouchEventArgs e)
		{
			TouchEventHandler handler = o.Handler(kind, capture);
			if (handler == null)
				return;
			e.CurrentTarget = o;
			foreach (TouchEventHandler h in handler.GetInvocationList())
			{
				h(o, e);
				if (e.IsPropagationStopped)
					return;
			}
		}
	}
}
