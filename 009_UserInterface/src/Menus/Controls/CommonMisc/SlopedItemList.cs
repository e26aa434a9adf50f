/*
 * Keeps a scrollable list's children in a horizontal chain that can be shifted sideways. Setting
 * DeltaX moves the first child by the change from the previous value, then places each later child
 * just right of the one before it. PauseScrolling and ResumeScrolling detach and reattach the base
 * touch-begin handler.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;

namespace UserInterface.Menus.Controls.CommonMisc
{
	public class SlopedItemList : ScrollableListBase
	{
		private Vector2 _delta;

		private float _factorX;

		internal float deltaX;

		public float DeltaX
		{
			get
			{
				return deltaX;
			}
			set
			{
				// This stores the change, not the new value. Going from 10 to 25 moves the first
				// child by 15, wherever it currently sits.
				_factorX = value - deltaX;
				deltaX = value;
				_delta.X = _factorX;
				// With no children, the new value and its change are still recorded.
				if (holder.NumChildren == 0)
				{
					return;
				}
				int num = 0;
				holder.GetChildAt(num).X += _factorX;
				for (int i = 1; i < holder.NumChildren; i++)
				{
					num = i - 1;
					// The previous child's X plus its LocalBounds.Left and Width gives its right
					// edge. Adding ColumnSpacing and subtracting this child's LocalBounds.X puts
					// this child's left edge there. For example, 100 + 0 + 50 + 10 − 0 gives 160.
					holder.GetChildAt(i).X = holder.GetChildAt(num).X + holder.GetChildAt(num).LocalBounds.Left + holder.GetChildAt(num).LocalBounds.Width + base.Setting.ColumnSpacing - holder.GetChildAt(i).LocalBounds.X;
				}
			}
		}

		public SlopedItemList(ListStrategies strategy, System.Type itemType, Rectangle listBounds, Rectangle? viewBounds = null, float itemScale = 1f, int indexIncrement = 1, float verticalSpacing = 0f, float horizontalSpacing = 0f, bool looped = false, float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f, float throwMultiplier = 0.75f, float elasticBoundsDistance = 20f)
			: base(strategy, itemType, listBounds, viewBounds, itemScale, indexIncrement, verticalSpacing, horizontalSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance)
		{
		}

		public SlopedItemList(IListStrategy strategy, System.Type itemType, Rectangle listBounds, Rectangle? viewBounds = null, float itemScale = 1f, int indexIncrement = 1, float verticalSpacing = 0f, float horizontalSpacing = 0f, bool looped = false, float toNearestMultiplier = 0.1f, float valueToValueMultiplier = 0.1f, float throwMultiplier = 0.75f, float elasticBoundsDistance = 20f)
			: base(strategy, itemType, listBounds, viewBounds, itemScale, indexIncrement, verticalSpacing, horizontalSpacing, looped, toNearestMultiplier, valueToValueMultiplier, throwMultiplier, elasticBoundsDistance)
		{
		}

		public SlopedItemList(ListSettings setting)
			: base(setting)
		{
		}

		public void PauseScrolling()
		{
			base.TouchBegin -= new TouchEventHandler(base.TouchBeginHandler);
		}

		public void ResumeScrolling()
		{
			// Calling this twice without a pause attaches the handler twice.
			base.TouchBegin += new TouchEventHandler(base.TouchBeginHandler);
		}
	}
}
