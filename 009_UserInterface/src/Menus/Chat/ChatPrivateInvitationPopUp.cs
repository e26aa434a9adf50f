/*
 * Shows a pop-up where the player picks a friend or guild member to invite into a private chat.
 * The constructor builds a dimming blocker, a nine-slice background, a two-tab filter list and a
 * scrolling player list. Show animates the background open from a small square. RefreshData
 * creates the two tabs and selects the first, and selecting a tab sizes the player list through
 * RefreshContactList; the list then calls PlayersItemDataHandler to fill each row. Tapping a row
 * sends an invitation through the chat bridge, runs OnUpdate and hides the pop-up, which also
 * removes it from its parent. ChatParams pairs a chat tab with a player fed ID.
 */
using System;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Social;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Chat
{
	internal class ChatPrivateInvitationPopUp : ContainerBase
	{
		/// <summary>
		/// Invoked after an invitation has been sent for a tapped row, just before the pop-up
		/// hides.
		/// </summary>
		public Action OnUpdate;
		private Sprite mc_blocker;
		private Sprite mc_holder;
		private Sprite mc_background;
		private NineSliceBase mc_backgroundAsset;
		private CloseButton btn_close;
		private TextBase tf_title;
		private ListBase list_filterTabs;
		private ScrollableListBase list_players;

		public ChatPrivateInvitationPopUp()
		{
			// Added at child index 0 so it sits under mc_content; Show later stretches it over the
			// whole stage.
			mc_blocker = Draw.DrawRectangle(Config.Global.Master, 0, null);
			mc_blocker.Name = "mc_blocker";
			mc_blocker.Alpha = 0.3f;
			AddChildAt(mc_blocker, 0);
			mc_background = new Sprite();
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);
			// Built at 750x800, the same size the Show tween ends at; the constructor reads this
			// size to centre the content before Show shrinks it.
			mc_backgroundAsset = new NineSliceBase(Assets.menuChat.private_chat_background, 750, 800, 2);
			mc_backgroundAsset.Name = "mc_backgroundAsset";
			mc_backgroundAsset.Alpha = 1f;
			mc_background.AddChild(mc_backgroundAsset);
			mc_holder = new Sprite();
			mc_holder.Name = "mc_holder";
			mc_content.AddChild(mc_holder);
			var mc_separator = new AssetBase(Assets.menuChat.chat_separator);
			mc_separator.Name = "mc_separator";
			mc_separator.Width = 670;
			mc_separator.X = 42;
			mc_separator.Y = 162;
			mc_separator.Alpha = 0.8f;
			mc_holder.AddChild(mc_separator);
			var tf_playersLabel = new TextBase();
			tf_playersLabel.Name = "tf_playersLabel";
			tf_playersLabel.X = 40;
			tf_playersLabel.Y = 55;
			tf_playersLabel.Width = 512;
			tf_playersLabel.FontName = "BebasNeue";
			tf_playersLabel.FontSize = 50;
			tf_playersLabel.TextColor = 0xEAECF6;
			tf_playersLabel.StringID = "menu.moba_lobby_friends";
			// Right-aligned only when the current language is Arabic (Modern Standard);
			// left-aligned otherwise.
			tf_playersLabel.Align = UserInterface.Managers.LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.RIGHT : TextFormatAlign.LEFT;
			mc_holder.AddChild(tf_playersLabel);
			list_filterTabs = new ListBase();
			list_filterTabs.Name = "list_filterTabs";
			list_filterTabs.X = 40;
			list_filterTabs.Y = 92;
			// Tab selection sounds are turned off here because each tab button plays its own
			// "sfx_ui_tabs" sound on touch end.
			list_filterTabs.SfxItemSelect = null;
			list_filterTabs.SfxItemTouchEnd = null;
			list_filterTabs.CreateItemFunction = FilterTabButtonCreateHandler;
			mc_holder.AddChild(list_filterTabs);
			// The mask on the list covers y from -15 to 610, which is 15 px above these 609 px
			// bounds and 1 px below them.
			var playerListBounds = new Rectangle(0, 0, 700, 609);
			list_players = new ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.VERTICAL, typeof(PrivateChatPlayerItem), playerListBounds);
			list_players.Name = "list_players";
			list_players.X = 45;
			list_players.Y = 185;
			list_players.SfxItemDeselect = null;
			list_players.SfxItemSelect = null;
			list_players.SfxItemTap = null;
			list_players.AddMask(new Rectangle(0, -15, 700, 625));
			mc_holder.AddChild(list_players);
			btn_close = new CloseButton();
			btn_close.Name = "btn_close";
			btn_close.ScaleX = 1.2f;
			btn_close.ScaleY = 1.2f;
			btn_close.X = 680;
			btn_close.Y = 70;
			mc_holder.AddChild(btn_close);
			// Runs while the background is still 750x800, so the content's left edge sits 375 px
			// left of the master centre and its top 450 px above it.
			mc_content.X = Config.Global.Master.Center.X - (mc_background.Width * 0.5f);
			mc_content.Y = Config.Global.Master.Center.Y - (mc_background.Height * 0.5f) - 50;
		}

		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();
			btn_close.TouchEnd += CloseTouchEndHandler;
			list_filterTabs.ItemSelect += FilterTabButtonSelectHandler;
			list_filterTabs.ItemDeselect += FilterTabButtonDeselectHandler;
			list_players.ItemData += PlayersItemDataHandler;
			list_players.ItemTap += PlayersItemTapHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();
			btn_close.TouchEnd -= CloseTouchEndHandler;
			list_filterTabs.ItemSelect -= FilterTabButtonSelectHandler;
			list_filterTabs.ItemDeselect -= FilterTabButtonDeselectHandler;
			list_players.ItemData -= PlayersItemDataHandler;
			list_players.ItemTap -= PlayersItemTapHandler;
		}

		/// <summary>
		/// Builds one filter tab; tabs sit 166 px apart, so index 0 is at X 0 and index 1 at X 166.
		/// Only indices 0 and 1 get a label.
		/// </summary>
		private DisplayObject FilterTabButtonCreateHandler(int itemIndex, params object[] args)
		{
			CommonTabButton returnButton = new CommonTabButton(Assets.menuMoba.moba_partyRoom_tab_off, Assets.menuMoba.moba_partyRoom_tab_on);
			returnButton.Name = "item_" + itemIndex;
			returnButton.X = 166 * itemIndex;
			returnButton.AssetBackground.X = 0;
			returnButton.AssetBackground.Y = 0;
			returnButton.AssetSelected.X = 0;
			returnButton.AssetSelected.Y = 0;
			returnButton.Textfield.X = 0;
			returnButton.Textfield.Width = returnButton.AssetBackground.Width;
			returnButton.Textfield.FontSize = 35;
			returnButton.SfxTouchEnd = "sfx_ui_tabs";
			// The hit area comes from the background asset measured in the button's own
			// coordinates.
			returnButton.HitBounds = returnButton.AssetBackground.GetBounds(returnButton);
			switch (itemIndex)
			{
				case 0:
					returnButton.LabelID = "menu.moba_lobby_friends";
					break;
				case 1:
					returnButton.LabelID = "menu.moba_lobby_guild_members";
					break;
			}
			return returnButton;
		}

		/// <summary>
		/// The tab that is selected decides which social list the row reads. If the row index is
		/// past that list's end, FriendVO becomes null and availability and online status are left
		/// unchanged. A friend is unavailable when the chat bridge already has a private chat with
		/// the same FedId.
		/// </summary>
		private void PlayersItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			PrivateChatPlayerItem itemToDisplay = e.DisplayItem as PrivateChatPlayerItem;
			var currentSocialBridge = RootManager.RootInstance.GetBridge<SocialBridge>();
			var currentChatBridge = RootManager.RootInstance.GetBridge<ChatBridge>();
			switch (list_filterTabs.SelectedIndex)
			{
				case 0:
					itemToDisplay.FriendVO = currentSocialBridge.PrivateChatAvailableFriends.Count > e.ItemIndex ? currentSocialBridge.PrivateChatAvailableFriends[e.ItemIndex] : null;
					break;
				case 1:
					itemToDisplay.FriendVO = currentSocialBridge.PrivateChatAvailableGuildMember.Count > e.ItemIndex ? currentSocialBridge.PrivateChatAvailableGuildMember[e.ItemIndex] : null;
					break;
			}
			if (itemToDisplay.FriendVO != null)
			{
				itemToDisplay.IsAvailable = !(currentChatBridge.PrivateChatComponent.GetPrivateChats().Exists(x => x.FedId == itemToDisplay.FriendVO.FedID));
				itemToDisplay.RefreshOnlineStatus();
			}
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Hide();
		}

		/// <summary>
		/// Because the pop-up is detached from its parent, it has to be added to a parent again
		/// before it is shown.
		/// </summary>
		public override void Hide()
		{
			base.Hide();
			Parent?.RemoveChild(this);
		}

		/// <summary>
		/// Resets to the starting state: holder and background are transparent, and the asset is an
		/// 80x80 square centred on mc_background's origin at (830, 100).
		/// </summary>
		public override void Show()
		{
			mc_holder.Alpha = 0;
			mc_background.Alpha = 0;
			mc_backgroundAsset.ResizedWidth = 80;
			mc_backgroundAsset.ResizedHeight = 80;
			mc_backgroundAsset.X = mc_backgroundAsset.ResizedWidth * -0.5f;
			mc_backgroundAsset.Y = mc_backgroundAsset.ResizedHeight * -0.5f;
			mc_background.X = 830;
			mc_background.Y = 100;
			base.Show();
			PositionUtilities.SetFullScreen(mc_blocker, Stage, true);
			// The asset grows to 750x800 while its offset moves to (-375, -400), so it stays
			// centred on mc_background's origin. The next tween moves that origin to (375, 400),
			// which puts the asset's top-left corner at (0, 0).
			TweenMax.To(mc_backgroundAsset, 250, new
			{
				X = -375f,
				Y = -400f,
				ResizedWidth = 750,
				ResizedHeight = 800,
				ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn)
			});
			TweenMax.To(mc_background, 250, new
			{
				X = 375f,
				Y = 400f,
				ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn)
			});
			// The background fades in over 500, twice the growth time, while the holder waits 250
			// and then fades in over 250, so the controls appear once the growth ends.
			TweenMax.To(mc_background, 500, new
			{
				Alpha = 1
			});
			TweenMax.To(mc_holder, 250, new
			{
				Delay = 250,
				Alpha = 1
			});
		}

		/// <summary>
		/// Two tabs match the two labels in FilterTabButtonCreateHandler; selecting index 0 opens
		/// the friends tab.
		/// </summary>
		public void RefreshData()
		{
			list_filterTabs.ItemCount = 2;
			list_filterTabs.SelectedIndex = 0;
		}

		/// <summary>
		/// Rows without a FriendVO are ignored. The row is marked unavailable right away. The
		/// invite call is wrapped in a throbber begin/end that uses the same "InviteToPrivateChat"
		/// key, and then OnUpdate runs before the pop-up hides.
		/// </summary>
		private void PlayersItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			var itemToTap = e.DisplayItem as PrivateChatPlayerItem;
			if (itemToTap != null && itemToTap.FriendVO != null)
			{
				itemToTap.IsAvailable = false;
				Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionBegin("InviteToPrivateChat", null, true);
				RootManager.RootInstance.GetBridge<ChatBridge>().InviteToPrivateChat(itemToTap.FriendVO.FedID);
				Root.GetControl<UserInterface.Controls.Throbber.Throbber>().TransactionEnd("InviteToPrivateChat");
				OnUpdate?.Invoke();
				Hide();
			}
		}

		/// <summary>
		/// Marks the tab as selected, then rebuilds the player row count for the new tab.
		/// </summary>
		private void FilterTabButtonSelectHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as CommonTabButton).IsSelected = true;
			RefreshContactList();
		}

		private void FilterTabButtonDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as CommonTabButton).IsSelected = false;
		}

		/// <summary>
		/// A null list from the social bridge gives zero rows. A selected index other than 0 or 1
		/// leaves the current count unchanged.
		/// </summary>
		private void RefreshContactList()
		{
			var currentSocialBridge = RootManager.RootInstance.GetBridge<SocialBridge>();
			switch (list_filterTabs.SelectedIndex)
			{
				case 0:
					list_players.ItemCount = currentSocialBridge.GetPrivateChatAvailableFriends()?.Count ?? 0;
					break;
				case 1:
					list_players.ItemCount = currentSocialBridge.GetPrivateChatAvailableGuildMembers()?.Count ?? 0;
					break;
			}
		}
	}

	/// <summary>
	/// Holds the chat tab to open and the fed ID to start a chat with; fedID is an empty string
	/// when the caller leaves it out.
	/// </summary>
	public class ChatParams
	{
		public ChatTab tab { get; set; }
		public string fedID { get; set; }

		public ChatParams(ChatTab tabToOpen, string fedIDToStartChat = "")
		{
			tab = tabToOpen;
			fedID = fedIDToStartChat;
		}
	}
}
