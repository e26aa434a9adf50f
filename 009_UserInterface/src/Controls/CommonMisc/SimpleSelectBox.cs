/*
 * Builds a drop-down select control from a caller-supplied button and an inner ListBase created
 * for the given item type. The box forwards count, selection, item factory and the list events
 * straight to the inner list. Tapping the button toggles the list between two positions. One is
 * just below the button. The other is directly above the origin, where a mask that starts under
 * the button hides it. Picking an item closes the list, and setting ItemCount rebuilds the mask at
 * the list's new size and closes the box.
 */
using System;

using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.Bridges.Sound;
using Game;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Controls.CommonMisc
{
	[Aspected] internal class SimpleSelectBox : ContainerBase
	{
		//************************************************************
		//* Protected fields
		//************************************************************
		private bool _isOpen;
		protected Type _itemType;
		protected ButtonBase btn_open;
		protected ListBase list_items;
		protected Sprite mc_mask;
		//************************************************************
		//* Public properties
		//************************************************************
        [dp] public bool IsOpen {
			get { return _isOpen; }
			set { _isOpen = value; }
		}

        [dp] public int ItemCount {
			get { return list_items.ItemCount; }
            // A new count changes the list's size, so the mask is redrawn and the box closed; a
            // list growing to 300 high then sits hidden at Y -300.
            set {
				list_items.ItemCount = value;
				SetMask();
			}
		}
        [dp] public int SelectedIndex {
			get { return list_items.SelectedIndex; }
			set { list_items.SelectedIndex = value; }
		}

        [dp] public ListView.CreateItemDelegate CreateItemFunction {
			get { return list_items.CreateItemFunction; }
			set { list_items.CreateItemFunction = value; }
		}

		/// <summary>
		/// Each event here adds and removes the handler on the inner list directly, so
		/// UnregisterEventListeners never touches handlers attached through these events.
		/// </summary>
		public event Ixtarex.Engine.UI.Controls.List.ItemCreatedDelegate ItemCreated {
			add { list_items.ItemCreated += value; }
			remove { list_items.ItemCreated -= value; }
		}
		public event EventHandler ItemCountSet {
			add { list_items.ItemCountSet += value; }
			remove { list_items.ItemCountSet -= value; }
		}
		public event Ixtarex.Engine.UI.Controls.List.ItemDisposedDelegate ItemDisposed {
			add { list_items.ItemDisposed += value; }
			remove { list_items.ItemDisposed -= value; }
		}
		public event Ixtarex.Engine.UI.Controls.List.ItemDataDelegate ItemData {
			add { list_items.ItemData += value; }
			remove { list_items.ItemData -= value; }
		}
		public event Ixtarex.Engine.UI.Controls.List.ItemHoldDelegate ItemHold {
			add { list_items.ItemHold += value; }
			remove { list_items.ItemHold -= value; }
		}

		public event Ixtarex.Engine.UI.Controls.List.ItemSelectDelegate ItemSelect {
			add { list_items.ItemSelect += value; }
			remove { list_items.ItemSelect -= value; }
		}
		public event Ixtarex.Engine.UI.Controls.List.ItemDeselectDelegate ItemDeselect {
			add { list_items.ItemDeselect += value; }
			remove { list_items.ItemDeselect -= value; }
		}
		public event Ixtarex.Engine.UI.Controls.List.ItemTapDelegate ItemTap {
			add { list_items.ItemTap += value; }
			remove { list_items.ItemTap -= value; }
		}
        [dp] public ButtonBase Btn_open {
			get { return btn_open; }
            private set { }
        }

		public SimpleSelectBox(ButtonBase button, Type itemType)
		{
			btn_open = button;
			_itemType = itemType;
			mc_mask = new Sprite();
			mc_mask.Name = "mc_mask";
			list_items = new ListBase(_itemType);
			list_items.Name = "list_items";
			// The button is added after the list, so it comes later in the child order.
			this.AddChild(list_items);
			this.AddChild(btn_open);
		}
		//************************************************************
		//* Protected methods
		//************************************************************
		protected override void RegisterEventListeners()
		{
			btn_open.TouchEnd += SelectedBtnTouchEndHandler;
			list_items.ItemSelect += ItemSelectHandler;
		}

		protected override void UnregisterEventListeners()
		{
			btn_open.TouchEnd -= SelectedBtnTouchEndHandler;
			list_items.ItemSelect -= ItemSelectHandler;
		}

		protected virtual void ItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			// Closes after a pick by moving the list entirely above the origin, outside the mask.
			list_items.Y = -list_items.Height;
			IsOpen = false;
		}

		protected virtual void SelectedBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			// With a 50-high button and a 200-high list, closing puts the list at -200..0 and
			// opening puts it at 50..250, exactly the masked area.
			if (IsOpen)
			{
				list_items.Y = -list_items.Height;
			}
			else
			{
				list_items.Y = btn_open.Height;
			}
			// The flag flips after the move, so the branch above reads the state from before the
			// tap.
			IsOpen = !IsOpen;
		}

		protected virtual void SetMask()
		{
			mc_mask.Graphics.BeginFill(0x00ffff);
			// The mask rectangle takes the list's current width and height.
			mc_mask.Graphics.DrawRect(0, 0, list_items.Width, list_items.Height);
			mc_mask.Graphics.EndFill();
			list_items.Y = -list_items.Height;
			// Placing the mask under the button and the list above zero leaves them no overlap, so
			// the list starts hidden.
			mc_mask.Y = btn_open.Height;
			list_items.Mask = mc_mask;
			IsOpen = false;
		}
	}
}
