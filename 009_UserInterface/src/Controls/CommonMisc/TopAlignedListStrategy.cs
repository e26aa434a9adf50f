/*
 * Scrolls items vertically, reports the item at the view's top snapped to the index step, and
 * clamps overscroll at the elastic bound.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using System;

namespace UserInterface.Controls.CommonMisc
{
	public class TopAlignedListStrategy : TopAlignedList
	{
		public override void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
		{
			DisplayObject[] children = holder.Children;
			newFirstMainItemIndex = firstMainItemIndex;
			float y = deltaPos.Y;
			// A zero delta leaves items and the index unchanged.
			if (y == 0f)
			{
				return;
			}
			float moveDistance = GetMoveDistance(y, firstVisibleItemIndex, applyElasticDistance);
			for (int i = 0; i < children.Length; i++)
			{
				DisplayObject displayObject = children[i];
				displayObject.Y += moveDistance;
				// This equals Y + ItemScale * Top, the scaled top edge, rounded to two decimals so
				// float drift still matches.
				if ((float)Math.Round((double)((float)((double)displayObject.Y + (double)displayObject.LocalBounds.Top) - (1f - Setting.ItemScale) * displayObject.LocalBounds.Top), 2) == Setting.ViewBounds.Top)
				{
					newFirstMainItemIndex = i + firstVisibleItemIndex;
				}
				// Snaps down to a multiple of IndexIncrements: 7 with step 3 gives 6.
				int stepCount = (int)Math.Floor(newFirstMainItemIndex / (double)Setting.IndexIncrements);
				newFirstMainItemIndex = stepCount * Setting.IndexIncrements;
			}
			if (children.Length != 0 && children[0].Y > Setting.ElasticBoundsDistance)
			{
				// Shifts all children equally so the first sits exactly on the bound.
				float shift = Setting.ElasticBoundsDistance - children[0].Y;
				for (int j = 0; j < children.Length; j++)
				{
					children[j].Y += shift;
				}
			}
		}
	}
}
