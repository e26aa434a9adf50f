/*
 * Resolves list items: display items map to their child index in holder, and data indexes map to
 * NodeList entries.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
	public class AdventureListNode : ListBase, IFastAccess
	{
		public List<AdventureMapNode> NodeList;

		public override int GetItemIndex(DisplayObject item)
		{
			return holder.GetChildIndex(item);
		}

		public override DisplayObject GetItemByDataIndex(int index)
		{
			// Indexes that IsIndexOutOfRange rejects give null.
			if (IsIndexOutOfRange(index))
			{
				return null;
			}

			return NodeList[index];
		}
	}
}
