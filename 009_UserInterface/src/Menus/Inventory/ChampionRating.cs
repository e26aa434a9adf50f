/*
 * Builds one vote button and one share row per rating, stacked 140 apart in a centred popup. Push
 * stores the hero id and marks the data stale; the next focus fills in the shares, the player's
 * vote and which buttons can be used. A vote disables every button and sends the rating through
 * PlayerProfileBridge, and its callback redraws the popup, marking the new vote on success.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Inventory.Controls;

namespace UserInterface.Menus.Inventory
{
	/// <summary>
	/// The popup of a champion's rating, pushed by ChampionInventory with the hero's id: the share
	/// of the players' votes for each rating, the player's own vote, and one button per rating to
	/// vote (once a day, as the profile allows).
	/// </summary>
	public class ChampionRating : PopUpMenu
	{
		private NineSliceBase mc_background;
		private TextBase tf_title;
		private CloseButton btn_close;
		private readonly List<ChampionRatingItem> _items = new List<ChampionRatingItem>();
		private readonly List<SimpleButton> _voteButtons = new List<SimpleButton>();

		public string HeroID { get; private set; }

		public ChampionRating()
		{
			Name = "menu_championRating";
		}

		protected override void Init()
		{
			base.Init();

			mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1024, 700, 2) { Name = "mc_background" };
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

			btn_close = new CloseButton { Name = "btn_close", ScaleX = 1.25f, ScaleY = 1.25f, X = 940, Y = 80 };
			mc_content.AddChild(btn_close);

			// One row per rating (HeroVote but None), in GetRatingIndex's order.
			int count = Enum.GetNames(typeof(HeroVote)).Length - 1;
			for (int i = 0; i < count; i++)
			{
				// Row i's button sits at Y = 220 + i × 140 and its share at 250 + i × 140: the
				// third row (i = 2) gives 500 and 530.
				HeroVote vote = PlayerProfileBridge.GetRatingType(i);
				SimpleButton button = new SimpleButton(Assets.commonButton.btn_large)
				{
					Name = "btn_vote_" + i,
					X = 60,
					Y = 220 + i * 140,
					LabelID = "menu.champion_rating_" + vote.ToString().ToLower(),
				};
				mc_content.AddChild(button);
				_voteButtons.Add(button);

				ChampionRatingItem item = new ChampionRatingItem { Name = "item_" + i, X = 380, Y = 250 + i * 140 };
				mc_content.AddChild(item);
				_items.Add(item);
			}

			mc_content.X = (Config.Global.Master.Width - mc_background.Width) * 0.5f;
			ContentY = (Config.Global.Master.Height - mc_background.Height) * 0.5f;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_close.TouchEnd += CloseTouchEndHandler;
			foreach (SimpleButton button in _voteButtons)
			{
				button.TouchEnd += VoteTouchEndHandler;
			}
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_close.TouchEnd -= CloseTouchEndHandler;
			foreach (SimpleButton button in _voteButtons)
			{
				button.TouchEnd -= VoteTouchEndHandler;
			}
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			ChampionRatingParams param = e.Param as ChampionRatingParams;
			if (param != null)
			{
				HeroID = param.HeroID;
				// A push without ChampionRatingParams keeps the previous hero and its data.
				IsDataUpToDate = false;
			}
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			if (!IsDataUpToDate)
			{
				RefreshData(HeroVote.None);
				IsDataUpToDate = true;
			}
		}

		/// <summary>
		/// Shows the votes' shares and the player's own vote; a vote just given is marked updated.
		/// </summary>
		private void RefreshData(HeroVote updated)
		{
			if (HeroID == null)
				return;
			PlayerProfileBridge bridge = Root.GetBridge<PlayerProfileBridge>();
			// The title falls back to a generic string id when no preview champion is found.
			tf_title.StringID = Root.GetBridge<InventoryBridge>().GetPreviewChampion(HeroID)?.NameStrId ?? "menu.champion_rating_rate";
			Dictionary<HeroVote, float> rating = bridge.GetChampionRating(HeroID);
			HeroVote userVote = bridge.GetUserRating(HeroID);
			bool canVote = bridge.CanVoteToday(HeroID);
			for (int i = 0; i < _items.Count; i++)
			{
				HeroVote vote = PlayerProfileBridge.GetRatingType(i);
				float percent;
				// A rating with no entry in the dictionary shows 0 percent.
				_items[i].Percent = rating.TryGetValue(vote, out percent) ? percent : 0f;
				if (vote == updated)
					_items[i].DisplayUpdateLabel();
				else
					_items[i].HideUpdateLabel();
				// A button can be used only when voting is allowed today and its rating differs
				// from the player's current vote.
				_voteButtons[i].MouseEnabled = canVote && vote != userVote;
			}
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}

		private void VoteTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The button's index gives the rating; a sender that is not one of the vote buttons is
			// ignored.
			int index = _voteButtons.IndexOf(sender as SimpleButton);
			if (index < 0 || HeroID == null)
				return;
			HeroVote vote = PlayerProfileBridge.GetRatingType(index);
			// All buttons stay disabled until VoteCallback redraws, so one tap sends one vote.
			foreach (SimpleButton button in _voteButtons)
			{
				button.MouseEnabled = false;
			}
			Root.GetBridge<PlayerProfileBridge>().RateChampion(HeroID, vote, VoteCallback);
		}

		private void VoteCallback(PlayerProfileComponent.VoteResult result)
		{
			// The answer may come after the popup has left the stage.
			if (Root == null)
				return;
			// A failed or empty answer still redraws, but with None, so no row shows the update
			// label.
			RefreshData(result != null && result.Status == UserInterfaceRequestResponse.RequestStatus.Success ? result.HeroVote : HeroVote.None);
		}
	}
}
