/*
 * A currency reward pop-up on the menu stack. Init builds a background with a title, an icon, an
 * amount and a close button. OnPush only stores the reward from the params and marks the data out
 * of date. The display is filled in OnFocusIn, once per new reward. Closing pops the menu.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// The preview of a currency reward, pushed with its CurrencyPreviewParams: the currency's
	/// icon and name, and the amount when the reward gives one.
	/// </summary>
	public class CurrencyPreview : PopUpMenu
	{
		private NineSliceBase mc_background;
		private TextBase tf_title;
		private BitmapBase mc_icon;
		private TextBase tf_amount;
		private CloseButton btn_close;

		public RewardVO Reward { get; private set; }

		public CurrencyPreview()
		{
			Name = "menu_currencyPreview";
		}

		protected override void Init()
		{
			base.Init();

			mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1024, 600, 2) { Name = "mc_background" };
			mc_content.AddChild(mc_background);

			tf_title = new TextBase
			{
				Name = "tf_title",
				Y = 76,
				FontName = "BebasNeue",
				FontSize = 80,
				TextColor = 0xEAECF6,
				Width = mc_background.Width,
				IsUpperCase = true,
				UseDefaultShadow = false,
				Filters = Config.TextColors.DeepBlueShadowLarge,
			};
			mc_content.AddChild(tf_title);

			mc_icon = new BitmapBase { Name = "mc_icon", X = mc_background.Width * 0.5f, Y = 300 };
			mc_content.AddChild(mc_icon);

			tf_amount = new TextBase
			{
				Name = "tf_amount",
				Y = 430,
				FontName = "BebasNeue",
				FontSize = 60,
				TextColor = 0xEAECF6,
				Width = mc_background.Width,
			};
			mc_content.AddChild(tf_amount);

			btn_close = new CloseButton { Name = "btn_close", ScaleX = 1.25f, ScaleY = 1.25f, X = 940, Y = 80 };
			mc_content.AddChild(btn_close);

			// Centres the 1024-wide background horizontally on the master area; the vertical
			// offset goes through ContentY.
			mc_content.X = (Config.Global.Master.Width - mc_background.Width) * 0.5f;
			ContentY = (Config.Global.Master.Height - mc_background.Height) * 0.5f;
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

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			CurrencyPreviewParams param = e.Param as CurrencyPreviewParams;
			// Params of another type leave the previous reward and the up-to-date flag untouched.
			if (param != null)
			{
				Reward = param.CurrencyType;
				IsDataUpToDate = false;
			}
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// Fills only after a push with new params, so focusing back from a menu above does not
			// refill.
			if (!IsDataUpToDate && Reward != null)
			{
				// With no localization id for the currency, the raw currency id is shown as the
				// title.
				tf_title.StringID = CurrencyData.GetCurrencyLocId(Reward.Id) ?? Reward.Id;
				// The reward's own icon path comes first; the currency's default icon is the
				// fallback.
				mc_icon.Img = Reward.IconPath ?? CurrencyData.GetCurrencyIconPath(Reward.Id);
				mc_icon.Center(0.5f);
				// An amount of zero or less hides the amount; the text is still set.
				tf_amount.Visible = Reward.Amount > 0;
				tf_amount.Text = Reward.Amount.ToString();
				IsDataUpToDate = true;
			}
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}
	}
}
