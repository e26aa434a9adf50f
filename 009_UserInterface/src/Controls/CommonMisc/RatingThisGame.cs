/*
 * Shows a modal pop-up that asks the player to rate the game, with one confirm button and one
 * dismiss button. Init builds a background, a title, a message body and the two buttons inside
 * mc_content, adds a character image directly to the menu, then centres mc_content on the master
 * stage. Button handlers are attached only while the menu has focus, through the register and
 * unregister overrides. Both buttons write the same local-storage flag and then pop the menu off
 * MenuStack.
 */
using Game;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Controls.CommonMisc
{
	public class RatingThisGame : PopUpMenu
	{
		private BitmapBase mc_boonSister;

		private BitmapBase mc_background;

		private SimpleButton btn_link;

		private SimpleButton btn_close;

		private TextBase tf_message;

		private TextBase tf_title;

		public RatingThisGame()
		{
			base.TitleStrId = "menu.apprating_popup_title";
			base.Name = "menu_ratingApps";
		}

		protected override void Init()
		{
			base.Init();
			base.BlockerAlpha = 0.9f;
			// The title, message and button positions below are all derived from
			// mc_background.Width, so the background must be created first.
			mc_background = new BitmapBase(UserInterface.Assets.menuPopup.popup_strechable);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 60;
			tf_title.Width = mc_background.Width;
			tf_title.Y = 78f;
			tf_title.TextColor = 15396086u;
			tf_title.Filters = TextColors.DeepBlueShadowLarge;
			tf_title.StringID = "menu.apprating_popup_title";
			mc_content.AddChild(tf_title);
			tf_message = new TextBase();
			tf_message.Name = "tf_message";
			tf_message.FontName = "Roboto";
			tf_message.FontSize = 35;
			tf_message.TextColor = 13686517u;
			tf_message.Multiline = true;
			tf_message.MouseEnabled = false;
			// A width of background minus 250 with X at 125 leaves an equal 125-pixel margin on
			// each side of the message.
			tf_message.Width = mc_background.Width - 250f;
			tf_message.Height = 150f;
			tf_message.X = 125f;
			tf_message.Y = 205f;
			tf_message.StringID = "menu.apprating_popup_body";
			mc_content.AddChild(tf_message);
			btn_link = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange, true, 0.74f);
			btn_link.Name = "btn_link";
			btn_link.ScaleX = 0.75f;
			btn_link.ScaleY = 0.75f;
			// The two buttons sit 190 pixels either side of the background's centre, so a
			// 1000-wide background puts this one at 690 and the close button at 310.
			btn_link.X = mc_background.Width * 0.5f + 190f;
			btn_link.Y = 457f;
			btn_link.Textfield.FontSize = 60;
			btn_link.LabelID = "menu.apprating_btn_yes";
			btn_link.Textfield.Y = -22f;
			mc_content.AddChild(btn_link);
			// Clearing SfxTouchEnd silences the touch-end sound for this button only; the link
			// button does not clear it.
			btn_close = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey) { SfxTouchEnd = null };
			btn_close.RefreshTextDisplay();
			btn_close.Name = "btn_close";
			btn_close.ScaleX = 0.75f;
			btn_close.ScaleY = 0.75f;
			btn_close.X = mc_background.Width * 0.5f - 190f;
			btn_close.Y = 440f;
			btn_close.LabelID = "menu.apprating_btn_no";
			btn_close.Textfield.Alpha = 0.7f;
			mc_content.AddChild(btn_close);
			// Uses the alternate image asset when World.IsChina() returns true.
			string bitmapId = (base.Stage.World.IsChina() ? UserInterface.Assets.menuPopup.popup_boonSister_chinese : UserInterface.Assets.menuPopup.popup_boonSister);
			mc_boonSister = new BitmapBase(bitmapId);
			mc_boonSister.Name = "mc_boonSister";
			mc_boonSister.X = 730f;
			mc_boonSister.Y = 0f;
			// A ScaleX of -1 mirrors the image horizontally.
			mc_boonSister.ScaleX = -1f;
			// Added to the menu itself, not mc_content, so the centring below does not move it.
			AddChild(mc_boonSister);
			// Centres the content on the master stage, then nudges it 30 pixels right and 25
			// pixels down.
			mc_content.X = (Global.Master.Width - mc_background.Width) * 0.5f + 30f;
			mc_content.Y = (Global.Master.Height - mc_background.Height) * 0.5f + 25f;
		}

		protected override void Destroy()
		{
			base.Destroy();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			// Handlers are attached here rather than in Init, so the buttons respond only while
			// the menu is focused, and UnregisterFocusedListeners must detach the same pair.
			btn_close.TouchEnd += CloseBtnTouchEndHandler;
			btn_link.TouchEnd += LinkBtnTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_close.TouchEnd -= CloseBtnTouchEndHandler;
			btn_link.TouchEnd -= LinkBtnTouchEndHandler;
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
		}

		private void CloseBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			LocalStorageManager.SetData("HISTORY.RATING_APP_POPUP_EXPOSED", value: true);
			base.MenuStack.Pop();
		}

		private void LinkBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			LocalStorageManager.SetData("HISTORY.RATING_APP_POPUP_EXPOSED", value: true);
			// If Browser is null, the ?? false sends control to the else branch, where the
			// null-conditional call also does nothing; the menu is popped either way.
			if (base.Stage.World.Browser?.CanShowNativeReviewPrompt() ?? false)
			{
				base.Stage.World.Browser?.ShowNativeReviewPrompt();
			}
			else
			{
				base.Stage.World.Browser?.ShowGameReview();
			}
			base.MenuStack.Pop();
		}
	}
}
