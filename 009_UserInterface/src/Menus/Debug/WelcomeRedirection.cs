/*
 * A debug popup that lists the string constants of LiveOpsRedirections as buttons and asks the
 * LiveOps bridge to redirect to the chosen one. Init builds the background, the buttons and a
 * recycling list inside mc_content. Each focus-in reloads the constants and disables Confirm.
 * Selecting a row turns its background blue and enables Confirm, and deselecting reverses both.
 * Confirm pops every menu above the root class and then calls DebugRedirect with the selected
 * string, while Cancel pops only this popup.
 */
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Bridges.LiveOps;

namespace UserInterface.Menus.Debug
{
	public class WelcomeRedirection : PopUpMenu
	{
		//////////////
		// COMPONENTS
		private ScrollableListBase list_redirections;
		private SimpleButton btn_confirm;
		private SimpleButton btn_cancel;
		private NineSliceBase mc_background;

		//////////
		// PUBLIC
		public List<string> Redirections { get; set; }

		////////
		// INIT
		public WelcomeRedirection() :
			base()
		{
			Name = "menu_welcomeRedirection";
		}

		protected override void Init()
		{
			base.Init();

			mc_background = new NineSliceBase(menuPopup.popup_strechable, 1320, 1065, 2) { Name = "mc_background" };
			mc_content.AddChild(mc_background);

			btn_confirm = new SimpleButton(commonButton.btn_large) { Name = "btn_confirm", X = 600, Y = 848, LabelID = "menu.common_btn_accept" };
			mc_content.AddChild(btn_confirm);

			btn_cancel = new SimpleButton(commonButton.btn_large) { Name = "btn_cancel", X = 200, Y = 848, LabelID = "menu.common_btn_cancel" };
			mc_content.AddChild(btn_cancel);

			// Redirections List
			list_redirections = new ScrollableListBase(ListStrategies.STRATEGY_RECYCLING, typeof(SimpleButton), new Rectangle(0f, 0, 1000, 600), new Rectangle(0f, 0, 1000, 600), 0.75f, 3, 20, 20f) { Name = "list_langugages", X = 160, Y = 200 };
			// Center runs last, once every child has been added to mc_content.
			list_redirections.AddMask();
			mc_content.AddChild(list_redirections);

			Center();
		}
		
		/////////////////////
		// MENU STATE UPDATES
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
			btn_cancel.TouchEnd += CancelTouchEndHandler;
			list_redirections.ItemData += LanguageItemDataHandler;
			list_redirections.ItemSelect += LanguageItemSelectHandler;
			list_redirections.ItemDeselect += LanguageItemDeselectHandler;

		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
			btn_cancel.TouchEnd -= CancelTouchEndHandler;
			list_redirections.ItemData -= LanguageItemDataHandler;
			list_redirections.ItemSelect -= LanguageItemSelectHandler;
			list_redirections.ItemDeselect -= LanguageItemDeselectHandler;
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// Unlike a one-time load, the constants are read again and the list is resized on
			// every focus-in.
			Redirections = ReflectionUtilities.GetConstantsValues<string>(typeof(LiveOpsRedirections));
			list_redirections.ItemCount = Redirections.Count;

			// Confirm stays disabled until LanguageItemSelectHandler enables it, so Redirections
			// is indexed by SelectedIndex only after a row has been picked.
			btn_confirm.MouseEnabled = false;
		}

		private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The manager reference is kept in a local before the stack is popped, and the
			// redirect is requested only after the pop.
			var rootManager = Root;
			MenuStack.PopAllAbove(Root.RootClass);

			rootManager.GetBridge<LiveOpsBridge>().DebugRedirect(Redirections[list_redirections.SelectedIndex]);
		}

		private void CancelTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}

		//////////////////
		// ITEM HANDLING
		private void LanguageItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as SimpleButton;

			item.Label = Redirections[e.ItemIndex];
			// Every data refresh resets the plain background, so a recycled button does not keep
			// the blue selected look from another row.
			item.AddBackground(commonButton.btn_large, false, true);
		}

		private void LanguageItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as SimpleButton;

			item.AddBackground(commonButton.btn_large_blue, false, true);
			btn_confirm.MouseEnabled = true;
		}

		private void LanguageItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			var item = e.DisplayItem as SimpleButton;

			item.AddBackground(commonButton.btn_large, false, true);
			// Deselecting a row disables Confirm again until another row is selected.
			btn_confirm.MouseEnabled = false;

		}
	}
}
