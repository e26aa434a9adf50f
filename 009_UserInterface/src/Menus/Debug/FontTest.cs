/*
 * Writes each listed font's name in that font, one line per font, stacked down the screen, and the
 * close button pops the screen. The lines are built once in Init and never change.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Debug
{
	/// <summary>
	/// A developer screen for checking the fonts: a line in each font the screens' texts name,
	/// written in that font; the close button closes.
	/// </summary>
	public class FontTest : MenuBase
	{
		/// <summary>
		/// Adding a name here adds a line, because the Init loop runs over the array's length.
		/// </summary>
		private static readonly string[] Fonts = { "BebasNeue", "Roboto", "Roboto-Bold", "LatinTitle", "LatinRegular" };

		private List<TextBase> _lines = new List<TextBase>();
		private SimpleButton btn_close;

		public FontTest()
		{
			Name = "menu_fontTest";
			ShowFreemiumBar = false;
		}

		protected override void Init()
		{
			base.Init();
			for (int i = 0; i < Fonts.Length; i++)
			{
				TextBase line = new TextBase();
				line.Name = "tf_font" + i;
				line.FontName = Fonts[i];
				line.FontSize = 50;
				line.Width = 1600f;
				line.X = 100f;
				// Lines start at 200 and step by 120, so the fifth font (index 4) sits at 680.
				line.Y = 200f + i * 120f;
				line.Text = Fonts[i];
				AddChild(line);
				_lines.Add(line);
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
