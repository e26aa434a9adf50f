/*
 * Shows the screen after a won level. OnPush keeps the pushed ResultScreenParams and starts the
 * victory music. OnFocusIn writes the stored end time into the timer text, and the main menu
 * button leaves the screen. Init builds the widgets once. The button's handler is attached only
 * while the menu has focus, so the Register and Unregister methods must stay paired.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActionResult
{
	/// <summary>
	/// The result screen of a won PvE level: its title, the level's time (the HUD's result
	/// parameters) and the main menu button, which goes back to the hub as the defeat's does.
	/// </summary>
	public class Victory : MenuBase
	{
		private ResultScreenParams _resultScreenArgs;
		private TextBase tf_victory;
		private TextBase tf_endTime;
		private SimpleButton btn_mainMenu;

		public Victory()
		{
			Name = "menu_victory";
			ShowFreemiumBar = false;
			ViewId = "menu_victory";
		}

		protected override void Init()
		{
			base.Init();
			tf_victory = new TextBase();
			tf_victory.Name = "tf_victory";
			// Centres the 1024-wide title on the master centre: its left edge sits 512 (half the
			// width) left of the centre.
			tf_victory.X = Config.Global.Master.Center.X - 512f;
			tf_victory.Y = 250f;
			tf_victory.Width = 1024f;
			tf_victory.FontName = "BebasNeue";
			tf_victory.FontSize = 200;
			tf_victory.StringID = "menu.endscenario_victory";
			AddChild(tf_victory);

			tf_endTime = new TextBase();
			tf_endTime.Name = "tf_timer";
			tf_endTime.Width = 200f;
			tf_endTime.X = 1810f;
			tf_endTime.Y = 185f;
			tf_endTime.FontName = "BebasNeue";
			tf_endTime.FontSize = 50;
			tf_endTime.Align = TextFormatAlign.RIGHT;
			AddChild(tf_endTime);

			btn_mainMenu = new SimpleButton(commonButton.btn_large);
			btn_mainMenu.Name = "btn_mainMenu";
			btn_mainMenu.X = 88f;
			btn_mainMenu.Y = 1010f;
			btn_mainMenu.ScaleX = btn_mainMenu.ScaleY = 0.75f;
			btn_mainMenu.LabelID = "menu.endscenario_mainmenu";
			AddChild(btn_mainMenu);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_mainMenu.TouchEnd += MainMenuTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_mainMenu.TouchEnd -= MainMenuTouchEndHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			// An `as` cast, so a missing parameter or one of another type leaves the field null;
			// OnFocusIn checks for null before it reads the time.
			_resultScreenArgs = e.Param as ResultScreenParams;
			Root.GetBridge<SoundBridge>().PlayMusic("m_ui_victory");
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// The time is written only when params exist and EndTime differs from its default
			// value; otherwise the timer text keeps whatever it already held.
			if (_resultScreenArgs != null && _resultScreenArgs.EndTime != default(Time))
				tf_endTime.Text = TextUtilities.FormatTime((double)_resultScreenArgs.EndTime.Milliseconds);
		}

		private void MainMenuTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// There are three exits. In the Action environment the tutorial bridge is told this
			// view is left and the hub is loaded. Otherwise, if the root menu is already on the
			// stack, everything above it is popped; if not, it is pushed.
			if (Root.Environment == RootManager.EnvironmentTypes.Action)
			{
				TutorialBridgeRef.DispatchExitView(ViewId);
				Root.GetBridge<GameplayBridge>().LoadHUB();
			}
			else if (MenuStack.GetMenuIndexInStack(Root.RootClass) != MenuStack.INVALID_INDEX)
			{
				MenuStack.PopAllAbove(Root.RootClass);
			}
			else
			{
				MenuStack.Push(Root.RootClass, null);
			}
		}
	}
}
