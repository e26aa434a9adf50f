/*
 * Runs the age gate's birthday pop-up. Init builds the centred frame, three digit-only inputs and
 * two buttons. Confirm builds an invariant year-month-day string, parses it and rejects invalid or
 * future dates with an alert. A valid date is handed to the AgeGating menu in the stack before the
 * pop-up pops. Close pops without a date.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Menus.Settings;

namespace UserInterface.Menus.Setting
{
	/// <summary>
	/// The age gate's birthday entry popup: a day, month and year that make a past date go back
	/// to the AgeGating screen below it.
	/// </summary>
	public class AgeGatingEnterBirthday : PopUpMenu
	{
		private TextBase tf_input_day;
		private TextBase tf_input_month;
		private TextBase tf_input_year;
		private SimpleButton btn_confirm;
		private CloseButton btn_close;

		public AgeGatingEnterBirthday()
		{
			Name = "menu_ageGatingEnterBirthday";
		}

		protected override void Init()
		{
			base.Init();
			NineSliceBase mc_background = new NineSliceBase(UserInterface.Assets.menuPopup.popup_strechable, 1000f, 600f, 2f);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			// Day and month take up to 2 digits, year up to 4.
			tf_input_day = AddInput("tf_input_day", 100f, 2);
			tf_input_month = AddInput("tf_input_month", 350f, 2);
			tf_input_year = AddInput("tf_input_year", 600f, 4);
			btn_confirm = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange, false, 0.74f);
			btn_confirm.Name = "btn_confirm";
			btn_confirm.X = 300f;
			btn_confirm.Y = 400f;
			btn_confirm.LabelID = "menu.common_btn_ok";
			mc_content.AddChild(btn_confirm);
			btn_close = new CloseButton();
			btn_close.Name = "btn_close";
			btn_close.X = 900f;
			mc_content.AddChild(btn_close);
			// Centres the frame in the master stage, half the spare width on each side.
			mc_content.X = (UserInterface.Config.Global.Master.Width - mc_background.Width) * 0.5f;
			ContentY = (UserInterface.Config.Global.Master.Height - mc_background.Height) * 0.5f;
		}

		private TextBase AddInput(string name, float x, int maxChars)
		{
			TextBase input = new TextBase();
			input.Name = name;
			input.TextfieldType = TextfieldType.Input;
			input.KeyboardType = SoftKeyboardType.NUMERIC;
			// Only digits can be typed, so an empty field is the only non-numeric case, and it
			// makes the parse fail.
			input.Restrict = "0-9";
			input.MaxChars = maxChars;
			input.X = x;
			input.Y = 200f;
			input.Width = 200f;
			input.Height = 86f;
			input.FontName = "Roboto";
			input.FontSize = 40;
			mc_content.AddChild(input);
			return input;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		private void ConfirmTouchEndHandler(object sender, TouchEventArgs e)
		{
			DateTime birthday;
			// Day 7, month 3 and year 2001 give "2001-3-7", parsed as March 7, 2001; day 31 with
			// month 2 fails to parse.
			if (!DateTime.TryParse(tf_input_year.PlainText + "-" + tf_input_month.PlainText + "-" + tf_input_day.PlainText, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out birthday)
				|| birthday > DateTime.Today)
			{
				Root.GetControl<GenericAlert>().Alert("menu.realinfo_popuperror_body", "menu.ageGating_coppa_error_title_2", "menu.realinfo_popuperror_back", "menu.common_btn_cancel");
				return;
			}
			// The date is handed over before the pop, while AgeGating is still found in the stack;
			// if it is absent, the pop-up only closes.
			Root.MenuStack.GetMenuByType<AgeGating>()?.SetBirthday(birthday);
			Root.MenuStack.Pop();
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs e)
		{
			// Closing leaves the AgeGating screen's birthday as it was.
			Root.MenuStack.Pop();
		}
	}
}
