/*
 * Builds a player's profile card from a matcher response and keeps three defense lineups side by
 * side. Index 0 is the arena defense and indexes 1 and 2 are the guild war defenses; the same
 * index picks the tab label, the champion list in _defenses and the list control in _defenseLists.
 * OnPush reads the dictionary, sets how many tabs show and selects the first.
 * ExtraScreenRefreshData then fills the texts, the buttons and the three lists, and shows the
 * selected one. Selecting a tab switches which list is visible, and the edit button's ChangeName
 * callback writes a new name back onto the card.
 */
using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Shop;

namespace UserInterface.Controls.Social
{
	using ChampionPortraitItem = UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem;

	/// <summary>
	/// A player's profile card, pushed by PlayerProfileBridge.ShowPlayerProfile (and mirrored on the
	/// extra screen by the root) with a dictionary: "Response" (the player's
	/// MatcherPlayerProfileItem), "showGuildwar" (the two guild war defenses get their tabs),
	/// "onGroupInvite" and "onPrivateChatInvite" (each shows its button when given, for another
	/// player). The defense tabs show one defense list at a time; the player's own card has the
	/// edit button, which opens the name change; a changed name shows on the card.
	/// </summary>
	public class PlayerProfilePopUp : PopUpMenu
	{
		/// <summary>
		/// Indexed by tab; with guild war off only the first label is used, because the tab list
		/// then has a single item.
		/// </summary>
		private static readonly string[] DefenseTabLabels = { "menu.playerprofile_arena_defense", "menu.playerprofile_guildwar_defense_1", "menu.playerprofile_guildwar_defense_2" };

		private MatcherComponent.MatcherPlayerProfileItem _response;
		private bool _showGuildwar;
		private Action<string> _onGroupInvite;
		private Action<string> _onPrivateChatInvite;
		/// <summary>
		/// Reused for every response: FillDefense clears and refills the list at its index, and the
		/// defense lists' item handlers read champions from here.
		/// </summary>
		private readonly List<ChampionVO>[] _defenses = { new List<ChampionVO>(), new List<ChampionVO>(), new List<ChampionVO>() };

		private Sprite mc_profileHolder;
		private Sprite mc_listsHolder;
		private Sprite listMask;
		private TextBase tf_playerName;
		private TextBase tf_level;
		private TextBase tf_battleRating;
		private TextBase tf_guildName;
		private TextBase tf_emptyLoadout;
		private CloseButton btn_close;
		private SimpleButton btn_edit;
		private SimpleButton btn_groupInvite;
		private SimpleButton btn_privateChat;
		private ListBase list_defenseTabs;
		private ListBase[] _defenseLists;

		public PlayerProfilePopUp()
		{
			Name = "menu_playerProfilePopUp";

			mc_profileHolder = new Sprite();
			mc_profileHolder.Name = "mc_profileHolder";
			// The holder is created before the Add helpers run, because each helper adds its
			// control to it.
			mc_content.AddChild(mc_profileHolder);

			tf_playerName = AddText("tf_playerName", 180f, 120f);
			tf_level = AddText("tf_level", 180f, 190f);
			tf_battleRating = AddText("tf_battleRating", 180f, 250f);
			tf_guildName = AddText("tf_guildName", 180f, 310f);

			btn_close = new CloseButton();
			btn_close.Name = "btn_close";
			btn_close.X = 1300f;
			btn_close.Y = 60f;
			mc_profileHolder.AddChild(btn_close);

			btn_edit = AddButton("btn_edit", "menu.playerprofile_edit", 900f);
			btn_groupInvite = AddButton("btn_groupInvite", "menu.playerprofile_group_invite", 1000f);
			btn_privateChat = AddButton("btn_privateChat", "menu.playerprofile_private_chat", 1100f);

			list_defenseTabs = new ListBase(typeof(CommonTabButton));
			list_defenseTabs.Name = "list_defenseTabs";
			list_defenseTabs.X = 180f;
			list_defenseTabs.Y = 380f;
			mc_profileHolder.AddChild(list_defenseTabs);

			listMask = new Sprite();
			listMask.Name = "listMask";
			listMask.Y = 480f;
			mc_profileHolder.AddChild(listMask);

			mc_listsHolder = new Sprite();
			mc_listsHolder.Name = "mc_listsHolder";
			mc_profileHolder.AddChild(mc_listsHolder);
			// This order must match DefenseTabLabels and _defenses, because the item handler and
			// ShowDefense both find a list by its index in this array.
			_defenseLists = new[] { AddDefenseList("list_arenaChampions"), AddDefenseList("list_guildwar1Champions"), AddDefenseList("list_guildwar2Champions") };

			// Added after the lists so that the empty-loadout text draws above them.
			tf_emptyLoadout = AddText("tf_emptyLoadout", 180f, 560f);
			tf_emptyLoadout.StringID = "menu.playerprofile_empty_loadout";
		}

		private TextBase AddText(string name, float x, float y)
		{
			var text = new TextBase();
			text.Name = name;
			text.X = x;
			text.Y = y;
			mc_profileHolder.AddChild(text);
			return text;
		}

		private SimpleButton AddButton(string name, string labelId, float x)
		{
			var button = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange);
			button.Name = name;
			button.X = x;
			button.Y = 180f;
			button.LabelID = labelId;
			mc_profileHolder.AddChild(button);
			return button;
		}

		private ListBase AddDefenseList(string name)
		{
			var list = new ListBase(typeof(ChampionPortraitItem));
			list.Name = name;
			list.X = 180f;
			list.Y = 515f;
			// Items are laid out in a row 150 apart, so item 0 is at x 0 and item 2 is at x 300.
			list.CreateItemFunction = (itemIndex, args) => new ChampionPortraitItem { Name = "item_" + itemIndex, X = 150 * itemIndex };
			// The list that raised the event is looked up in _defenseLists to pick its defense, so
			// the sender must be one of the three lists stored there.
			list.ItemData += (sender, e) => ((ChampionPortraitItem)e.DisplayItem).ChampionVO = _defenses[Array.IndexOf(_defenseLists, sender)][e.ItemIndex];
			mc_listsHolder.AddChild(list);
			return list;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			// A push without a dictionary returns here and leaves the card as it was.
			var parameters = e.Param as Dictionary<string, object>;
			if (parameters == null)
			{
				return;
			}
			// Only a boolean true turns the guild war tabs on; a missing key or a value of another
			// type leaves them off.
			_showGuildwar = parameters.TryGetValue("showGuildwar", out var showGuildwar) && showGuildwar is bool show && show;
			// A value that is not an Action<string> becomes null through the cast, and a null
			// callback keeps its button hidden.
			_onGroupInvite = parameters.TryGetValue("onGroupInvite", out var onGroupInvite) ? onGroupInvite as Action<string> : null;
			_onPrivateChatInvite = parameters.TryGetValue("onPrivateChatInvite", out var onPrivateChatInvite) ? onPrivateChatInvite as Action<string> : null;
			list_defenseTabs.ItemCount = _showGuildwar ? DefenseTabLabels.Length : 1;
			// Selecting the first tab before the refresh makes ShowDefense start on the arena
			// defense.
			list_defenseTabs.SelectedIndex = 0;
			// A missing response, or one of another type, is passed as null; that clears _response
			// and leaves the texts as they were.
			ExtraScreenRefreshData(parameters.TryGetValue("Response", out var response) ? response as MatcherComponent.MatcherPlayerProfileItem : null);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			// Each handler added here is removed in UnregisterFocusedListeners; the two lists must
			// stay matched, or a handler would run twice after the card regains focus.
			btn_close.TouchEnd += CloseTouchEndHandler;
			btn_edit.TouchEnd += EditTouchEndHandler;
			btn_groupInvite.TouchEnd += GroupInviteTouchEndHandler;
			btn_privateChat.TouchEnd += PrivateChatTouchEndHandler;
			list_defenseTabs.ItemData += TabsItemDataHandler;
			list_defenseTabs.ItemSelect += TabsItemSelectHandler;
			list_defenseTabs.ItemDeselect += TabsItemDeselectHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_close.TouchEnd -= CloseTouchEndHandler;
			btn_edit.TouchEnd -= EditTouchEndHandler;
			btn_groupInvite.TouchEnd -= GroupInviteTouchEndHandler;
			btn_privateChat.TouchEnd -= PrivateChatTouchEndHandler;
			list_defenseTabs.ItemData -= TabsItemDataHandler;
			list_defenseTabs.ItemSelect -= TabsItemSelectHandler;
			list_defenseTabs.ItemDeselect -= TabsItemDeselectHandler;
		}

		/// <summary>
		/// Shows the card of this response: name, level, battle rating, guild and the three defenses.
		/// </summary>
		public void ExtraScreenRefreshData(MatcherComponent.MatcherPlayerProfileItem response)
		{
			_response = response;
			if (_response == null)
			{
				return;
			}
			// Without a root or a root profile, the card counts as another player's.
			bool isSelf = Root?.Profile != null && Root.Profile.FedId == _response.FedId;
			tf_playerName.Text = _response.PlayerName;
			tf_level.Text = _response.Level.ToString();
			tf_battleRating.Text = _response.BattleRating.ToString();
			// A player without clan info shows the localized no-guild text.
			tf_guildName.Text = _response.ClanInfo != null ? _response.ClanInfo.Name : LocalizationManager.FromStringID("menu.playerprofile_no_guild");
			btn_edit.Visible = isSelf;
			// The invite buttons show only for another player, and only when the pusher supplied
			// the matching callback.
			btn_groupInvite.Visible = !isSelf && _onGroupInvite != null;
			btn_privateChat.Visible = !isSelf && _onPrivateChatInvite != null;

			FillDefense(0, _response.HeroesDefenseList);
			FillDefense(1, _response.GuildwarDefenseList1);
			FillDefense(2, _response.GuildwarDefenseList2);
			// The tab list is redrawn after all three defenses are filled, and then the selected
			// tab's list is shown.
			list_defenseTabs.DisplayList();
			ShowDefense(list_defenseTabs.SelectedIndex);
		}

		/// <summary>
		/// The extra screen's view: the three defenses shown together, under the first tab.
		/// </summary>
		public void SetExtraProfileTab()
		{
			for (int i = 0; i < _defenseLists.Length; i++)
			{
				// Unlike ShowDefense, this makes every list visible at once.
				_defenseLists[i].Visible = true;
			}
			// The empty text shows only when all three defenses are empty.
			tf_emptyLoadout.Visible = _defenses[0].Count == 0 && _defenses[1].Count == 0 && _defenses[2].Count == 0;
		}

		private void FillDefense(int index, List<LoadoutDataSimplified> loadout)
		{
			_defenses[index].Clear();
			var inventory = Root?.GetBridge<InventoryBridge>();
			// With no loadout or no inventory bridge, the list stays empty and its control is set
			// to zero items.
			if (loadout != null && inventory != null)
			{
				foreach (LoadoutDataSimplified data in loadout)
				{
					// The preview champion returned by the inventory gets the loadout's level,
					// star and battle rating before it is kept.
					ChampionVO champion = inventory.GetPreviewChampion(data.ChampionID);
					champion.Level = data.Level;
					// Star is Tier - 1, as in the other defense views.
					champion.Star = data.Tier - 1;
					champion.BattleRating = data.BR;
					_defenses[index].Add(champion);
				}
			}
			// The count is set before DisplayList, so the item handler only indexes into the
			// refilled champions.
			_defenseLists[index].ItemCount = _defenses[index].Count;
			_defenseLists[index].DisplayList();
		}

		private void ShowDefense(int index)
		{
			for (int i = 0; i < _defenseLists.Length; i++)
			{
				// For example, index 1 shows only the first guild war list and hides the other
				// two.
				_defenseLists[i].Visible = i == index;
			}
			// An index below zero, as when no tab is selected, hides every list and shows the
			// empty text.
			tf_emptyLoadout.Visible = index < 0 || _defenses[index].Count == 0;
		}

		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var target = (CommonTabButton)e.DisplayItem;
			// The selected look comes from the list's SelectedIndex, so a redraw keeps the current
			// tab highlighted.
			target.IsSelected = list_defenseTabs.SelectedIndex == e.ItemIndex;
			target.LabelID = DefenseTabLabels[e.ItemIndex];
		}

		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			((CommonTabButton)e.DisplayItem).IsSelected = true;
			// Switches the visible defense to the tab that was just selected.
			ShowDefense(e.ItemIndex);
		}

		private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			((CommonTabButton)e.DisplayItem).IsSelected = false;
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs e)
		{
			MenuStack.Pop();
		}

		private void EditTouchEndHandler(object sender, TouchEventArgs e)
		{
			// The push must come first, because the callback is then set on the menu now at the
			// top of the stack.
			Root.MenuStack.Push(typeof(ChangeName));
			((ChangeName)Root.MenuStack.Top).Callback = ChangeNameCallback;
		}

		// A changed name goes on the card, and on the card that the bridge keeps for the next time.
		private void ChangeNameCallback(PlayerProfileComponent.ChangePlayerNameResponse response)
		{
			// Only a successful change updates the card, and the new name is read from the root's
			// profile rather than from the response.
			if (response.Status == PlayerProfileComponent.ChangePlayerNameResponse.RequestStatus.SUCCEED && _response != null && Root != null)
			{
				_response.PlayerName = Root.Profile.PlayerName;
				tf_playerName.Text = _response.PlayerName;
			}
		}

		private void GroupInviteTouchEndHandler(object sender, TouchEventArgs e)
		{
			// The shown player's id goes to the callback and then the card closes; the private
			// chat button below leaves the card open.
			_onGroupInvite?.Invoke(_response.FedId);
			MenuStack.Pop();
		}

		private void PrivateChatTouchEndHandler(object sender, TouchEventArgs e)
		{
			_onPrivateChatInvite?.Invoke(_response.FedId);
		}
	}
}
