/*
 * Tracks which registered interactive object the controller cursor is over, and raises mouse-in
 * and mouse-out events as the cursor moves. It can also turn a display object into a synthetic
 * press at its center. MouseMoveEvent reads the cursor and ignores small moves. It then walks the
 * registered list in order, giving hover to the first touchable object whose global bounds contain
 * the cursor. Hover state lives in m_lastMousePos and m_mouseInThisObj and persists across calls.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System.Collections.Generic;

namespace UserInterface.Managers
{
	public static class MouseBindingHelper
	{
		/// <summary>
		/// Moves shorter than this are ignored and do not update m_lastMousePos, so slow drift
		/// accumulates. Two steps of 0.1 along one axis reach 0.2 and fire on the second step.
		/// </summary>
		private const float MOUSE_MOVE_INSENSITY = 0.2f;

		private static Vector2 m_lastMousePos;

		private static InteractiveObject m_mouseInThisObj = null;

		private static List<InteractiveObject> m_mouseMoveUIObjs = new List<InteractiveObject>();

		public static void MouseMoveEvent()
		{
			Vector2 vector = default(Vector2);
			// Axis values are scaled by ScreenScale into the same space as the global bounds they
			// are tested against.
			vector.X = InputManager.GetControllerCursorAxisX() * GameApplication.Instance.ScreenScale;
			vector.Y = InputManager.GetControllerCursorAxisY() * GameApplication.Instance.ScreenScale;
			if (!(Vector2.Distance(m_lastMousePos, vector) < MOUSE_MOVE_INSENSITY))
			{
				m_lastMousePos = vector;
				foreach (InteractiveObject mouseMoveUIObj in m_mouseMoveUIObjs)
				{
					// Before each candidate, the current hover is dropped with MOUSE_OUT once the
					// cursor leaves its global bounds. The event point is the cursor mapped into
					// the object's local space through its inverted absolute matrix.
					if (m_mouseInThisObj != null)
					{
						InteractiveObject interactiveObject = m_mouseInThisObj;
						if (m_mouseInThisObj.Parent != null)
						{
							interactiveObject = m_mouseInThisObj.Parent;
						}
						Rectangle rectangle = interactiveObject.LocalToGlobal(m_mouseInThisObj.GetBounds(interactiveObject));
						if (!rectangle.ContainsPoint(m_lastMousePos))
						{
							Matrix absoluteMatrix = m_mouseInThisObj.GetAbsoluteMatrix();
							Vector2 tPoint = absoluteMatrix.Inverse() * m_lastMousePos;
							TouchEventArgs e = new TouchEventArgs(TouchEventArgs.TouchType.MOUSE_OUT, movable: true, bubbles: true, 0, capture: true, tPoint, m_lastMousePos);
							m_mouseInThisObj.DispatchMouseOut(e);
							m_mouseInThisObj = null;
						}
					}
					if (mouseMoveUIObj.CanTouchable())
					{
						InteractiveObject interactiveObject = mouseMoveUIObj;
						if (mouseMoveUIObj.Parent != null)
						{
							interactiveObject = mouseMoveUIObj.Parent;
						}
						// The hovered object still contains the cursor here, so it keeps the hover.
						if (mouseMoveUIObj == m_mouseInThisObj)
						{
							break;
						}
						if (interactiveObject.LocalToGlobal(mouseMoveUIObj.GetBounds(interactiveObject)).ContainsPoint(m_lastMousePos) && mouseMoveUIObj != m_mouseInThisObj)
						{
							Matrix absoluteMatrix2 = mouseMoveUIObj.GetAbsoluteMatrix();
							Vector2 tPoint2 = absoluteMatrix2.Inverse() * m_lastMousePos;
							TouchEventArgs e2 = new TouchEventArgs(TouchEventArgs.TouchType.MOUSE_IN, movable: true, bubbles: true, 0, capture: true, tPoint2, m_lastMousePos);
							// MOUSE_IN on the new object is sent before MOUSE_OUT on the previous
							// one. The previous hover is still set at this point only when the
							// cursor is also inside it, meaning the bounds overlap and the new
							// object comes earlier in the list.
							mouseMoveUIObj.DispatchMouseIn(e2);
							if (m_mouseInThisObj != null)
							{
								absoluteMatrix2 = m_mouseInThisObj.GetAbsoluteMatrix();
								tPoint2 = absoluteMatrix2.Inverse() * m_lastMousePos;
								TouchEventArgs e3 = new TouchEventArgs(TouchEventArgs.TouchType.MOUSE_OUT, movable: true, bubbles: true, 0, capture: true, tPoint2, m_lastMousePos);
								m_mouseInThisObj.DispatchMouseOut(e3);
							}
							m_mouseInThisObj = mouseMoveUIObj;
							break;
						}
					}
				}
			}
		}

		public static void BindMouseMove(this InteractiveObject obj)
		{
			// There is no duplicate check: binding twice adds two entries, and each
			// UnbindMouseMove call removes only one.
			m_mouseMoveUIObjs.Add(obj);
		}

		public static void UnbindMouseMove(this InteractiveObject obj)
		{
			for (int num = m_mouseMoveUIObjs.Count - 1; num >= 0; num--)
			{
				if (m_mouseMoveUIObjs[num] == obj)
				{
					m_mouseMoveUIObjs.RemoveAt(num);
					break;
				}
			}
		}

		/// <summary>
		/// Presses at the center of the object's global bounds, truncated to int. On WIN32 the
		/// point is divided by ScreenScale and sent as a touch: center (960, 540) with scale 1.5
		/// becomes (640, 360). Other platforms send a mouse press with unscaled coordinates.
		/// </summary>
		public static void SimulateMousePress(this DisplayObject obj, bool pressed)
		{
			DisplayObject displayObject = obj;
			if (obj.Parent != null)
			{
				displayObject = obj.Parent;
			}
			Vector2 vector = displayObject.LocalToGlobal(obj.GetBounds(displayObject).Center);
			if (PlatformId.WIN32 == GameApplication.Instance.PlatformId)
			{
				vector.X /= GameApplication.Instance.ScreenScale;
				vector.Y /= GameApplication.Instance.ScreenScale;
				global::Ixtarex.Engine.InputManager.TouchPressEvent(pressed, 1048576, (int)vector.X, (int)vector.Y);
			}
			else
			{
				global::Ixtarex.Engine.InputManager.MousePressEvent(pressed, 1048576, (int)vector.X, (int)vector.Y);
			}
		}
	}
}
