/*
 * Shows the Android rating pop-up, which offers three choices: rate, later and no. Init widens the
 * background and shifts every child by the same offset, so the text and buttons line up with the
 * wider panel. Handlers are attached only while the menu is focused. The rate and no buttons write
 * the local-storage flag before popping the menu, while later pops it without writing the flag.
 * The back key follows the no path, but only while the later button can be used.
 */
using Game;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;

namespace UserInterface.Controls.CommonMisc
{
	public class RatingThisGameAndroid : PopUpMenu
	{
		private BitmapBase mc_boonSister;

		private BitmapBase mc_background;

		private SimpleButton btn_link;

		private SimpleButton btn_close;

		private SimpleButton btn_later;

		private TextBase tf_message;

		private TextBase tf_title;

		public RatingThisGameAndroid()
		{
			base.TitleStrId = "android.RATEGAME_TITLE";
			base.Name = "menu_ratingAppsAndroid";
		}

		protected override void Init()
		{
			base.Init();
			base.BlockerAlpha = 0.9f;
			mc_background = new BitmapBase(UserInterface.Assets.menuPopup.popup_strechable);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			// Widens the background by a factor of 1.25. num is 15% of its Width as read after
			// this scaling; a width of 800 gives 120, and that offset is added to the X of the
			// background and every child.
			mc_background.ScaleX = 1.25f;
			float num = mc_background.Width * 0.15f;
			mc_background.X += num;
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 60;
			tf_title.Width = mc_background.Width;
			tf_title.Y = 78f;
			tf_title.X += num;
			tf_title.TextColor = 15396086u;
			tf_title.Filters = TextColors.DeepBlueShadowLarge;
			tf_title.StringID = "android.RATEGAME_TITLE";
			mc_content.AddChild(tf_title);
			tf_message = new TextBase();
			tf_message.Name = "tf_message";
			tf_message.FontName = "Roboto";
			tf_message.FontSize = 35;
			tf_message.TextColor = 13686517u;
			tf_message.Multiline = true;
			tf_message.MouseEnabled = false;
			tf_message.Width = mc_background.Width - 250f;
			tf_message.Height = 150f;
			// The message keeps the 125-pixel inset of the standard layout and is then shifted
			// right by num.
			tf_message.X = 125f + num;
			tf_message.Y = 200f;
			tf_message.StringID = "android.RAGEGAME_BODY";
			mc_content.AddChild(tf_message);
			btn_link = new SimpleButton(UserInterface.Assets.commonButton.btn_large) { SfxTouchEnd = null };
			btn_link.Name = "btn_link";
			btn_link.ScaleX = 0.95f;
			btn_link.ScaleY = 0.95f;
			// Buttons are spaced at centre minus 400, centre and centre plus 400, plus num; a
			// width of 1000 with num 150 gives 250, 650 and 1050.
			btn_link.X = mc_background.Width * 0.5f - 400f + num;
			btn_link.Y = 440f;
			btn_link.Textfield.FontSize = 45;
			btn_link.LabelID = "android.YES_AND";
			mc_content.AddChild(btn_link);
			btn_later = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey) { SfxTouchEnd = null };
			btn_later.RefreshTextDisplay();
			btn_later.Name = "btn_later";
			btn_later.ScaleX = 0.75f;
			btn_later.ScaleY = 0.75f;
			btn_later.X = mc_background.Width * 0.5f + num;
			btn_later.Y = 440f;
			btn_later.LabelID = "android.LATER";
			mc_content.AddChild(btn_later);
			btn_close = new SimpleButton(UserInterface.Assets.commonButton.btn_large_red) { SfxTouchEnd = null };
			btn_close.RefreshTextDisplay();
			btn_close.Name = "btn_close";
			btn_close.ScaleX = 0.75f;
			btn_close.ScaleY = 0.75f;
			btn_close.X = mc_background.Width * 0.5f + 400f + num;
			btn_close.Y = 440f;
			btn_close.LabelID = "android.NO_AND";
			mc_content.AddChild(btn_close);
			string bitmapId = (base.Stage.World.IsChina() ? UserInterface.Assets.menuPopup.popup_boonSister_chinese : UserInterface.Assets.menuPopup.popup_boonSister);
			mc_boonSister = new BitmapBase(bitmapId);
			mc_boonSister.Name = "mc_boonSister";
			mc_boonSister.X = 730f;
			mc_boonSister.Y = 0f;
			mc_boonSister.ScaleX = -1f;
			AddChild(mc_boonSister);
			// Centring here has no extra 30-pixel X nudge, unlike the standard rating pop-up.
			mc_content.X = (Global.Master.Width - mc_background.Width) * 0.5f;
			mc_content.Y = (Global.Master.Height - mc_background.Height) * 0.5f + 25f;
		}

		protected override void Destroy()
		{
			base.Destroy();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_close.TouchEnd += CloseBtnTouchEndHandler;
			btn_link.TouchEnd += LinkBtnTouchEndHandler;
			btn_later.TouchEnd += LaterBtnTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_close.TouchEnd -= CloseBtnTouchEndHandler;
			btn_link.TouchEnd -= LinkBtnTouchEndHandler;
			btn_later.TouchEnd -= LaterBtnTouchEndHandler;
		}

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
		}

		/// <summary>
		/// Pops the menu without writing the exposure flag.
		/// </summary>
		private void LaterBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			base.MenuStack.Pop();
		}

		private void CloseBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			// Records the exposure flag so the same choice is stored whether the player taps no or
			// presses back.
			LocalStorageManager.SetData("HISTORY.RATING_APP_POPUP_EXPOSED", value: true);
			base.MenuStack.Pop();
		}

		private void LinkBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			LocalStorageManager.SetData("HISTORY.RATING_APP_POPUP_EXPOSED", value: true);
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

		/// <summary>
		/// The back key acts only while the later button is visible and mouse-enabled. It reuses
		/// the no handler, which ignores its null arguments, writes the flag and pops the menu.
		/// Otherwise the key is ignored, and the base OnBackKeyPress is not called.
		/// </summary>
		public override void OnBackKeyPress()
		{
			if (btn_later.Visible && btn_later.MouseEnabled)
			{
				CloseBtnTouchEndHandler(null, null);
			}
		}
	}
}
