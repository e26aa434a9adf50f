/*
 * Switches between the cheat tab containers with a horizontal row of tab buttons. Init creates the
 * tab instances and the button list. The first focus inserts each tab hidden, beneath every other
 * child, then sizes the list and selects tab 0. After that, the select and deselect handlers show
 * one tab, hide the other and mark the matching button.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Debug.Cheat.Controls;

namespace UserInterface.Menus.Debug.Cheat
{
	/// <summary>
	/// The cheat screen, registered for developers only: a tab button per cheat tab beside it
	/// (QA, gear, goals, captcha, levels); the tabs are put on the screen once (each builds itself
	/// then), the selected one shown, and the close button closes.
	/// </summary>
	public class Cheat : MenuBase
	{
		private ContainerBase[] _tabs;
		private ScrollableListBase list_tabs;
		private SimpleButton btn_close;

		public Cheat()
		{
			Name = "menu_cheat";
			ShowFreemiumBar = false;
		}

		protected override void Init()
		{
			base.Init();
			_tabs = new ContainerBase[] { new QualityAssuranceTab(), new GearAddTab(), new GoalsTab(), new CaptchaTab(), new LevelDesingerTab() };

			Rectangle listRect = new Rectangle(0f, 0f, 1952f, 144f);
			list_tabs = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(CommonTabButton), listRect, listRect, 0.6f, 1, 0f, 0f);
			list_tabs.Name = "list_tabs";
			list_tabs.X = 40f;
			list_tabs.Y = 90f;
			list_tabs.AddMask();
			AddChild(list_tabs);

			btn_close = new SimpleButton(commonButton.button_close);
			btn_close.Name = "btn_close";
			btn_close.X = 2000f;
			btn_close.Y = 90f;
			AddChild(btn_close);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_tabs.ItemData += TabsItemDataHandler;
			list_tabs.ItemSelect += TabsItemSelectHandler;
			list_tabs.ItemDeselect += TabsItemDeselectHandler;
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_tabs.ItemData -= TabsItemDataHandler;
			list_tabs.ItemSelect -= TabsItemSelectHandler;
			list_tabs.ItemDeselect -= TabsItemDeselectHandler;
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// IsDataUpToDate makes this setup run only once; later focuses keep whichever tab was
			// last selected.
			if (!IsDataUpToDate)
			{
				IsDataUpToDate = true;
				foreach (ContainerBase tab in _tabs)
				{
					// A tab that already has a parent is not added a second time.
					if (tab.Parent == null)
					{
						tab.Visible = false;
						// Index 0 puts the tab behind the tab list and the close button, so both
						// stay on top and remain tappable.
						AddChildAt(tab, 0);
					}
				}
				list_tabs.ItemCount = _tabs.Length;
				list_tabs.SelectedIndex = 0;
			}
		}

		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			CommonTabButton button = e.DisplayItem as CommonTabButton;
			// The label is the tab's class name, so renaming a tab class changes its button text.
			button.Label = _tabs[e.ItemIndex].GetType().Name;
			button.IsSelected = list_tabs.SelectedIndex == e.ItemIndex;
		}

		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			_tabs[e.ItemIndex].Visible = true;
			// The `is` pattern means a display item of another type still shows the tab but marks
			// no button.
			if (e.DisplayItem is CommonTabButton button)
			{
				button.IsSelected = true;
			}
		}

		private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			_tabs[e.ItemIndex].Visible = false;
			if (e.DisplayItem is CommonTabButton button)
			{
				button.IsSelected = false;
			}
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}
	}
}
