/*
 * Places a list's items in rows from the view's top-left corner plus padding, and moves them all
 * together when scrolled. Layout walks the holder's children in order, scales each by ItemScale
 * and starts a new row every IndexIncrements items, with each row as tall as its tallest item.
 * Move asks GetMoveDistance how far to go, then shifts every child by that amount. Horizontal is
 * false here; a subclass that returns true swaps the axes, turning rows into columns.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Controls.List
{
	/// <summary>
	/// Items in rows from the top of the view, IndexIncrements items a row, ColumnSpacing and
	/// RowSpacing apart; scrolling moves them vertically, and past the ends by at most the elastic
	/// distance.
	/// </summary>
	public class TopAlignedList : IListStrategy
	{
		protected ListSettings Setting;
		protected Sprite holder;

		protected virtual bool Horizontal => false;

		public virtual void Init(ListSettings setting, Sprite holder)
		{
			Setting = setting;
			this.holder = holder;
		}

		public virtual void Layout()
		{
			DisplayObject[] children = holder.Children;
			// At least 1, so zero or a negative IndexIncrements gives one item per row and the
			// modulo below never divides by zero.
			int perLine = System.Math.Max(1, Setting.IndexIncrements);
			float along = 0, across = 0, lineSize = 0;
			for (int i = 0; i < children.Length; i++)
			{
				DisplayObject item = children[i];
				item.ScaleX = item.ScaleY = Setting.ItemScale;
				// Example: with 3 per row, items 0 to 2 share row 0, and item 3 moves down by the
				// tallest height of that row plus RowSpacing.
				if (i > 0 && i % perLine == 0)
				{
					along += lineSize + (Horizontal ? Setting.ColumnSpacing : Setting.RowSpacing);
					across = 0;
					lineSize = 0;
				}
				Rectangle b = item.LocalBounds;
				float itemAlong = (Horizontal ? b.Width : b.Height) * Setting.ItemScale;
				float itemAcross = (Horizontal ? b.Height : b.Width) * Setting.ItemScale;
				item.X = Setting.ViewBounds.Left + Setting.LeftPadding + (Horizontal ? along : across);
				item.Y = Setting.ViewBounds.Top + Setting.TopPadding + (Horizontal ? across : along);
				across += itemAcross + (Horizontal ? Setting.RowSpacing : Setting.ColumnSpacing);
				lineSize = System.Math.Max(lineSize, itemAlong);
			}
		}

		/// <summary>The distance the items may move: the wanted one, kept within the content and the elastic distance.</summary>
		protected float GetMoveDistance(float wanted, int firstVisibleItemIndex, bool applyElasticDistance)
		{
			// Bounds of all children in the holder's own space, i.e. the content's current
			// position and size.
			Rectangle content = holder.GetBounds(holder);
			if (holder.NumChildren == 0)
				return 0;
			float viewStart = Horizontal ? Setting.ViewBounds.Left : Setting.ViewBounds.Top;
			float viewSize = Horizontal ? Setting.ViewBounds.Width : Setting.ViewBounds.Height;
			float start = Horizontal ? content.Left : content.Top;
			float size = Horizontal ? content.Width : content.Height;
			float elastic = applyElasticDistance ? Setting.ElasticBoundsDistance : 0;
			float maxStart = viewStart + elastic;
			// Example: view top 0, height 500, content 800 tall, no elastic distance: the
			// content's top may range from -300 to 0; content shorter than the view gives a range
			// of 0 to 0, so it cannot scroll.
			float minStart = viewStart - System.Math.Max(0, size - viewSize) - elastic;
			float target = System.Math.Max(minStart, System.Math.Min(maxStart, start + wanted));
			return target - start;
		}

		public virtual void Move(Vector2 deltaPos, int firstVisibleItemIndex, int firstMainItemIndex, bool applyElasticDistance, out int newFirstMainItemIndex)
		{
			// This strategy never changes the first main item index.
			newFirstMainItemIndex = firstMainItemIndex;
			float distance = GetMoveDistance(Horizontal ? deltaPos.X : deltaPos.Y, firstVisibleItemIndex, applyElasticDistance);
			foreach (DisplayObject child in holder.Children)
			{
				if (Horizontal)
					child.X += distance;
				else
					child.Y += distance;
			}
		}
	}
}
