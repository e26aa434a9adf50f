/*
 * Keeps its own copy of a quick-chat entry list and shows it as a scrolling list of
 * MobaHUDQuickChatItem rows over a drawn background. RefreshData replaces the stored entries and
 * sets the list's ItemCount. The list then raises ItemData for each row it needs, and the handler
 * fills that row from the stored entry at the same index. The handler is attached in
 * RegisterEventListeners and detached in UnregisterEventListeners.
 */
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using static Game.MOBADataComponent;
using UserInterface.Components;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;

namespace UserInterface.Menus.HUD.Controls
{
    [FastAccess]
    public class MobaHUDQuickChat : ContainerBase
    {
        private Sprite mc_background;
        private ScrollableListBase list_chatItem;

        /// <summary>
        /// Holds its own list, so later changes to the caller's list do not change what the row
        /// indices point at.
        /// </summary>
        private List<MobaQuickChat> _quickChatItems = new List<MobaQuickChat>();

        public ScrollableListBase ChatItems { get { return list_chatItem; } }

        public MobaHUDQuickChat() : base()
        {
            // Added to mc_content before the list, so the list is drawn on top of this 600x600
            // rectangle.
            mc_background = Draw.DrawRectangle(0, 0, 600, 600, 0x0000CC, null);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            Rectangle size = new Rectangle(0, 0, 500, 600);
            Rectangle bounds = new Rectangle(0, 0, 500, 600);

            list_chatItem = new ScrollableListBase(
                                    ListStrategies.MultiColumn,
                                    typeof(MobaHUDQuickChatItem),
                                    size,
                                    bounds,
                                    1, 1, 10, 0, false,
                                    0.1f, 0.1f, 0.75f, 20
                                );
            list_chatItem.Name = "list_chatItem";
            mc_content.AddChild(list_chatItem);
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            // Without this subscription, rows would be created but never given an entry to show.
            list_chatItem.ItemData += QuickChatItemDataHandler;
        }
        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            list_chatItem.ItemData -= QuickChatItemDataHandler;
        } 
        /// <summary>
        /// The cast works because the list was built with typeof(MobaHUDQuickChatItem). ItemIndex
        /// must be below _quickChatItems.Count.
        /// </summary>
        private void QuickChatItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as MobaHUDQuickChatItem).RefreshData(_quickChatItems[e.ItemIndex]);
        }

        public void RefreshData(List<MobaQuickChat> quickChatItems)
        {
            // Clearing first makes each call replace the entries instead of appending to them.
            _quickChatItems.Clear();
            _quickChatItems.AddRange(quickChatItems);

            // Set last, so any row filled from here on reads the new entries. For example, 3
            // entries give ItemCount 3 and indices 0 to 2.
            list_chatItem.ItemCount = _quickChatItems.Count;
        }
    }
}
