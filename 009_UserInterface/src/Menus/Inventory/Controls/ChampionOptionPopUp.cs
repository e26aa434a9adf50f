/*
 * A pop-up showing a champion's options as one check box per ChampionOption, plus an unsummon
 * button. The constructor adds the check boxes in the order Enum.GetValues returns them. Show
 * indexes that list by each option's int value, so the values must run 0, 1, 2 in that order. Show
 * copies the champion's flags into the boxes. Closing reads all states, removes the pop-up and
 * passes the states on. Unsummoning awaits the profile's request and closes only on a double
 * success. Destroy cancels a pending request through the shared token source.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Components.Attributes;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Inventory.Controls
{
	/// <summary>
	/// A champion's options: one check box per ChampionOption (lock, represent, lending), set from
	/// the champion. Closing hands their states back in that order (OnClosedCallback); unsummoning
	/// asks the profile to unsummon the champion and, once done, calls UnsummonCallback.
	/// </summary>
	public class ChampionOptionPopUp : PopUp
	{
		private NineSliceBase mc_background;
		private TextBase tf_title;
		private SimpleButton btn_close;
		private SimpleButton btn_unsummon;
		/// <summary>
		/// Position in this list equals the ChampionOption's int value; Show and the close callback
		/// both rely on this.
		/// </summary>
		private readonly List<AgeGatingCheckbox> _checkboxes = new List<AgeGatingCheckbox>();
		/// <summary>
		/// One token for the pop-up's whole life; Destroy cancels it so a pending unsummon request
		/// is dropped.
		/// </summary>
		private readonly CancellationTokenSource _requestToken = new CancellationTokenSource();

		public ChampionVO ChampionVO { get; set; }

		/// <summary>The options' states when the pop-up closes, in ChampionOption order.</summary>
		public Action<List<bool>> OnClosedCallback { get; set; }

		/// <summary>Called once the champion has been unsummoned.</summary>
		public Action UnsummonCallback { get; set; }

		public ChampionOptionPopUp()
		{
			Name = "mc_championOptionPopUp";
			BlockerAlpha = 0.9f;

			mc_background = new NineSliceBase(menuPopup.popup_strechable) { Name = "mc_background" };
			mc_content.AddChild(mc_background);

			tf_title = new TextBase
			{
				Name = "tf_title",
				FontName = "BebasNeue",
				FontSize = 60,
				Width = mc_background.Width,
				Y = 78,
				TextColor = 0xEAECF6,
				Filters = TextColors.DeepBlueShadowLarge,
			};
			mc_content.AddChild(tf_title);

			btn_close = new SimpleButton(commonButton.button_close, true)
			{
				Name = "btn_close",
				ScaleX = 0.75f,
				ScaleY = 0.75f,
				X = mc_background.Width - 80,
				Y = 80,
				SfxTouchEnd = "sfx_ui_back",
			};
			mc_content.AddChild(btn_close);

			float y = 200;
			// Rows are 110 apart from Y 200. With three options they sit at 200, 310 and 420, and
			// y ends at 530, so unsummon lands at 560 and the background at 780.
			foreach (ChampionOption option in Enum.GetValues(typeof(ChampionOption)))
			{
				AgeGatingCheckbox checkbox = new AgeGatingCheckbox { Name = "mc_option_" + option, X = 100, Y = y };
				mc_content.AddChild(checkbox);
				_checkboxes.Add(checkbox);

				TextBase tf_option = new TextBase
				{
					Name = "tf_option_" + option,
					X = 200,
					Y = y + 20,
					Width = 700,
					FontName = "Roboto",
					FontSize = 35,
					TextColor = 0x9698F4,
					Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left,
					StringID = typeof(ChampionOption).GetField(option.ToString()).GetCustomAttribute<StringAttribute>()?.id,
				};
				mc_content.AddChild(tf_option);
				y += 110;
			}

			btn_unsummon = new SimpleButton(commonButton.btn_large)
			{
				Name = "btn_unsummon",
				X = mc_background.Width * 0.5f - 150,
				Y = y + 30,
				LabelID = "s_ff_inventory_champoption_UNSUMMON",
			};
			mc_content.AddChild(btn_unsummon);

			// Grows the background to end 220 below the unsummon button, so every row fits.
			mc_background.ResizedHeight = btn_unsummon.Y + 220;
			// Centring uses the content's size, so it has to come after the background is resized.
			mc_content.X = Global.Master.Center.X - mc_content.Width * 0.5f;
			mc_content.Y = Global.Master.Center.Y - mc_content.Height * 0.5f;
		}

		public override void Show()
		{
			// Without a ChampionVO the title and the boxes keep what they showed last.
			if (ChampionVO != null)
			{
				tf_title.StringID = ChampionVO.NameStrId;
				_checkboxes[(int)ChampionOption.Lock].Checked = ChampionVO.IsLocked;
				_checkboxes[(int)ChampionOption.Represent].Checked = ChampionVO.IsRep;
				_checkboxes[(int)ChampionOption.Lending].Checked = ChampionVO.IsLending;
			}
			base.Show();
		}

		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();
			btn_close.TouchEnd += CloseTouchEndHandler;
			btn_unsummon.TouchEnd += UnsummonTouchEndHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			btn_close.TouchEnd -= CloseTouchEndHandler;
			btn_unsummon.TouchEnd -= UnsummonTouchEndHandler;
		}

		protected override void Destroy()
		{
			_requestToken.Cancel();
			base.Destroy();
		}

		private void Close()
		{
			if (Parent != null)
			{
				Parent.RemoveChild(this);
			}
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The states are read before Close, in list order, which is ChampionOption order.
			List<bool> results = _checkboxes.ConvertAll(x => x.Checked);
			Close();
			OnClosedCallback?.Invoke(results);
		}

		private async void UnsummonTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Without a champion or a Root, the profile can't be reached, so nothing is sent.
			if (ChampionVO == null || Root == null)
			{
				return;
			}
			// Disabled while the request is pending so a second tap cannot send another one.
			btn_unsummon.MouseEnabled = false;
			UnsummonRequestResponse response = await Root.Profile.UnsummonHeroRequest(_requestToken.Token, ChampionVO.UniqueID);
			btn_unsummon.MouseEnabled = true;
			// A locked, representing, lending, defending or last champion stays, and so does the
			// pop-up.
			if (response != null && response.SubStatus == UnsummonStatus.Success && response.Status == UserInterfaceRequestResponse.RequestStatus.SUCCESS)
			{
				Close();
				UnsummonCallback?.Invoke();
			}
		}
	}
}
