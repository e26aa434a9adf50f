/*
 * Builds ScrollableListBase instances from a template: a temporary Sprite is filled with instances
 * of the item type, named and spaced along the scroll direction, and
 * ScrollableListView.FindScrollingSetting turns it into settings. A variant also lays out several
 * items across each row, and AddMaskToList clips a list's "holder" child to a rectangle.
 */
using System;
using System.Linq;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;

namespace UserInterface.Utilities
{
	public class ListControlCreator
	{
		/// <summary>
		/// Creates the scrollable list.
		/// </summary>
		/// <param name="itemType">Type of the item.</param>
		/// 
		/// <param name="direction">The direction.</param>
		/// 
		/// <param name="quantity">The quantity.</param>
		/// 
		/// <param name="separation">The separation.</param>
		/// 
		/// <param name="scale">The scale.</param>
		/// 
		/// <param name="preQuantity">The pre quantity.</param>
		/// 
		/// <param name="postQuantity">The post quantity.</param>
		public static Components.ScrollableListBase CreateScrollableList(Type itemType, ScrollDirections direction, 
			int quantity, float separation, float scale = 1f, int preQuantity = 1, int postQuantity = 1)
		{
			// Each count is raised to at least 1, so zero or negative arguments still give one
			// pre, one main and one post item.
			preQuantity = Math.Max(preQuantity, 1);
			quantity = Math.Max(quantity, 1);
			postQuantity = Math.Max(postQuantity, 1);

			var holder = new Sprite();

			// With preQuantity 1, quantity 3 and postQuantity 1, i runs from -1 to 3. This creates
			// item_pre0 at -separation, item_main0 to item_main2, and item_post0 at 3 ×
			// separation.
			for (var i = 0 - preQuantity; i < quantity + postQuantity; i++)
			{
				var item = (DisplayObject)SuperActivator.CreateInstance(itemType);
				if (i < 0)
				{
					item.Name = "item_pre" + (Math.Abs(i) - 1);
				}
				else if (i < quantity)
				{
					item.Name = "item_main" + i;
				}
				else
				{
					item.Name = "item_post" + (i - quantity);
				}

				// Only the coordinate along the scroll direction is set. The other coordinate
				// keeps the value the new item was created with.
				item.Y = direction == ScrollDirections.VERTICAL ? i * separation : item.Y;
				item.X = direction == ScrollDirections.HORIZONTAL ? i * separation : item.X;

				holder.AddChild(item);
			}

			var settings1 = ScrollableListView.FindScrollingSetting(holder);
			settings1.ItemScale = scale;
			holder = null;
			var listview = new Components.ScrollableListBase(settings1);

			return listview;
		}

		/// <summary>
		/// Creates the indented list.
		/// </summary>
		/// <param name="itemType">Type of the item.</param>
		/// 
		/// <param name="direction">The direction.</param>
		/// 
		/// <param name="quantity">The quantity.</param>
		/// 
		/// <param name="indent">The indent.</param>
		/// 
		/// <param name="separation">The separation.</param>
		/// 
		/// <param name="indentSeparation">The indent separation.</param>
		/// 
		/// <param name="scale">The scale.</param>
		/// 
		/// <param name="preQuantity">The pre quantity.</param>
		/// <param name="postQuantity">The post quantity.</param>
		public static Components.ScrollableListBase CreateIndentedList(Type itemType, ScrollDirections direction,
			int quantity, int indent, float separation, float indentSeparation, float scale = 1f, int preQuantity = 2, int postQuantity = 2)
		{
			// The defaults ask for two pre and post rows, but like the other counts they are only
			// raised to at least 1, never lowered.
			preQuantity = Math.Max(preQuantity, 1);
			quantity = Math.Max(quantity, 1);
			postQuantity = Math.Max(postQuantity, 1);
			indent = Math.Max(indent, 1);

			var holder = new Sprite();
			DisplayObject item;
			var index = 0;

			for (var i = 0 - preQuantity; i < quantity + postQuantity; i++)
			{
				for (var j = 0; j < indent; j++)
				{
					item = (DisplayObject)SuperActivator.CreateInstance(itemType);
					if (i < 0)
					{
						// Pre-item names run backwards within a row. For i = -1 and indent 3, j =
						// 0 gives item_pre2 and j = 2 gives item_pre0.
						index = indent - j - 1;

						item.Name = "item_pre" + ((Math.Abs(i) - 1) * indent + index);
					}
					else if (i < quantity)
					{
						// Main items are numbered row by row. With indent 3, i = 1 and j = 2 give
						// item_main5.
						item.Name = "item_main" + (i * indent + j);
					}
					else
					{
						item.Name = "item_post" + ((i - quantity) * indent + j);
					}

					// Rows advance by separation along the scroll direction, and items within a
					// row are spaced by indentSeparation on the other axis.
					item.X = (direction == ScrollDirections.HORIZONTAL) ? (i * separation) : (indentSeparation * j);
					item.Y = (direction == ScrollDirections.VERTICAL) ? (i * separation) : (indentSeparation * j);

					holder.AddChild(item);
				}
			}

			var settings2 = ScrollableListView.FindScrollingSetting(holder);
			settings2.ItemScale = scale;

			holder = null;
			var listview = new Components.ScrollableListBase(settings2);

			return listview;
		}

		public static void AddMaskToList(Components.ScrollableListBase list, Rectangle? rect = null)
		{
			// Without an explicit rectangle, the mask covers the list's ViewBounds.
			Rectangle bounds = (rect != null) ? (Rectangle)rect : list.ViewBounds;

			// A list without a child named "holder" makes these casts yield null and the Mask
			// access throw. Any previous mask shape is removed first, so repeated calls leave a
			// single mask.
			if (((DisplayObjectContainer)list.GetChildByName("holder")).Mask != null)
			{
				list.RemoveChild(((DisplayObjectContainer)list.GetChildByName("holder")).Mask);
			}

			var shape = Draw.DrawRectangle(bounds);
			list.AddChild(shape);
			((DisplayObjectContainer)list.GetChildByName("holder")).Mask = shape;
		}
	}
}
