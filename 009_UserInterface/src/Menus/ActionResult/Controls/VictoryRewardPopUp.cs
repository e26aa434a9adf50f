/*
 * Shows a modal pop-up announcing one level reward: a champion, a piece of gear, or a currency
 * amount. The constructor builds a dimmed full-screen backdrop, a stretchable panel and all three
 * reward sections at once, and records the panel height and OK button position as a baseline.
 * Assigning Reward calls RefreshDisplay, which restores that baseline, hides every section and
 * then reveals the one matching the reward type. Show slides the content down from above, and both
 * the OK and close buttons call Hide.
 */
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;

using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Bridges;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.ChampionPortraitItem;

namespace UserInterface.Menus.ActionResult.Controls
{
	public class VictoryRewardPopUp : PopUp, IFastAccess
	{
		/// <summary>
		/// Backing field for Reward; the setter is the only place it is assigned.
		/// </summary>
		Game.LevelRewardData _reward;

		// Control buttons
		CloseButton btn_close;
		TextBase tf_title;

		// Champion reward
		ChampionPortraitItem btn_champion;
		
		// Gear reward & scroll reward
		VictoryRewardGearStats mc_gearHolder;
		Sprite mc_scrollHolder;
		ImageLoaderBase mc_scrollImage;
		TextBase tf_scrollAmount;

		// Bottom
		SimpleButton btn_confirm;

		NineSliceBase mc_background;
		Sprite mc_screen;

		/// <summary>
		/// Captured in the constructor so RefreshDisplay can undo the extra height added for a
		/// previous gear reward.
		/// </summary>
		float _baseBackgroundHeight;
		float _baseConfirmY;

		public Game.LevelRewardData Reward
		{
			get
			{
				return _reward;
			}

			// Every assignment rebuilds the display, even if the same reward is assigned again.
			set
			{
				_reward = value;

				RefreshDisplay();
			}
		}
		
		public VictoryRewardPopUp () : base ()
		{
			// Screen
			mc_screen = UserInterface.Utilities.Draw.DrawRectangle(Global.Master.Width, Global.Master.Height, 0x1D2136, null);
			mc_screen.Name = "mc_screen";
			mc_screen.MouseChildren = false;
			mc_screen.MouseEnabled = false;
			mc_screen.Alpha = 0.8f;
			this.AddChildAt(mc_screen, 0);

			// Background
			mc_background = new NineSliceBase(UserInterface.Assets.menuPopup.popup_strechable);
			mc_background.MouseChildren = false;
			mc_background.MouseEnabled = false;
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			// This centring uses the panel's default size; Show recomputes Y each time.
			mc_content.X = (Global.Master.Width - mc_background.Width) * 0.5f;
			mc_content.Y = (Global.Master.Height - mc_background.Height) * 0.5f;
			
			// Confirm button
			btn_confirm = new SimpleButton(UserInterface.Assets.commonButton.btn_large);
			btn_confirm.Name = "btn_confirm";
			btn_confirm.X = (mc_background.Width - btn_confirm.Width) * 0.5f;
			// Places the button 30 px above the panel's bottom edge.
			btn_confirm.Y = mc_background.Height - btn_confirm.Height - 30;
			_baseBackgroundHeight = mc_background.Height;
			_baseConfirmY = btn_confirm.Y;
			btn_confirm.Label = "OK";
			mc_content.AddChild(btn_confirm);

			// Scroll reward section
			mc_scrollHolder = new Sprite();
			mc_scrollHolder.Name = "mc_scrollHolder";
			mc_content.AddChild(mc_scrollHolder);

			// Scroll amount text
			tf_scrollAmount = new TextBase();
			tf_scrollAmount.Name = "tf_scrollAmount";
			tf_scrollAmount.X = 40;
			tf_scrollAmount.Y = 360;
			tf_scrollAmount.Width = mc_background.Width - 80;
			tf_scrollAmount.FontName = "BebasNeue";
			tf_scrollAmount.FontSize = 50;
			tf_scrollAmount.TextColor = 0xEAECF6;
			tf_scrollAmount.IsUpperCase = true;
			mc_scrollHolder.AddChild(tf_scrollAmount);

			// Scroll image
			mc_scrollImage = new ImageLoaderBase(200, 200);
			mc_scrollImage.Name = "mc_scrollImage";
			// Centres the 200 px wide image: half the panel width minus half the image width.
			mc_scrollImage.X = mc_background.Width / 2 - 100;
			mc_scrollImage.Y = 150;
			mc_scrollImage.ScaleMode = Ixtarex.Engine.UI.Controls.ImageLoader.ScaleModes.Fit;
			mc_scrollHolder.AddChild(mc_scrollImage);

			// Gear reward section
			mc_gearHolder = new VictoryRewardGearStats();
			mc_gearHolder.Name = "mc_gearHolder";
			mc_gearHolder.X = 275;
			mc_gearHolder.Y = 150;
			mc_content.AddChild(mc_gearHolder);

			// Champion reward section
			btn_champion = new ChampionPortraitItem();
			btn_champion.Name = "btn_champion";
			btn_champion.X = mc_background.Width * 0.5f;
			btn_champion.Y = mc_background.Height * 0.5f - 10;
			btn_champion.MouseEnabled = false;
			mc_content.AddChild(btn_champion);

			// Title text
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 40;
			tf_title.Y = 35;
			tf_title.Width = mc_background.Width - 80;
			tf_title.FontSize = 80;
			tf_title.FontName = "BebasNeue";
			tf_title.TextColor = 0xEAECF6;
			tf_title.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Middle;
			tf_title.IsUpperCase = true;
			mc_content.AddChild(tf_title);

			// Close
			btn_close = new CloseButton();
			btn_close.Name = "btn_close";
			btn_close.X = mc_background.Width - btn_close.Width * 0.75f;
			btn_close.Y = btn_close.Height * 0.75f;
			btn_close.ScaleX = 0.6f;
			btn_close.ScaleY = 0.6f;
			// Hidden by default, so OK is the visible way to dismiss, although both buttons get
			// the handler.
			btn_close.Visible = false;
			mc_content.AddChild(btn_close);

			ViewId = "menu_victory_rewardPopup";
		}
		
		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();

			btn_close.TouchEnd += CloseTouchEndHandler;
			btn_confirm.TouchEnd += CloseTouchEndHandler;
		}

		public override void Show()
		{
			base.Show();

			// Resizes the backdrop to the current stage on every show.
			UserInterface.Utilities.PositionUtilities.SetFullScreen(mc_screen, Stage, 0f, 0f, 0f, 0f);

			// Animation
			float destY = (Global.Master.Height - mc_background.Height) * 0.5f;

			// Starts 600 px above its resting place and tweens to destY over 300 time units.
			mc_content.Y = destY - 600;
			Ixtarex.Engine.UI.Animation.Tween.To(mc_content, 300, new
			{
				y = destY
			});
		}

		#region Event Handlers

		void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Hide();
		}

		#endregion
		#region Private methods

		void RefreshDisplay()
		{
			// Restores the baseline first so growth from earlier rewards never accumulates.
			mc_background.Resize(mc_background.Width, _baseBackgroundHeight);
			btn_confirm.Y = _baseConfirmY;

			btn_champion.Visible = false;
			mc_gearHolder.Visible = false;
			mc_scrollHolder.Visible = false;

			// Only these two exact strings are matched; any other value takes the currency branch.
			switch (Reward.GetRewardType())
			{
				case "HeroReward": // Hero
					btn_champion.ChampionVO = Root.GetBridge<InventoryBridge>().GetChampionFromSortedList(-1, null);
					tf_title.Text = string.Concat("New champion: ", LocalizationManager.FromStringID(btn_champion.ChampionVO.NameStrId));

					btn_champion.Visible = true;
					break;

				case "GearReward": // Gear
					mc_gearHolder.GearVO = Root.GetBridge<InventoryBridge>().GetGearFromRawList(-1, -1);
					tf_title.Text = "New gear!";

					mc_gearHolder.Visible = true;
					
					// A gear item with 4 sub-stats adds (4 - 2) * 33 = 66 px to the panel height
					// and moves the OK button down by the same amount.
					if (mc_gearHolder.GearVO.SubStats.Count > 2)
					{
						float offset = (mc_gearHolder.GearVO.SubStats.Count - 2) * 33;

						// Growth is applied to the default size, which is restored on every
						// refresh before this point.
						mc_background.Resize(mc_background.Width, mc_background.Height + offset);

						btn_confirm.Y = btn_confirm.Y + offset;
					}
					break;

				default: // aka "Currency"
					// Reward.Id supplies both the icon and the title, and Amount gives the count
					// text, so an Amount of 5 shows "x5".
					mc_scrollImage.ImagePath = CurrencyData.GetCurrencyIconPath(Reward.Id);
					tf_scrollAmount.Text = string.Concat("x", Reward.Amount);
					tf_title.Text = string.Concat("Got ", Reward.Id, "!");

					mc_scrollHolder.Visible = true;
					break;
			}
		}

		#endregion
	}
}
