/*
 * Wraps a tutorial target together with a snapshot of its display object's parent, mask, position
 * and child index, taken at construction. TutorialMask is a settable slot that is not filled here.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Tutorial;

namespace UserInterface.Managers
{
	public class TutorialHighlightTarget : TutorialTarget
	{
		public DisplayObjectContainer OriginalParent
		{
			get;
			set;
		}

		public DisplayObject OriginalMask
		{
			get;
			set;
		}

		public Vector2 OriginalPosition
		{
			get;
			set;
		}

		public int OriginalChildIndex
		{
			get;
			set;
		}

		public DisplayObject TutorialMask
		{
			get;
			set;
		}

		public TutorialHighlightTarget(TutorialTarget originTarget)
		{
			// Nothing is copied unless the target, its display object and that object's parent all
			// exist. Otherwise no property is set here, and OriginalParent stays null.
			if (originTarget != null && originTarget.DisplayObject != null && originTarget.DisplayObject.Parent != null)
			{
				base.Id = originTarget.Id;
				base.DisplayObject = originTarget.DisplayObject;
				base.OffsetX = originTarget.OffsetX;
				base.OffsetY = originTarget.OffsetY;
				base.MaskBounds = originTarget.MaskBounds;
				base.SetupParam = originTarget.SetupParam;
				OriginalParent = base.DisplayObject.Parent;
				OriginalMask = base.DisplayObject.Mask;
				OriginalPosition = new Vector2(base.DisplayObject.X, base.DisplayObject.Y);
				// Read from the current parent, so the index reflects the sibling order at
				// construction time.
				OriginalChildIndex = OriginalParent.GetChildIndex(base.DisplayObject);
			}
		}
	}
}
