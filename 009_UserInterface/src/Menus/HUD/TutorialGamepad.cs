/*
 * Shows the gamepad pictures listed in Pages one at a time inside the popup's content. Init builds
 * the picture, the next arrow and the close button, and the touch handlers are attached only while
 * the popup has focus. Pushing stores and saves the shown flag, then opens page 0; next steps
 * forward and close pops the popup.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Menus.HUD
{
	/// <summary>
	/// The gamepad tutorial popup, pushed once when the player first takes the gamepad: the
	/// tutorial's gamepad pictures one after the other (next), and a close. Once shown, the detect
	/// popup does not push it again; closing it shows the tutorial layer the detect popup hid.
	/// </summary>
	public class TutorialGamepad : PopUpMenu
	{
		private static readonly string[] Pages =
		{
			Assets.menuTutorial.gamepad_general,
			Assets.menuTutorial.gamepad_layout,
			Assets.menuTutorial.gamepad_pve,
			Assets.menuTutorial.gamepad_pvp,
		};

		private BitmapBase mc_page;
		private SimpleButton btn_next;
		private CloseButton btn_close;

		private int _currentPage;

		public TutorialGamepad()
		{
			Name = "menu_tutorialGamepad";
		}

		protected override void Init()
		{
			base.Init();

			mc_page = new BitmapBase { Name = "mc_page" };
			mc_content.AddChild(mc_page);

			btn_next = new SimpleButton(Assets.commonButton.btn_right_arrow) { Name = "btn_next" };
			// The arrow sits 15 from the right edge and is centred vertically.
			btn_next.X = Config.Global.Master.Width - btn_next.Width - 15f;
			btn_next.Y = (Config.Global.Master.Height - btn_next.Height) * 0.5f;
			mc_content.AddChild(btn_next);

			btn_close = new CloseButton { Name = "btn_close", X = Config.Global.Master.Width - 120f, Y = 40f };
			mc_content.AddChild(btn_close);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_next.TouchEnd += NextTouchEndHandler;
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_next.TouchEnd -= NextTouchEndHandler;
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			// The flag is saved at push, before any page is seen, so it stays set even if the
			// popup is never closed.
			LocalStorageManager.SetData<bool>(LocalStorageManager.KEY_USE_GAMEPAD_TUTORIAL_SHOWED, true);
			LocalStorageManager.Save();
			ShowPage(0);
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
			if (Root.GetBridge<TutorialBridge>().IsTutorialRunning)
				Root.LayerTutorial.Visible = true;
		}

		private void ShowPage(int page)
		{
			_currentPage = page;
			mc_page.Img = Pages[page];
			// The arrow is hidden on the last page, so NextTouchEndHandler never steps past the
			// end: with four pages, page 3 hides it.
			btn_next.Visible = page < Pages.Length - 1;
		}

		private void NextTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			ShowPage(_currentPage + 1);
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}
	}
}
