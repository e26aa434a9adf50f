/*
 * Shows a stack of kill notifications with the newest at Y 0, and reuses item objects through a
 * pool. Push takes an item from the pool or makes a new one, fills and animates it, and then
 * schedules a delayed tween. When that tween completes, the handler removes the item and releases
 * it back into the pool. Each push moves older items down 142 units per place and shrinks each one
 * to 0.9 once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Game;

namespace UserInterface.Menus.HUD.Controls
{
	class MobaHUDKillNotification : ContainerBase, IFastAccess
	{
		/// <summary>
		/// pool_items holds released items ready for reuse, and list_items holds the items on
		/// screen, oldest first.
		/// </summary>
		List<MobaHUDKillNotificationItem> pool_items = new List<MobaHUDKillNotificationItem>();
		List<MobaHUDKillNotificationItem> list_items = new List<MobaHUDKillNotificationItem>();

		public MobaHUDKillNotification()
		{
			this.MouseChildren = false;
			this.MouseEnabled = false;
		}
		public void Push(CharacterComponent killerCharacter, CharacterComponent victimCharacter, bool killerIsPlayer, bool victimIsPlayer)
		{
			MobaHUDKillNotificationItem item = GetInstance();
			item.RefreshData(killerCharacter, victimCharacter, killerIsPlayer, victimIsPlayer);
			item.VfxManager = Root.VfxManager;
			item.PlayAnimation();

			item.Name = "item" + list_items.Count;
			list_items.Add(item);
			this.mc_content.AddChild(item);

			// Completion of this tween is the only path that calls OnItemRemovedHandler, which
			// takes the item off screen and returns it to the pool.
			TweenLite.To(item, 200, new TweenLiteArgs(null, null, null, null, null, null, null, null, null, 0.1f,
													null, null, null, null, null, 1050, 0, false, false, null,
													OnItemRemovedHandler));

			// Walks from the newest item down to index 1 and moves item i-1. With three items, i=2
			// sends item 1 to Y 142 and i=1 sends item 0 to Y 284.
			for (int i = list_items.Count - 1; i > 0; i--)
			{
				var prevItem = list_items[i - 1];
				var targetY = (list_items.Count - i) * 142;

				TweenMax.KillAllByCancelationToken(prevItem);

				// An item still at full scale is shrunk to 0.9 the first time it is pushed down.
				if ((i < list_items.Count) && (prevItem.ScaleX == 1))
				{
					TweenLite.To(prevItem, 200, new TweenLiteArgs(null, null, 0.9f, 0.9f, null, null, null, null, null, null,
																null, null, null, null, null, 0, 0, false, false, null,
																null, null, null, null, null, null, null, null, prevItem));
				}
				TweenLite.To(prevItem, 150, new TweenLiteArgs(null, targetY, null, null, null, null, null, null, null, null,
															null, null, null, null, null, 0, 0, false, false, null,
															null, null, null, null, null, null, null, null, prevItem));
			}
		}
		MobaHUDKillNotificationItem GetInstance()
		{
			if (pool_items.Count == 0) return new MobaHUDKillNotificationItem();

			return pool_items.Pop();
		}
		void ReleaseInstance(MobaHUDKillNotificationItem item)
		{
			// Resets the scale, alpha and position so a reused item starts out like a new one.
			item.ScaleX = 1f;
			item.ScaleY = 1f;
			item.Alpha = 1f;
			item.Y = 0;

			pool_items.Add(item);
		}
		void OnItemRemovedHandler(ITween tween, object param)
		{
			var item = tween.Target as MobaHUDKillNotificationItem;
			// Stops any tweens still running on the item before it goes back into the pool.
			TweenMax.KillAllByCancelationToken(item);
			this.mc_content.RemoveChild(item);
			this.list_items.Remove(item);
			ReleaseInstance(item);
		}
	}
}
