/*
 * Hosts one help page at a time inside a pop-up menu. OnPush reads an optional HelpParams to
 * choose a group and starting page, and RefreshDisplay swaps the matching HelpPage into
 * mc_pageContainer, wires its listeners and sets the title. RefreshNavigation then shows either a
 * tab strip for tabbed pages or a page counter with prev/next arrows. The arrow and tab handlers
 * pass page changes to the current page. The handlers attach to controls created in Init, so Init
 * has to have run before RegisterBaseListeners.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Help.Controls;
using UserInterface.Utilities;



namespace UserInterface.Menus.Help
{
	public class Help : PopUpMenu
	{
		/// <summary>
		/// Null until the first RefreshDisplay and replaced on every later one; its listeners are
		/// released together with the menu's own.
		/// </summary>
		public HelpPage CurrentHelp { get; private set; }

		private Sprite mc_background;
		private Sprite mc_pageContainer;
		private BitmapBase mc_glow;		
		private TextBase tf_page;
		private TextBase tf_title;
		private SimpleButton btn_close;					
		private SimpleButton btn_prev;
		private SimpleButton btn_next;
		private ScrollableListBase list_tabs;

		public Help()
		{
			Name = "menu_help";
			TitleStrId = "Help";
			ViewId = "menu_help";
			BlockerAlpha = 0.9f;
		}
		
		protected override void Init()
		{
			base.Init();
			// The blocker behind the pop-up is tinted to the panel's dark tone, then its alpha is
			// set again to keep it at 0.9.
			Colorize.Tint(mc_blocker, 0x1E2136);
			BlockerAlpha = 0.9f;
			
			// background
			mc_background = new Sprite();
			mc_background.AddChild( new NineSliceBase(menuPopup.popup_strechable, 1340, 850));
			mc_background.AddChild(new NineSliceBase(menuPopup.popup_strechable, 1340, 850));
							
			
			mc_background.Name = "mc_background";
			mc_background.X = 357;
			mc_background.Y = 154;
			mc_content.AddChild(mc_background);
			
			
			// glow
			mc_glow = new BitmapBase( commonMisc.line_glow );
			mc_glow.Name = "mc_glow";
			mc_glow.X = 560;
			mc_glow.Y = 912;
			mc_glow.ScaleX = 1f;
			mc_glow.ScaleY = 1f;
			Colorize.Tint(mc_glow, 0xC890CA);
			mc_glow.Alpha = 0.5f;
			mc_content.AddChild(mc_glow);

			// page sprite container
			mc_pageContainer = new Sprite();
			mc_pageContainer.Name = "mc_pageContainer";
			mc_pageContainer.X = 357;
			// Sits at the panel's origin, so help pages place their children relative to the panel
			// rather than the screen.
			mc_pageContainer.Y = 153;			
			mc_content.AddChild(mc_pageContainer);
			
			// navigation buttons
			btn_prev = new SimpleButton( menuHelp.help_navigation, true );
			btn_prev.Name = "btn_prev";
			btn_prev.X = 440; btn_prev.Y = 550;
			// Arrows start dimmed and ignore touches; RefreshNavigation enables them based on the
			// current page.
			btn_prev.Alpha = 0.25f;
			btn_prev.MouseChildren = false;
			btn_prev.MouseEnabled = false;
			btn_prev.SfxTouchEnd = "sfx_ui_move";
			mc_content.AddChild( btn_prev );
			
			btn_next = new SimpleButton( menuHelp.help_navigation, true );
			btn_next.Name = "btn_next";
			// Reuses the previous-arrow art turned 180 degrees so it points the other way.
			btn_next.RotationZ = 180;
			btn_next.X = 1612; btn_next.Y = 550;
			btn_next.Alpha = 0.25f;
			btn_next.MouseChildren = false;
			btn_next.MouseEnabled = false;
			btn_next.SfxTouchEnd = "sfx_ui_move";
			mc_content.AddChild( btn_next );
						
			
			// title
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 640;
			tf_title.Y = 230;
			tf_title.Width = 800;
			tf_title.TextColor = 0xEAECF6;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 60;
			mc_content.AddChild( tf_title );
			
			// page
			tf_page = new TextBase();
			tf_page.Name = "tf_page";
			tf_page.X = 370;
			tf_page.Y = 230;
			tf_page.Width = 150;
			tf_page.TextColor = 0xA1BFFE;
			tf_page.FontName = "BebasNeue";
			tf_page.FontSize = 50;
			mc_content.AddChild( tf_page );
			
			
			btn_close = new SimpleButton( commonButton.button_close);
			btn_close.Name = "btn_close";
			btn_close.X = 1560; btn_close.Y = 190;
			btn_close.SfxTouchEnd = "sfx_ui_back";
			mc_content.AddChild( btn_close );
							
			
			// create factory for tab buttons
			Rectangle btn_area = new Rectangle(0, 0, 610, 150);
			
			list_tabs = new ScrollableListBase(ListStrategies.FROM_LEFT, typeof(CommonTabButton), btn_area, btn_area, btn_area.Width / btn_area.Width, 1, 0, 0, false, 0.1f, 0.1f, 0.25f * 3, 20);
			
			list_tabs.Name = "list_tabs";
			list_tabs.AddMask();
			list_tabs.SfxItemTap = "sfx_ui_tabs";
			list_tabs.ScaleX = 2;
			list_tabs.ScaleY = -1.35f;
			list_tabs.X = 340; list_tabs.Y = 340;
			// Hidden until a tabbed page is shown; RefreshNavigation toggles it.
			list_tabs.Visible = false;
			mc_content.AddChild( list_tabs );

			// register btn_close as the help button
			TutorialBridgeRef.RegisterTarget("help_btn_close", btn_close);
		}
		
		
		protected override void Destroy()
		{
			// unregister it from tutorial
			TutorialBridgeRef.UnregisterTarget("help_btn_close");
			base.Destroy();
		}
		
		
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			// Any other parameter, including null, falls back to TeamSelection at page 0.
			if (e.Param is HelpParams)
			{
				HelpParams par = e.Param as HelpParams;
				RefreshDisplay(par.Group, par.Page);
			}
			else
			{
				RefreshDisplay(HelpGroups.TeamSelection);
			}
		}
		
		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
		}
		
		protected override void OnFocusOut(object sender, System.EventArgs e)
		{
			base.OnFocusOut(sender, e);
		}
		
		
		protected override void RegisterBaseListeners()
		{
			base.RegisterBaseListeners();
			
			btn_next.TouchEnd += NextBtnTouchEndHandler;
			btn_prev.TouchEnd += PrevBtnTouchEndHandler;
			btn_close.TouchEnd += CloseBtnTouchEndHandler;
			
			list_tabs.ItemData += TabsItemDataHandler;
			list_tabs.ItemSelect += TabsItemSelectHandler;
			list_tabs.ItemDeselect += TabsItemDeselectionHandler;
		}
		
		protected override void UnregisterBaseListeners()
		{
			base.UnregisterBaseListeners();
			
			btn_next.TouchEnd -= NextBtnTouchEndHandler;
			btn_prev.TouchEnd -= PrevBtnTouchEndHandler;
			btn_close.TouchEnd -= CloseBtnTouchEndHandler;
			
			list_tabs.ItemData -= TabsItemDataHandler;
			list_tabs.ItemSelect -= TabsItemSelectHandler;
			list_tabs.ItemDeselect -= TabsItemDeselectionHandler;
			
			// The current page's listeners were registered by RefreshDisplay, so they are released
			// here as well.
			if (CurrentHelp != null)
				CurrentHelp.UnregisterBaseListeners();
		}
		
		
		private void NextBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Afterwards RefreshNavigation re-reads Page to update the counter and arrow states.
			CurrentHelp.ChangePage(CurrentHelp.Page + 1);
			RefreshNavigation();
		}
		
		private void PrevBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			CurrentHelp.ChangePage(CurrentHelp.Page - 1);
			RefreshNavigation();
		}
		
		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Closing removes this menu from the menu stack.
			MenuStack.Pop();
		}
		
		
		private void RefreshDisplay(HelpGroups group, int page = 0)
		{
			// The old page is detached first, so the container holds at most one page.
			if (CurrentHelp != null)
			{
				mc_pageContainer.RemoveChild(CurrentHelp);
				CurrentHelp = null;
			}
			
			switch(group)
			{
				case HelpGroups.Evolution:
					CurrentHelp = new HelpEvolution();
					break;
				
				case HelpGroups.PowerUp:
					CurrentHelp = new HelpPowerUp();
					break;
				
				case HelpGroups.TeamSelection:
					CurrentHelp = new HelpTeamSelection();
					break;
				
				case HelpGroups.TeamSelectionArena:
					CurrentHelp = new HelpTeamSelectionArena();
					break;
				
				case HelpGroups.TeamSelectionAutoReplay:
					CurrentHelp = new HelpTeamSelectionAutoReplay();
					break;
			}
	        
			// Order matters: the page is wired, moved to the requested page and added before
			// RefreshNavigation reads its Page and PageCount.
			CurrentHelp.RegisterBaseListeners();
			CurrentHelp.ChangePage(page);
			mc_pageContainer.AddChild(CurrentHelp);
			
			tf_title.StringID = CurrentHelp.TitleStrId;
			
			RefreshNavigation();
		}
		
		
		private void RefreshNavigation()
		{
			// Tabbed pages replace the title, the counter and the arrows with tabs, one per page,
			// with the current page's tab selected.
			if (CurrentHelp.IsTabbed)
			{
				list_tabs.Visible = true;
				
				list_tabs.ItemCount = CurrentHelp.PageCount;
				list_tabs.SelectedIndex = CurrentHelp.Page;
				
				tf_title.Visible = false;
				tf_page.Visible = false;
				btn_next.Visible = false;
				btn_prev.Visible = false;
				
				return;
			}
			
			// Example: page 0 of 3 gives "1/3", prev is disabled at alpha 0.25 and next is enabled
			// at alpha 1. On page 2 it gives "3/3" and only prev is enabled. A single page hides
			// both arrows.
			tf_page.Text = (CurrentHelp.Page + 1) + "/" + CurrentHelp.PageCount;
			tf_title.Visible = true;
			tf_page.Visible = true;
			
			btn_next.Visible = btn_prev.Visible = (CurrentHelp.PageCount > 1);
			btn_prev.MouseEnabled = (CurrentHelp.Page > 0);
			btn_next.MouseEnabled = (CurrentHelp.Page + 1 < CurrentHelp.PageCount);
			
			btn_prev.Alpha = btn_prev.MouseEnabled ? 1 : 0.25f;
			btn_next.Alpha = btn_next.MouseEnabled ? 1 : 0.25f;
			
			list_tabs.Visible = false;
		}
		
		
		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			CommonTabButton tabButton = e.DisplayItem as CommonTabButton;
			
			// Highlight is set before the bounds check, so tabs without a title still show the
			// correct selection.
			tabButton.IsSelected = (list_tabs.SelectedIndex == e.ItemIndex);
			
			// Indices outside TabTitles get no label; for example, PageCount 4 with three titles
			// leaves the fourth tab unlabeled.
			if (e.ItemIndex < 0 || e.ItemIndex >= CurrentHelp.TabTitles.Length)
			{
				return;
			}
			
			tabButton.LabelID = CurrentHelp.TabTitles[e.ItemIndex];
			tabButton.Textfield.ScaleY = -1;
			tabButton.Textfield.ScaleX = 0.7f;
			// Label is pushed right by a fifth of the button's width.
			tabButton.Textfield.X = tabButton.Width * 0.2f;
		}
		
		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as CommonTabButton).IsSelected = true;
			// Switches the page directly; navigation is not refreshed here, because the tab strip
			// already reflects the selection.
			CurrentHelp.ChangePage(e.ItemIndex);
		}
		
		private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as CommonTabButton).IsSelected = false;
		}
	}
}
