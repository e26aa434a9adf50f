/*
 * A debug menu that, while it has the focus, listens for touch ends on the whole stage and writes
 * the name of the touched object into a text line. Because both handlers are added and removed in
 * the focused-listener hooks, the stage listener stops reporting when the menu loses focus, and
 * the close button pops the menu.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Debug
{
	/// <summary>
	/// A developer screen for checking which children take touches: a touch anywhere on the stage
	/// shows the name of the object that took it; the close button closes.
	/// </summary>
	public class MouseEnabledTest : MenuBase
	{
		private TextBase tf_target;
		private SimpleButton btn_close;

		public MouseEnabledTest()
		{
			Name = "menu_mouseEnabledTest";
			ShowFreemiumBar = false;
		}

		protected override void Init()
		{
			base.Init();
			tf_target = new TextBase();
			tf_target.Name = "tf_target";
			tf_target.FontSize = 50;
			tf_target.Width = 1600f;
			tf_target.X = 100f;
			tf_target.Y = 200f;
			// The label takes no touches, so a tap on it reports what lies beneath it rather than
			// the label's own name.
			tf_target.MouseEnabled = false;
			AddChild(tf_target);
			btn_close = new SimpleButton(commonButton.button_close);
			btn_close.Name = "btn_close";
			btn_close.X = 2000f;
			btn_close.Y = 90f;
			AddChild(btn_close);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			Stage.TouchEnd += StageTouchEndHandler;
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			Stage.TouchEnd -= StageTouchEndHandler;
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			tf_target.Text = touchEvent.Target?.Name;
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}
	}
}
