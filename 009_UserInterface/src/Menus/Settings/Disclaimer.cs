/*
 * Builds a modal legal notice with a title, a block of disclaimer text and four grey buttons that
 * open the privacy, terms, EULA and cookie pages through Stage.World.Browser. It also has an
 * accept button that passes consent to CompliancyBridge. Init creates the whole display tree once,
 * placing every piece inside mc_content by offsets from the background, and then centres
 * mc_content against Master. Touch handlers are attached only while the menu has focus, through
 * the paired register and unregister overrides. The back key is refused, and Root.ShowFiller is
 * called both on push and on every stage resize.
 */
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using static UserInterface.Config.Global;

namespace UserInterface.Menus.Settings
{
	public class Disclaimer : PopUpMenu
	{
		private TextBase tf_title;
		private TextBase tf_disclaimer;
		private SimpleButton btn_privacy;
		private SimpleButton btn_terms;
		private SimpleButton btn_eula;
		private SimpleButton btn_cookies;
		private SimpleButton btn_confirm;
		/// <summary>
		/// The background's Width and Height drive the separator widths, the button columns and the
		/// final centring, so it must be created before any of them.
		/// </summary>
		private NineSliceBase mc_background;

		public Disclaimer()
			: base()
		{
			Name = "menu_Disclaimer";
		}

		protected override void Init()
		{
			base.Init();
			// The portrait is added to the menu itself at index 1 rather than to mc_content, so
			// the centring of mc_content below does not move it.
			BitmapBase portrait = new BitmapBase(UserInterface.Assets.menuRivals.rivals_picture);
			portrait.Name = "mc_portrait";
			portrait.X = 1200f;
			portrait.Y = 20f;
			AddChildAt(portrait, 1);
			mc_background = new NineSliceBase(UserInterface.Assets.menuPopup.popup_strechable, 1320f, 1065f, 2f);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			BitmapBase glow = new BitmapBase(UserInterface.Assets.menuPopup.popup_glow_legalAge);
			glow.Name = "mc_glow";
			glow.X = 50f;
			glow.Y = 20f;
			mc_content.AddChild(glow);
			BitmapBase bottomSeparator = new BitmapBase(UserInterface.Assets.menuHeroInventory.awaken_separator);
			bottomSeparator.Name = "mc_bottomSeparator";
			bottomSeparator.X = 47f;
			bottomSeparator.Y = 794f;
			// Separator width is the background width minus the X inset on both sides: 1320 - 47 *
			// 2 = 1226, which leaves 47 on the right as well.
			bottomSeparator.Width = mc_background.Width - bottomSeparator.X * 2f;
			mc_content.AddChild(bottomSeparator);
			BitmapBase topSeparator = new BitmapBase(UserInterface.Assets.menuHeroInventory.awaken_separator);
			topSeparator.Name = "mc_topSeparator";
			topSeparator.X = 47f;
			topSeparator.Y = 295f;
			topSeparator.Width = mc_background.Width - topSeparator.X * 2f;
			mc_content.AddChild(topSeparator);
			// The accept button is the only one placed with a fixed X of 400 instead of being
			// derived from centerX.
			btn_confirm = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange, false, 0.74f);
			btn_confirm.Name = "btn_confirm";
			btn_confirm.X = 400f;
			btn_confirm.Y = 870f;
			btn_confirm.Textfield.Y = 65f;
			btn_confirm.LabelID = "menu.common_btn_accept";
			mc_content.AddChild(btn_confirm);
			int buttonWidth = 480;
			int buttonHeight = 92;
			float centerX = mc_background.Width * 0.5f;
			// Columns are laid out symmetrically about the centre: centerX is the centre and
			// sideMargin a quarter of the width left after two buttons. With a background 1320 wide:
			// centerX = 660 and sideMargin = (1320 - 960) * 0.25 = 90. So the left column starts
			// at 90, the right at 750, and the gap between the columns is 180, twice each side margin.
			float sideMargin = (mc_background.Width - buttonWidth * 2) * 0.25f;
			// Buttons form a 2x2 grid: privacy and terms in the row at Y 522, EULA and cookies at
			// Y 622. Rows are 100 apart with 92-tall buttons, leaving an 8-pixel gap. The left
			// column's X is 660 - 480 - 90 = 90.
			btn_eula = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_eula.Name = "btn_eula";
			btn_eula.X = centerX - buttonWidth - sideMargin;
			btn_eula.Y = 622f;
			btn_eula.Height = buttonHeight;
			btn_eula.Width = buttonWidth;
			btn_eula.LabelID = "menu.ageGating_eula";
			btn_eula.SfxTouchEnd = "sfx_ui_confirm";
			mc_content.AddChild(btn_eula);
			btn_cookies = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_cookies.Name = "btn_cookies";
			// The right column starts at centerX + sideMargin, so 660 + 90 = 750.
			btn_cookies.X = centerX + sideMargin;
			btn_cookies.Y = 622f;
			btn_cookies.Height = buttonHeight;
			btn_cookies.Width = buttonWidth;
			btn_cookies.LabelID = "menu.ageGating_cookies";
			btn_cookies.SfxTouchEnd = "sfx_ui_confirm";
			mc_content.AddChild(btn_cookies);
			btn_terms = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_terms.Name = "btn_terms";
			btn_terms.X = centerX + sideMargin;
			btn_terms.Y = 522f;
			btn_terms.Height = buttonHeight;
			btn_terms.Width = buttonWidth;
			btn_terms.LabelID = "menu.ageGating_terms_of_use";
			btn_terms.SfxTouchEnd = "sfx_ui_confirm";
			mc_content.AddChild(btn_terms);
			btn_privacy = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_privacy.Name = "btn_privacy";
			btn_privacy.X = centerX - buttonWidth - sideMargin;
			btn_privacy.Y = 522f;
			btn_privacy.Height = buttonHeight;
			btn_privacy.Width = buttonWidth;
			btn_privacy.LabelID = "menu.ageGating_privacy_policy";
			btn_privacy.SfxTouchEnd = "sfx_ui_confirm";
			mc_content.AddChild(btn_privacy);
			tf_disclaimer = new TextBase();
			tf_disclaimer.Name = "tf_disclaimer";
			tf_disclaimer.X = 70f;
			tf_disclaimer.Y = 310f;
			tf_disclaimer.Width = 1175f;
			tf_disclaimer.Height = 195f;
			tf_disclaimer.FontName = "Roboto";
			tf_disclaimer.FontSize = 30;
			tf_disclaimer.TextColor = 9088746u;
			tf_disclaimer.Multiline = true;
			tf_disclaimer.StringID = "menu.ageGating_disclaimer";
			mc_content.AddChild(tf_disclaimer);
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 116f;
			tf_title.Y = 39f;
			tf_title.Width = 1094f;
			tf_title.Height = 84f;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 80;
			tf_title.TextColor = 15396086u;
			tf_title.StringID = "menu.ageGating_welcome";
			tf_title.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[1]
			{
				new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(Ixtarex.Engine.Color32.FromARGB(3145764094u), 36f, 28f, 3f, false)
			};
			mc_content.AddChild(tf_title);
			// X is written to mc_content directly, but Y goes through ContentY. Each is half the
			// spare space: with a hypothetical 1920-wide Master, X = (1920 - 1320) * 0.5 = 300.
			mc_content.X = (Master.Width - mc_background.Width) * 0.5f;
			ContentY = (Master.Height - mc_background.Height) * 0.5f;
			BlockerAlpha = 0.95f;
			base.Stage.StageResized += OnStageResized;
		}

		protected override void RegisterFocusedListeners()
		{
			// Every += here has a matching -= in UnregisterFocusedListeners; keeping the two lists
			// in step stops a handler being attached twice or left attached after focus is lost.
			base.RegisterFocusedListeners();
			btn_privacy.TouchEnd += PrivacyTouchEndHandler;
			btn_terms.TouchEnd += TermsTouchEndHandler;
			btn_eula.TouchEnd += EulaTouchEndHandler;
			btn_cookies.TouchEnd += CookiesTouchEndHandler;
			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_privacy.TouchEnd -= PrivacyTouchEndHandler;
			btn_terms.TouchEnd -= TermsTouchEndHandler;
			btn_eula.TouchEnd -= EulaTouchEndHandler;
			btn_cookies.TouchEnd -= CookiesTouchEndHandler;
			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
		}

		/// <summary>
		/// ShowFiller runs after the base push handling, each time the menu is pushed.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			Root.ShowFiller();
		}

		private void PrivacyTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			base.Stage.World.Browser.ShowPrivacyPolicy();
		}

		private void TermsTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			base.Stage.World.Browser.ShowTermsOfUse();
		}

		private void EulaTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			base.Stage.World.Browser.ShowEULA();
		}

		private void CookiesTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			base.Stage.World.Browser.ShowCookiesPolicy();
		}

		private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The null-conditional means a touch does nothing when no CompliancyBridge is
			// registered with Root.
			Root.GetBridge<CompliancyBridge>()?.DisclaimerConfirm();
		}

		/// <summary>
		/// Only the filler is refreshed on resize; the mc_content position set in Init is not
		/// recomputed here.
		/// </summary>
		private void OnStageResized(object sender, System.EventArgs e)
		{
			Root.ShowFiller();
		}

		/// <summary>
		/// Overriding the back key keeps this menu from being dismissed that way; the user sees the
		/// cannot-go-back notice instead.
		/// </summary>
		public override void OnBackKeyPress()
		{
			MenuManager.ShowCannotGoBack();
		}
	}
}
