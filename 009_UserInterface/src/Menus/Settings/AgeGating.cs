using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Throbber;

namespace UserInterface.Menus.Settings
{
	/// <summary>
	/// The age gate screen that the compliancy bridge pushes: the player's birthday (entered in
	/// AgeGatingEnterBirthday) and gender go to the compliance library through the bridge.
	/// </summary>
	public class AgeGating : MenuBase
	{
		private TextBase tf_title;
		private TextBase tf_birthday;
		private SimpleButton btn_birthday;
		private AgeGatingCheckbox mc_male;
		private AgeGatingCheckbox mc_female;
		private SimpleButton btn_confirm;

		public DateTime? Birthday { get; private set; }

		public AgeGating()
		{
			Name = "menu_ageGating";
			ShowFreemiumBar = false;
		}

		protected override void Init()
		{
			base.Init();
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 400f;
			tf_title.Y = 100f;
			tf_title.Width = 1120f;
			tf_title.Height = 84f;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 80;
			tf_title.StringID = "menu.ageGating_welcome";
			AddChild(tf_title);
			tf_birthday = new TextBase();
			tf_birthday.Name = "tf_birthday";
			tf_birthday.X = 560f;
			tf_birthday.Y = 300f;
			tf_birthday.Width = 800f;
			tf_birthday.Height = 60f;
			tf_birthday.FontName = "Roboto";
			tf_birthday.FontSize = 40;
			AddChild(tf_birthday);
			btn_birthday = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_birthday.Name = "btn_birthday";
			btn_birthday.X = 720f;
			btn_birthday.Y = 380f;
			AddChild(btn_birthday);
			mc_male = new AgeGatingCheckbox { Name = "mc_male", X = 760f, Y = 520f };
			AddChild(mc_male);
			mc_female = new AgeGatingCheckbox { Name = "mc_female", X = 1060f, Y = 520f };
			AddChild(mc_female);
			btn_confirm = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange, false, 0.74f);
			btn_confirm.Name = "btn_confirm";
			btn_confirm.X = 720f;
			btn_confirm.Y = 700f;
			btn_confirm.LabelID = "menu.ageGating_accept_and_play";
			AddChild(btn_confirm);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_birthday.TouchEnd += BirthdayTouchEndHandler;
			mc_male.TouchEnd += MaleTouchEndHandler;
			mc_female.TouchEnd += FemaleTouchEndHandler;
			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_birthday.TouchEnd -= BirthdayTouchEndHandler;
			mc_male.TouchEnd -= MaleTouchEndHandler;
			mc_female.TouchEnd -= FemaleTouchEndHandler;
			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
		}

		/// <summary>
		/// Called by AgeGatingEnterBirthday with the date the player entered.
		/// </summary>
		public void SetBirthday(DateTime birthday)
		{
			Birthday = birthday;
			tf_birthday.PlainText = birthday.ToString("yyyy-MM-dd");
		}

		private void BirthdayTouchEndHandler(object sender, TouchEventArgs e)
		{
			Root.MenuStack.Push(typeof(UserInterface.Menus.Setting.AgeGatingEnterBirthday));
		}

		// The two gender boxes exclude each other; neither set is "not specified".
		private void MaleTouchEndHandler(object sender, TouchEventArgs e)
		{
			mc_female.Checked = false;
		}

		private void FemaleTouchEndHandler(object sender, TouchEventArgs e)
		{
			mc_male.Checked = false;
		}

		private void ConfirmTouchEndHandler(object sender, TouchEventArgs e)
		{
			if (Birthday == null)
			{
				Root.MenuStack.Push(typeof(UserInterface.Menus.Setting.AgeGatingEnterBirthday));
				return;
			}
			DateTime today = DateTime.Today;
			int age = today.Year - Birthday.Value.Year;
			if (Birthday.Value.Date > today.AddYears(-age))
			{
				age--;
			}
			string gender = mc_male.Checked ? "male" : mc_female.Checked ? "female" : "unspecified";
			// The bridge ends this transaction when the library's restrictions come back.
			Root.GetControl<Throbber>().TransactionBegin("AgeGating", null, true);
			Root.GetBridge<CompliancyBridge>().RegisterNonChinaUserInComplincyLib(age, gender);
		}

		/// <summary>
		/// The age gate is not dismissed by back: the bridge pops it once the age is registered.
		/// </summary>
		public override void OnBackKeyPress()
		{
			MenuManager.ShowCannotGoBack();
		}
	}
}
