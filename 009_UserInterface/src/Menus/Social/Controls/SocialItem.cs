/*
 * Builds a fixed layout of a background, a portrait, three texts and four buttons. The owning
 * screen then sets ItemVO (or IsGuild and GuildData), IsManaging and the callback properties, and
 * calls RefreshDisplay, which fills the texts and chooses the visible buttons. Tap handlers pick a
 * callback with the same checks and in the same order as RefreshDisplay: the guild flag first,
 * then the type of the VO. A callback left null does nothing because of ?.Invoke. The guild-invite
 * button alone skips the callbacks and calls the player's guild component itself.
 */
using System;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using UserInterface.Assets;
using UserInterface.Bridges.Social.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;
using static Ixtarex.OnlinePlatform.SocialApi;

namespace UserInterface.Menus.Social.Controls
{
	/// <summary>
	/// A row of the social screen. For a player (ItemVO) it shows portrait, name (green while
	/// online), level, battle rating and last login, and offers what the player's kind allows: a
	/// friend gets a gift (or, while the list is managed, removal), a request to the player is
	/// accepted or rejected, a sent request cancelled, a suggestion befriended or invited to the
	/// player's guild. For a guild invitation (IsGuild, GuildData) it offers accepting or
	/// declining. The screen sets the methods the buttons call.
	/// </summary>
	public class SocialItem : Sprite
	{
		private ImageLoaderBase mc_portrait;
		private TextBase tf_name;
		private TextBase tf_info;
		private TextBase tf_status;
		private SimpleButton btn_add;
		private SimpleButton btn_remove;
		private SimpleButton btn_gift;
		private SimpleButton btn_addGuild;

		public SocialItemVO ItemVO { get; set; }
		public bool IsManaging { get; set; }
		public bool IsGuild { get; set; }
		public SocialRequestObject GuildData { get; set; }

		/// <summary>
		/// Request kinds (pending and sent) are passed the VO's Id, while friends and suggestions
		/// are passed its FedID.
		/// </summary>
		public Action<RequestOperation, string> PendingRequestMethod { get; set; }
		public Action<string> CancelSentRequestMethod { get; set; }
		public Action<string> SendRequestMethod { get; set; }
		public Action<string> GiftMethod { get; set; }
		public Action<string> RemoveFriendMethod { get; set; }
		public Action<string> ShowProfileMethod { get; set; }
		public Action<RequestOperation, SocialRequestObject> GuildInvitationMethod { get; set; }

		public SimpleButton AssetAddBtn => btn_add;
		public SimpleButton AssetAddGuildBtn => btn_addGuild;

		public SocialItem()
		{
			// The row is 950 by 200. The buttons sit at x 560, 680 and 800, all at y 50.
			AddChild(new NineSliceBase(commonMisc.frame_background01, 950f, 200f) { Name = "mc_bg" });
			mc_portrait = new ImageLoaderBase(160, 160) { Name = "mc_portrait", X = 20f, Y = 20f };
			AddChild(mc_portrait);
			tf_name = Text("tf_name", 200f, 25f, 450f, 50);
			tf_info = Text("tf_info", 200f, 85f, 450f, 34);
			tf_status = Text("tf_status", 200f, 135f, 450f, 30);
			btn_add = Button("btn_add", commonButton.btn_square_orange, 680f);
			// Remove and gift share x 800; for a friend, IsManaging decides which one shows.
			btn_remove = Button("btn_remove", commonButton.btn_square_small_red, 800f);
			btn_gift = Button("btn_gift", commonButton.btn_square_small, 800f);
			btn_addGuild = Button("btn_addGuild", commonButton.btn_square_small, 560f);
			btn_add.TouchEnd += AddTouchEndHandler;
			btn_remove.TouchEnd += RemoveTouchEndHandler;
			// The gift callback gets a null FedID when no ItemVO is set.
			btn_gift.TouchEnd += (sender, e) => GiftMethod?.Invoke(ItemVO?.FedID);
			btn_addGuild.TouchEnd += AddGuildTouchEndHandler;
			// Portrait taps open a profile only on player rows, never on guild rows.
			mc_portrait.TouchEnd += (sender, e) => { if (!IsGuild) ShowProfileMethod?.Invoke(ItemVO?.FedID); };
		}

		private TextBase Text(string name, float x, float y, float width, int size)
		{
			// Every text gets the same font, default color and no shadow; RefreshDisplay later
			// recolors only the name.
			TextBase text = new TextBase { Name = name, X = x, Y = y, Width = width, FontName = "BebasNeue", FontSize = size, TextColor = 15396086u, UseDefaultShadow = false };
			AddChild(text);
			return text;
		}

		private SimpleButton Button(string name, string asset, float x)
		{
			SimpleButton button = new SimpleButton(asset) { Name = name, X = x, Y = 50f };
			AddChild(button);
			return button;
		}

		public void RefreshDisplay()
		{
			// Hidden first because guild rows return early; the suggestion case turns it on again
			// at the end.
			btn_addGuild.Visible = false;
			if (IsGuild)
			{
				// A missing requester gives an empty name.
				tf_name.Text = LocalizationManager.ApplyFontAsLengthEncode(GuildData?.Requester?.Name ?? string.Empty);
				tf_info.Text = string.Empty;
				tf_status.Text = string.Empty;
				mc_portrait.ImagePath = GuildData?.Requester?.Avatar;
				// On guild rows, add and remove act as accept and decline.
				btn_add.Visible = btn_remove.Visible = true;
				btn_gift.Visible = false;
				return;
			}
			SocialItemVO vo = ItemVO;
			// With no VO the row keeps what it showed after its last refresh.
			if (vo == null)
				return;
			tf_name.Text = LocalizationManager.ApplyFontAsLengthEncode(vo.LocalizedName ?? vo.Name ?? string.Empty);
			tf_info.Text = vo.Level + "  " + vo.BattleRating;
			// The last login shows only while the player is offline and has a known login;
			// DateTime.MinValue counts as no date. The format is year-month-day.
			tf_status.Text = vo.IsOnline || vo.LastLogin == DateTime.MinValue ? string.Empty : vo.LastLogin.ToString("yyyy-MM-dd");
			tf_name.TextColor = vo.IsOnline ? 0x65FA23u : 15396086u;
			mc_portrait.ImagePath = vo.Portrait;
			FriendVO friend = vo as FriendVO;
			// Add shows for incoming requests and suggestions.
			btn_add.Visible = vo is FriendRequestVO || vo is FriendAddVO;
			// Remove shows for incoming and sent requests, and for friends only while the list is
			// being managed.
			btn_remove.Visible = vo is FriendRequestVO || vo is FriendSentRequestVO || (friend != null && IsManaging);
			btn_gift.Visible = friend != null && !IsManaging;
			// Taps are disabled once a gift has been sent.
			btn_gift.MouseEnabled = friend != null && !friend.SentGift;
			// The guild invite shows only for suggestions.
			btn_addGuild.Visible = vo is FriendAddVO;
		}

		private void AddTouchEndHandler(object sender, TouchEventArgs e)
		{
			// Checks run in the same order as RefreshDisplay, so each tap matches the button that
			// was shown.
			if (IsGuild)
				GuildInvitationMethod?.Invoke(RequestOperation.Accept, GuildData);
			else if (ItemVO is FriendRequestVO)
				PendingRequestMethod?.Invoke(RequestOperation.AcceptRequest, ItemVO.Id);
			else if (ItemVO is FriendAddVO)
				SendRequestMethod?.Invoke(ItemVO.FedID);
		}

		private void RemoveTouchEndHandler(object sender, TouchEventArgs e)
		{
			// Removing a friend uses FedID, while rejecting or cancelling a request uses Id.
			if (IsGuild)
				GuildInvitationMethod?.Invoke(RequestOperation.Reject, GuildData);
			else if (ItemVO is FriendRequestVO)
				PendingRequestMethod?.Invoke(RequestOperation.RejectRequest, ItemVO.Id);
			else if (ItemVO is FriendSentRequestVO)
				CancelSentRequestMethod?.Invoke(ItemVO.Id);
			else if (ItemVO is FriendVO)
				RemoveFriendMethod?.Invoke(ItemVO.FedID);
		}

		/// <summary>
		/// Invites the suggested player to the player's guild through the guild's component.
		/// </summary>
		private void AddGuildTouchEndHandler(object sender, TouchEventArgs e)
		{
			RootManager root = DisplayObjectUtilities.GetRoot(this);
			// This is the current player's own guild component, looked up by the profile's FedId.
			// Any missing link gives null and the tap does nothing.
			GameClanComponent guild = root?.Stage?.World?.Clan?.GetUserComponent<GameClanComponent>(root.Profile.FedId);
			if (guild == null || ItemVO == null)
				return;
			// Disabled before sending so that further taps on this row send nothing more.
			btn_addGuild.MouseEnabled = false;
			guild.SendInvitation(ItemVO.FedID, null);
		}
	}
}
