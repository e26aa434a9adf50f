/*
 * Maps keyboard keys to on-screen display objects, so that pressing or releasing a key becomes a
 * simulated touch at the centre of a bound object. BindKey and UnbindKey keep per-key lists in two
 * static arrays. KeyPressedEvent and KeyReleasedEvent walk those lists from the newest binding
 * backwards and check each entry with CanTouchable, which combines IsOnScreen with a ray hit test
 * from the camera. The first object that passes gets a touch press or release through
 * InputManager. Stage size and camera distance are cached in static fields whenever a checked
 * object sits on a stage, so objects off the stage are measured against the last stage seen.
 */
using Game.KeyMapping;
using Ixtarex.Engine;
using static Ixtarex.Engine.Keyboard;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using UserInterface.Menus.HUD.Controls;
namespace UserInterface.Managers
{
	public static class KeyMappingManager
	{
		/// <summary>
		/// One list per Key member, indexed by the key's integer value; a slot stays null until
		/// BindKey first uses that key.
		/// </summary>
		private static List<DisplayObject>[] keyReleasedBoundObjects = new List<DisplayObject>[Enum.GetValues(typeof(Key)).Length];

		private static List<DisplayObject>[] keyPressedBoundObjects = new List<DisplayObject>[Enum.GetValues(typeof(Key)).Length];

		public static LoadHint s_loadHint = LoadHint.GetInstance();

		private static int StageWidth;

		private static int StageHeight;

		private static float CameraDistance;

		/// <summary>
		/// Adds the object to both the release and the press list, so one binding reacts to both
		/// events; binding the same object twice adds it twice.
		/// </summary>
		public static void BindKey(this DisplayObject obj, Key key)
		{
			if (KeyMappingManager.keyReleasedBoundObjects[(int)key] == null)
			{
				KeyMappingManager.keyReleasedBoundObjects[(int)key] = new List<DisplayObject>();
			}
			KeyMappingManager.keyReleasedBoundObjects[(int)key].Add(obj);
			if (KeyMappingManager.keyPressedBoundObjects[(int)key] == null)
			{
				KeyMappingManager.keyPressedBoundObjects[(int)key] = new List<DisplayObject>();
			}
			KeyMappingManager.keyPressedBoundObjects[(int)key].Add(obj);
		}

		/// <summary>
		/// Removes only the newest occurrence of the object from each list. The key must have been
		/// bound before, because its lists are read without a null check.
		/// </summary>
		public static void UnbindKey(this DisplayObject obj, Key key)
		{
			for (int i = KeyMappingManager.keyReleasedBoundObjects[(int)key].Count - 1; i >= 0; i--)
			{
				if (KeyMappingManager.keyReleasedBoundObjects[(int)key][i] == obj)
				{
					KeyMappingManager.keyReleasedBoundObjects[(int)key].RemoveAt(i);
					break;
				}
			}
			for (int j = KeyMappingManager.keyPressedBoundObjects[(int)key].Count - 1; j >= 0; j--)
			{
				if (KeyMappingManager.keyPressedBoundObjects[(int)key][j] == obj)
				{
					KeyMappingManager.keyPressedBoundObjects[(int)key].RemoveAt(j);
					return;
				}
			}
		}

		public static bool IsOnScreen(this DisplayObject obj)
		{
			if (obj == null || !obj.Visible)
			{
				return false;
			}
			DisplayObject displayObject = obj;
			// Bounds are taken in the parent's space so the parent's LocalToGlobal maps them to
			// stage coordinates; an object without a parent uses its own space.
			if (obj.Parent != null)
			{
				displayObject = obj.Parent;
			}
			Rectangle rectangle = displayObject.LocalToGlobal(obj.GetBounds(displayObject));
			if (obj.Stage != null)
			{
				KeyMappingManager.StageWidth = obj.Stage.StageWidth;
				KeyMappingManager.StageHeight = obj.Stage.StageHeight;
				if (obj.Stage.Component != null)
				{
					KeyMappingManager.CameraDistance = obj.Stage.Component.CameraDistance;
				}
			}
			// Edges that touch the stage border count as outside: on a 1280-wide stage, a
			// rectangle with Left = 1280 is rejected, as is one with Right = 0.
			if (rectangle.Right <= 0f || rectangle.Bottom <= 0f || rectangle.Left >= StageWidth || rectangle.Top >= StageHeight)
			{
				return false;
			}
			// Starts at the parent because the object's own Visible flag was checked at the top;
			// any hidden ancestor hides the object.
			displayObject = obj.Parent;
			while (displayObject != null)
			{
				if (!displayObject.Visible)
				{
					return false;
				}
				displayObject = displayObject.Parent;
			}
			return true;
		}

		/// <summary>
		/// True only when the object is on screen and a ray cast at its centre hits it first, or
		/// hits any HUDTouchZone.
		/// </summary>
		public static bool CanTouchable(DisplayObject obj)
		{
			bool result;
			if (!KeyMappingManager.IsOnScreen(obj))
			{
				result = false;
			}
			else
			{
				if (obj != null)
				{
					DisplayObject displayObject = obj;
					if (obj.Parent != null)
					{
						displayObject = obj.Parent;
					}
					Vector2 center = displayObject.LocalToGlobal(obj.GetBounds(displayObject).Center);
					if (obj.Stage != null)
					{
						KeyMappingManager.StageWidth = obj.Stage.StageWidth;
						KeyMappingManager.StageHeight = obj.Stage.StageHeight;
						if (obj.Stage.Component != null)
						{
							KeyMappingManager.CameraDistance = obj.Stage.Component.CameraDistance;
						}
					}
					// The ray runs from the stage centre, CameraDistance in front of the stage, to
					// the object's centre at depth 0; on a 1920x1080 stage with distance 500, it
					// starts at (960, 540, -500).
					Line3 line = default(Line3);
					line.Start = new Vector3(KeyMappingManager.StageWidth / 2, KeyMappingManager.StageHeight / 2, -KeyMappingManager.CameraDistance);
					line.End = new Vector3(center.X, center.Y, 0f);
					DisplayObject displayObject2 = null;
					if (obj.Stage != null)
					{
						// An object with no stage leaves the hit null, so it is never touchable.
						displayObject2 = obj.Stage.GetTopMost(Matrix.Identity, line, false);
					}
					if (displayObject2 == obj || (displayObject2 != null && displayObject2 is HUDTouchZone))
					{
						result = true;
						return result;
					}
				}
				result = false;
			}
			return result;
		}

		/// <summary>
		/// The centre is divided by ScreenScale and truncated to whole pixels: a centre of (300,
		/// 150) at scale 1.5 is sent as (200, 100).
		/// </summary>
		public static void MousePress(this DisplayObject obj)
		{
			DisplayObject displayObject = obj;
			if (obj.Parent != null)
			{
				displayObject = obj.Parent;
			}
			Vector2 center = displayObject.LocalToGlobal(obj.GetBounds(displayObject).Center);
			center.X /= GameApplication.Instance.ScreenScale;
			center.Y /= GameApplication.Instance.ScreenScale;
			InputManager.TouchPressEvent(true, 1048576, (int)center.X, (int)center.Y);
		}

		public static void MouseRelease(this DisplayObject obj)
		{
			DisplayObject displayObject = obj;
			if (obj.Parent != null)
			{
				displayObject = obj.Parent;
			}
			Vector2 center = displayObject.LocalToGlobal(obj.GetBounds(displayObject).Center);
			center.X /= GameApplication.Instance.ScreenScale;
			center.Y /= GameApplication.Instance.ScreenScale;
			InputManager.TouchPressEvent(false, 1048576, (int)center.X, (int)center.Y);
		}

		/// <summary>
		/// The newest touchable binding gets the release and stops the loop. Walking backwards lets
		/// RemoveAt drop null entries without shifting the entries still to visit.
		/// </summary>
		public static void KeyReleasedEvent(Key key)
		{
			if (KeyMappingManager.keyReleasedBoundObjects[(int)key] != null)
			{
				for (int i = KeyMappingManager.keyReleasedBoundObjects[(int)key].Count - 1; i >= 0; i--)
				{
					DisplayObject obj = KeyMappingManager.keyReleasedBoundObjects[(int)key][i];
					if (obj != null)
					{
						if (KeyMappingManager.CanTouchable(obj))
						{
							obj.MouseRelease();
							break;
						}
					}
					else
					{
						KeyMappingManager.keyReleasedBoundObjects[(int)key].RemoveAt(i);
					}
				}
			}
		}

		public static void KeyPressedEvent(Key key)
		{
			// BindKey creates the release list and the press list together, so a non-null release
			// list means the press list exists too.
			if (KeyMappingManager.keyReleasedBoundObjects[(int)key] != null)
			{
				for (int i = KeyMappingManager.keyPressedBoundObjects[(int)key].Count - 1; i >= 0; i--)
				{
					DisplayObject obj = KeyMappingManager.keyPressedBoundObjects[(int)key][i];
					if (obj != null)
					{
						if (KeyMappingManager.CanTouchable(obj))
						{
							obj.MousePress();
							break;
						}
					}
					else
					{
						KeyMappingManager.keyPressedBoundObjects[(int)key].RemoveAt(i);
					}
				}
			}
		}
	}
}
