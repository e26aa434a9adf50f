using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Debug
{
	/// <summary>
	/// A developer screen for checking the bitmap fonts: a line in each BitmapFont (the combat and
	/// combo numbers' fonts), written in that font; the close button closes.
	/// </summary>
	public class BitmapFontTest : MenuBase
	{
		private SimpleButton btn_close;

		public BitmapFontTest()
		{
			Name = "menu_bitmapFontTest";
			ShowFreemiumBar = false;
		}

		protected override void Init()
		{
			base.Init();
			int i = 0;
			foreach (BitmapFont font in Enum.GetValues(typeof(BitmapFont)))
			{
				BitmapText line = new BitmapText();
				line.Name = "tf_" + font;
				line.FontName = font;
				line.FontSize = 60;
				line.X = 100f;
				line.Y = 200f + i++ * 120f;
				line.Text = font + " 0123456789";
				AddChild(line);
			}
			btn_close = new SimpleButton(commonButton.button_close);
			btn_close.Name = "btn_close";
			btn_close.X = 2000f;
			btn_close.Y = 90f;
			AddChild(btn_close);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}
	}
}
