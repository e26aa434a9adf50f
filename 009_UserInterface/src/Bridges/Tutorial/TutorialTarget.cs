/*
 * Mutable description of a tutorial target: an id, a display object, an x/y offset, mask bounds
 * and an untyped setup parameter. The constructors chain down to the five-argument one. The
 * two-argument form uses zero offsets and Rectangle.Invalid, and the empty form passes an empty id
 * and a null object.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Bridges.Tutorial
{
	public class TutorialTarget
	{
		public string Id
		{
			get;
			set;
		}

		public DisplayObject DisplayObject
		{
			get;
			set;
		}

		public float OffsetX
		{
			get;
			set;
		}

		public float OffsetY
		{
			get;
			set;
		}

		public Rectangle MaskBounds
		{
			get;
			set;
		}

		/// <summary>
		/// No constructor sets this, so it stays null until assigned.
		/// </summary>
		public object SetupParam
		{
			get;
			set;
		}

		public TutorialTarget() : this("", null)
		{

		}

		public TutorialTarget(string id, DisplayObject displayObject) : this(id, displayObject, 0, 0, Rectangle.Invalid)
		{

		}

		public TutorialTarget(string id, DisplayObject displayObject, float offsetX, float offsetY, Rectangle maskBounds)
		{
			Id = id;
			DisplayObject = displayObject;
			OffsetX = offsetX;
			OffsetY = offsetY;
			MaskBounds = maskBounds;
		}
	}
}
