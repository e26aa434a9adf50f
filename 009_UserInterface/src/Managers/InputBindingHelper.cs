/*
 * Routes keyboard keys and gamepad input sources to UI display objects bound to them. Bindings
 * live in two static arrays of handler lists, one slot per enum value, and each bind keeps its
 * list sorted by priority. The press, release and gamepad entry points all feed OnKeyEvent. It
 * gives bound handlers a chance to consume the input. When a handler doesn't consume it, the first
 * touchable bound object instead gets a simulated mouse press or release at its center. IsOnScreen
 * and CanTouchable do that visibility test and share the cached stage size and camera distance.
 */
using Ixtarex.Engine;
using static Ixtarex.Engine.Keyboard;
using Ixtarex.Engine.Gamepad;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.Tutorial;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.HUD.Controls;

namespace UserInterface.Managers
{
	public static class InputBindingHelper
	{
		/// <summary>
		/// One list per Key value, indexed by the key cast to int. A slot stays null until the
		/// first bind for that key.
		/// </summary>
		private static List<UIMappingInputHandler>[] m_listKey = new List<UIMappingInputHandler>[Enum.GetValues(typeof(Key)).Length];

		/// <summary>
		/// Same layout as m_listKey, but for InputSource values. OnKeyEvent tells the two arrays
		/// apart by reference.
		/// </summary>
		private static List<UIMappingInputHandler>[] m_listInputSource = new List<UIMappingInputHandler>[Enum.GetValues(typeof(InputSource)).Length];

		/// <summary>
		/// Stage size and camera distance are cached from the last object seen with a stage, and
		/// are reused for objects that have none. They are zero until such an object is seen.
		/// </summary>
		private static int StageWidth;

		private static int StageHeight;

		private static float CameraDistance;

		public static Game.KeyMapping.LoadHint s_loadHint = Game.KeyMapping.LoadHint.GetInstance();

		/// <summary>
		/// First removes one existing entry for the same object (and handler, when one is given),
		/// so a repeated bind replaces the entry rather than duplicating it. After the add, the
		/// list is sorted by descending Prio: prios 1, 3, 2 become 3, 2, 1. List.Sort is not
		/// stable, so entries with equal Prio may change order.
		/// </summary>
		private static void BindKey(this DisplayObject obj, ref List<UIMappingInputHandler>[] listInputSrc, int inputSrc, UIInputEventHandler handler, int prio)
		{
			// -1 selects no slot, so the call does nothing.
			if (inputSrc == -1)
			{
				return;
			}
			UnbindKey(obj, ref listInputSrc, inputSrc, handler);
			if (listInputSrc[inputSrc] == null)
			{
				listInputSrc[inputSrc] = new List<UIMappingInputHandler>();
			}
			listInputSrc[inputSrc].Add(new UIMappingInputHandler(obj, handler, prio));
			listInputSrc[inputSrc].Sort((UIMappingInputHandler l, UIMappingInputHandler r) => (l.Prio < r.Prio) ? 1 : ((l.Prio != r.Prio) ? (-1) : 0));
		}

		/// <summary>
		/// Scans from the end and removes only the first match. A null handler matches any handler
		/// bound for that object.
		/// </summary>
		private static void UnbindKey(this DisplayObject obj, ref List<UIMappingInputHandler>[] listInputSrc, int inputSrc, UIInputEventHandler handler)
		{
			if (inputSrc != -1 && listInputSrc[inputSrc] != null)
			{
				for (int num = listInputSrc[inputSrc].Count - 1; num >= 0; num--)
				{
					UIMappingInputHandler uIMappingInputHandler = listInputSrc[inputSrc][num];
					if (uIMappingInputHandler != null && uIMappingInputHandler.UIObject == obj && (handler == null || uIMappingInputHandler.EventHandler == handler))
					{
						listInputSrc[inputSrc].RemoveAt(num);
						break;
					}
				}
			}
		}

		public static void BindKey(this DisplayObject obj, Key key, UIInputEventHandler handler = null, int prio = 1)
		{
			BindKey(obj, ref m_listKey, (int)key, handler, prio);
		}

		public static void UnbindKey(this DisplayObject obj, Key key, UIInputEventHandler handler = null)
		{
			UnbindKey(obj, ref m_listKey, (int)key, handler);
		}

		public static void BindKey(this DisplayObject obj, InputSource key, UIInputEventHandler handler = null, int prio = 1)
		{
			BindKey(obj, ref m_listInputSource, (int)key, handler, prio);
		}

		public static void UnbindKey(this DisplayObject obj, InputSource key, UIInputEventHandler handler = null)
		{
			UnbindKey(obj, ref m_listInputSource, (int)key, handler);
		}

		/// <summary>
		/// True only when the object and every ancestor are visible and its global bounds overlap
		/// the stage rectangle. Bounds are taken in the parent's space (or the object's own space
		/// when it has no parent) and converted to global. A rectangle that only touches an edge
		/// counts as off screen: on an 800-wide stage, Left = 800 returns false.
		/// </summary>
		public static bool IsOnScreen(this DisplayObject obj)
		{
			if (obj != null && obj.Visible)
			{
				DisplayObject displayObject = obj;
				if (obj.Parent != null)
				{
					displayObject = obj.Parent;
				}
				Rectangle rectangle = displayObject.LocalToGlobal(obj.GetBounds(displayObject));
				if (obj.Stage != null)
				{
					StageWidth = obj.Stage.StageWidth;
					StageHeight = obj.Stage.StageHeight;
				if (obj.Stage.Component != null)
				{
					CameraDistance = obj.Stage.Component.CameraDistance;
				}
				}

				if (rectangle.Right <= 0f || rectangle.Bottom <= 0f || rectangle.Left >= StageWidth || rectangle.Top >= StageHeight)
				{
					return false;
				}
				displayObject = obj.Parent;
				DisplayObject displayObject2 = displayObject;
				while (displayObject2 != null)
				{
					if (!displayObject2.Visible)
					{
						return false;
					}
					displayObject2 = displayObject2.Parent;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Casts a ray from the stage center, pulled back by CameraDistance, to the object's global
		/// center at depth zero, and asks the stage for the top-most object on that ray. The test
		/// passes when the hit is obj itself or a HUDTouchZone. An ActionButton passes whenever it
		/// is on screen, whatever is hit. Integer division halves the stage size: a width of 1279
		/// gives x = 639.
		/// </summary>
		public static bool CanTouchable(this DisplayObject obj)
		{
			if (!IsOnScreen(obj))
			{
				return false;
			}
			if (obj != null)
			{
				DisplayObject displayObject = obj;
				if (obj.Parent != null)
				{
					displayObject = obj.Parent;
				}
				Vector2 vector = displayObject.LocalToGlobal(obj.GetBounds(displayObject).Center);
				if (obj.Stage != null)
				{
					StageWidth = obj.Stage.StageWidth;
					StageHeight = obj.Stage.StageHeight;
					if (obj.Stage.Component != null)
					{
						CameraDistance = obj.Stage.Component.CameraDistance;
					}
				}
			Line3 l;

				l = default(Line3);
				l.Start = new Vector3(StageWidth / 2, StageHeight / 2, -CameraDistance);
				l.End = new Vector3(vector.X, vector.Y, 0f);
				DisplayObject displayObject2 = null;
				if (obj.Stage != null)
				{
					displayObject2 = obj.Stage.GetTopMost(global::Ixtarex.Engine.UI.Flash.Geom.Matrix.Identity, l, forceIgnoreTouchMask: false);
				}
				if (displayObject2 == obj || (displayObject2 != null && displayObject2 is HUDTouchZone) || obj is ActionButton)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Handlers are walked from the end, so with the descending sort the lowest Prio is reached
		/// first. Entries with a null handler or null object are pruned along the way.
		/// </summary>
		private static void OnKeyEvent(ref List<UIMappingInputHandler>[] listInputSrc, int inputSrc, float value = 1f)
		{
			// Reference test on the array, true only for the gamepad list. For keys, a consumed
			// input ends dispatch; for gamepad sources, every remaining handler still runs.
			bool flag = listInputSrc == m_listInputSource;
			if (listInputSrc[inputSrc] == null)
			{
				return;
			}
			for (int num = listInputSrc[inputSrc].Count - 1; num >= 0; num--)
			{
				UIMappingInputHandler uIMappingInputHandler = listInputSrc[inputSrc][num];
				if (uIMappingInputHandler == null || uIMappingInputHandler.UIObject == null)
				{
					listInputSrc[inputSrc].RemoveAt(num);
					continue;
				}
				if (uIMappingInputHandler.Invoke(inputSrc, value))
				{
					if (!flag)
					{
						return;
					}
					continue;
				}
				// An unhandled entry that is not touchable is skipped. The first touchable one
				// gets a simulated press (value 1) or release (value 0), and dispatch ends. Any
				// other value, such as an analog 0.5, stops the walk with no press.
				if (!uIMappingInputHandler.UIObject.CanTouchable())
				{
					continue;
				}
				if (value == 1f)
				{
					uIMappingInputHandler.UIObject.SimulateMousePress(pressed: true);
					return;
				}
				if (value == 0f)
				{
					uIMappingInputHandler.UIObject.SimulateMousePress(pressed: false);
					return;
				}
				break;
			}
		}

		public static void KeyReleasedEvent(Key key)
		{
			OnKeyEvent(ref m_listKey, (int)key, 0f);
		}

		public static void KeyPressedEvent(Key key)
		{
			OnKeyEvent(ref m_listKey, (int)key);
		}

		public static void GamepadEvent(InputSource src, float value)
		{
			// Partial values strictly between 0 and 1 on R_LEFT and R_RIGHT are dropped here.
			// Values of 0 and 1 still pass, so only full press and release reach OnKeyEvent for
			// those two sources.
			if (value > 0f && value < 1f && (src == InputSource.R_LEFT || src == InputSource.R_RIGHT))
			{
				return;
			}
			OnKeyEvent(ref m_listInputSource, (int)src, value);
		}
	}
}
