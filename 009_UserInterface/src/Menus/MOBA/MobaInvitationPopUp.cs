/*
 * A pop-up for a room invitation, pushed with the game's invite event args. OnPush stores the
 * invite and writes one line about it. Accept sends an accepted answer to the sender, then joins
 * the room. Decline, and the back key, send a declined answer. Both pop the menu.
 */
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.MOBA
{
	/// <summary>
	/// A friend's invitation to a room, pushed with the game's GroupPlayRoomInviteEventArgs: it
	/// shows who invites and to what; accepting joins the invited room, declining answers the
	/// sender; either closes the popup.
	/// </summary>
	public class MobaInvitationPopUp : PopUpMenu
	{
		/// <summary>
		/// Null when the pop-up is pushed without invite args; the buttons then only pop.
		/// </summary>
		private GroupPlayRoomInviteEventArgs _invite;

		private TextBase tf_invitation;
		private SimpleButton btn_accept;
		private SimpleButton btn_decline;

		public MobaInvitationPopUp()
		{
			Name = "menu_mobaInvitationPopUp";
			tf_invitation = new TextBase();
			tf_invitation.Name = "tf_invitation";
			tf_invitation.Width = 1000f;
			mc_content.AddChild(tf_invitation);
			btn_accept = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange);
			btn_accept.Name = "btn_accept";
			btn_accept.Y = 200f;
			btn_accept.LabelID = "menu.common_btn_accept";
			mc_content.AddChild(btn_accept);
			btn_decline = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey);
			btn_decline.Name = "btn_decline";
			btn_decline.X = 500f;
			btn_decline.Y = 200f;
			btn_decline.LabelID = "menu.common_btn_cancel";
			mc_content.AddChild(btn_decline);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			_invite = e.Param as GroupPlayRoomInviteEventArgs;
			// For example, a level-12 sender shows as "<name> (12): <mode>".
			tf_invitation.Text = _invite == null ? "" : _invite.PlayerName + " (" + _invite.PlayerLevel + "): " + _invite.Mode;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_accept.TouchEnd += AcceptTouchEndHandler;
			btn_decline.TouchEnd += DeclineTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_accept.TouchEnd -= AcceptTouchEndHandler;
			btn_decline.TouchEnd -= DeclineTouchEndHandler;
		}

		private void AcceptTouchEndHandler(object sender, TouchEventArgs e)
		{
			var client = Stage.World.GetGlobalComponent<GameClientComponent>();
			if (client != null && _invite != null)
			{
				// The answer goes to the sender's FedId for that room before the join starts.
				client.AnswerGroupPlayInvitation(GameClientComponent.GroupInviteFriendStatus.Accepted, _invite.FedId, _invite.RoomId);
				// A MatchRoom invite joins a match room; every other type joins a group-play team
				// room.
				if (_invite.InviteType == GameClientComponent.GroupInviteType.MatchRoom)
				{
					client.JoinMatchRoom(_invite.RoomId, _invite.Mode, _invite.MultiplayerDifficulty);
				}
				else
				{
					client.JoinGroupPlayTeamRoom(_invite.RoomId, _invite.Mode, _invite.MultiplayerDifficulty);
				}
			}
			// Pops even when there is no client or no invite, so the pop-up never stays stuck.
			MenuStack.Pop();
		}

		private void DeclineTouchEndHandler(object sender, TouchEventArgs e)
		{
			var client = Stage.World.GetGlobalComponent<GameClientComponent>();
			if (client != null && _invite != null)
			{
				client.AnswerGroupPlayInvitation(GameClientComponent.GroupInviteFriendStatus.Declined, _invite.FedId, _invite.RoomId);
			}
			MenuStack.Pop();
		}

		public override void OnBackKeyPress()
		{
			// Back counts as a decline, so the sender still gets an answer; the handler never
			// reads its touch args, so null is fine.
			DeclineTouchEndHandler(this, null);
		}
	}
}
