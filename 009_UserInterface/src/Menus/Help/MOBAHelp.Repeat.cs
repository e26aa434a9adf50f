/*
 * Builds a popup that explains the MOBA mode. It contains a stretchable background, an
 * illustration, a title, a list of four bulleted instructions, an OK button and a close button,
 * and it centres itself on the screen. The list builds each row on request through
 * InstructionsItemCreationHandler. The row index picks both the row's vertical position and its
 * localized string key. The OK button, the close button and the back key all end in the same
 * handler, which pops this menu off the menu stack. Listeners are attached and removed in pairs
 * alongside the base class's own.
 */
using Game;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Services;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config.Global;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

using Ixtarex.OnlinePlatform;
using Ixtarex.Engine.Morpheme;
using Ixtarex.DeltaDNA;

using Ixtarex.Util;

namespace UserInterface.Menus.Help {
	public class MOBAHelp : UserInterface.Components.PopUpMenu {
		private const string HELP_TITLE_STRID = "hud.moba_first_popup_title";

		private const string BTN_OK_STRID = "menu.common_btn_ok";

		private const string HELP_INSTRUCTION1_STRID = "hud.moba_first_popup_desc_1";

		private const string HELP_INSTRUCTION2_STRID = "hud.moba_first_popup_desc_2";

		private const string HELP_INSTRUCTION3_STRID = "hud.moba_first_popup_desc_3";

		private const string HELP_INSTRUCTION4_STRID = "hud.moba_first_popup_desc_4";

		private const string TF_INSTRUCTION_NAME = "tf_instruction";

		/// <summary>
		/// This count of four matches the four instruction string keys and the ItemCount set in
		/// Init.
		/// </summary>
		private const int INSTRUCTION_COUNT = 4;

		private const string INSTRUCTION_CONTAINER_PREFIX = "item_";

		private const string DOT_MC_NAME = "mc_dot";

		private const string HELP_TITLE_TF_NAME = "tf_title";

		private const int INSTRUCTIONS_SPACING = 75;

		private const int DOT_OFFSET_X = -50;

		private const int DOT_OFFSET_Y = -12;

		private const int TF_OFFSET = 0;

		private const int ITEM_WIDHT = 665;

		private const string MC_BACKGROUND_NAME = "mc_background";

		private const string MC_INSTRUCTIONS_NAME = "mc_instructions";

		private const string MC_LIST_NAME = "list_instructions";

		private const string BTN_CLOSE_NAME = "btn_close";

		private const string BTN_OK_NAME = "btn_ok";

		private const int IMAGE_OFFSET_X = 120;

		private const int IMAGE_OFFSET_Y = 205;

		private const int LIST_OFFSET_X = 820;

		private const int LIST_OFFSET_Y = 285;

		private UserInterface.Controls.CommonButtons.CloseButton btn_close;

		private UserInterface.Components.TextBase tf_title;

		private UserInterface.Components.BitmapBase mc_instructions;

		private UserInterface.Components.ListBase list_instructions;

		private UserInterface.Controls.CommonButtons.SimpleButton btn_ok;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_background;

		public HelpPage CurrentHelp { get; private set; }

		public MOBAHelp() {
			this.Name = "menu_MOBAhelp";
			this.ViewId = "menu_help";
		}

		protected override void Init() {
			base.Init();
			this.mc_background = new Ixtarex.Engine.UI.Flash.Display.Sprite();
			// The nine-slice background is 1530 by 854, and the title width and the screen
			// centring below are both derived from the size it sets.
			this.mc_background.AddChild(new UserInterface.Components.NineSliceBase(menuPopup.popup_strechable, 1530f, 854f, 2f));
			this.mc_background.Name = "mc_background";
			this.mc_content.AddChild(this.mc_background);
			this.btn_ok = new SimpleButton(commonButton.btn_large_red, true, true);
			this.btn_ok.Name = "btn_ok";
			this.btn_ok.X = 1078f;
			this.btn_ok.Y = 727f;
			this.btn_ok.Textfield.FontSize = 80;
			this.btn_ok.LabelID = "menu.common_btn_ok";
			this.mc_content.AddChild(this.btn_ok);
			this.list_instructions = new ListBase();
			this.list_instructions.Name = "list_instructions";
			this.list_instructions.X = 820f;
			this.list_instructions.Y = 285f;
			// The list builds each row by calling this handler with the row's index.
			this.list_instructions.CreateItemFunction = this.InstructionsItemCreationHandler;
			this.mc_content.AddChild(this.list_instructions);
			this.mc_instructions = new UserInterface.Components.BitmapBase(menuPopup.popup_img_moba);
			this.mc_instructions.Name = "mc_instructions";
			this.mc_instructions.X = 120f;
			this.mc_instructions.Y = 205f;
			this.mc_content.AddChild(this.mc_instructions);
			this.tf_title = new UserInterface.Components.TextBase();
			this.tf_title.Name = "tf_title";
			this.tf_title.X = 170f;
			this.tf_title.Y = 76f;
			// The title keeps equal side margins. With a 1530-wide background, 1530 - 170 * 2
			// gives a 1190-wide field that starts at 170.
			this.tf_title.Width = this.mc_background.Width - this.tf_title.X * 2f;
			this.tf_title.TextColor = 15396086u;
			this.tf_title.FontName = "BebasNeue";
			this.tf_title.FontSize = 90;
			this.tf_title.Filters = new Filter[] {
				new GlowFilter(Ixtarex.Engine.Color32.FromARGB(2856862361u), 5f, 5f, 2f, false)
			};
			this.tf_title.StringID = "hud.moba_first_popup_title";
			this.mc_content.AddChild(this.tf_title);
			this.btn_close = new UserInterface.Controls.CommonButtons.CloseButton();
			this.btn_close.Name = "btn_close";
			this.btn_close.X = 1422f;
			this.btn_close.Y = 82f;
			this.mc_content.AddChild(this.btn_close);
			// The item count is set only after the list has its creation handler and has been
			// added to the content.
			this.list_instructions.ItemCount = 4;
			// Centring runs last so that the measured content size includes every child. For
			// example, a 1920-wide screen and 1530-wide content give X = (1920 - 1530) * 0.5 =
			// 195.
			this.mc_content.X = (Master.Width - this.mc_content.Width) * 0.5f;
			this.mc_content.Y = (Master.Height - this.mc_content.Height) * 0.5f;
		}

		protected override void RegisterBaseListeners() {
			base.RegisterBaseListeners();
			// Both buttons share one handler, so OK and close behave the same way.
			this.btn_close.TouchEnd += this.CloseBtnTouchEndHandler;
			this.btn_ok.TouchEnd += this.CloseBtnTouchEndHandler;
		}

		protected override void UnregisterBaseListeners() {
			base.UnregisterBaseListeners();
			this.btn_close.TouchEnd -= this.CloseBtnTouchEndHandler;
			this.btn_ok.TouchEnd -= this.CloseBtnTouchEndHandler;
		}

		private void CloseBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent) {
			// When a gamepad is in use, the cursor is hidden before the popup closes.
			if (ControlModeManager.IsGamePadMode()) {
				InputManager.ShowCursor(false);
			}
			this.MenuStack.Pop();
		}

		public override void OnBackKeyPress() {
			// The back key goes through the same close path. The handler never reads its
			// arguments, so passing null is harmless.
			this.CloseBtnTouchEndHandler(this, null);
		}

		private Ixtarex.Engine.UI.Flash.Display.DisplayObject InstructionsItemCreationHandler(int itemIndex, object[] args) {

			Ixtarex.Engine.UI.Flash.Display.Sprite content = new Ixtarex.Engine.UI.Flash.Display.Sprite();
			content.Name = "item_" + itemIndex;
			// Rows are spaced 75 apart, so indexes 0 to 3 sit at Y 0, 75, 150 and 225.
			content.Y = (float)(75 * itemIndex);
			UserInterface.Components.BitmapBase dot = new UserInterface.Components.BitmapBase(menuPopup.popup_bulletPoint);
			dot.Name = "mc_dot";
			// The bullet sits 50 to the left of the text and 12 higher, while the text stays at
			// the row origin.
			dot.X = -50f;
			dot.Y = -12f;
			content.AddChild(dot);
			UserInterface.Components.TextBase tf_instruction = new UserInterface.Components.TextBase();
			tf_instruction.Name = "tf_instruction";
			tf_instruction.Width = 665f;
			tf_instruction.FontName = "Roboto";
			tf_instruction.FontSize = 40;
			tf_instruction.TextColor = 12375551u;
			// Text is right-aligned only when the current language is Modern Standard Arabic, and
			// left-aligned for every other language.
			tf_instruction.Align = ((LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode) ? Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Right : Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left);
			// The key uses a one-based suffix, so index 0 maps to desc_1 and index 3 maps to
			// desc_4.
			tf_instruction.StringID = "hud.moba_first_popup_desc_" + (itemIndex + 1);
			content.AddChild(tf_instruction);
			return content;
		}
	}
}
