/*
 * Lets the player edit the guild description in a multiline input field and sends it as a clan
 * edit. OnPush looks up the player's clan component and preloads the current description. The
 * confirm button is wired only while the popup has focus; it starts a throbber transaction and
 * calls EditClan. EditClanCallback ends that transaction, then pops the popup on success or shows
 * a generic alert otherwise.
 */
using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Throbber;

namespace UserInterface.Menus.Guild
{
	/// <summary>
	/// The popup changing the guild's message (plain): the clan's description to edit, and the
	/// button that asks the clan component to save it as the clan's new description; once saved
	/// the popup closes and GuildInfo shows the message the reloaded clan holds.
	/// </summary>
	public class ChangeMessagePopup : PopUpMenu
	{
		/// <summary>
		/// Looked up again on every push. It stays null when the world has no clan or the player
		/// has no component in it, and the confirm handler checks for that.
		/// </summary>
		private GameClanComponent _guildComponent;

		private TextBase tf_message;
		private SimpleButton btn_confirm;

		public ChangeMessagePopup()
		{
			Name = "menu_changeMessagePopup";

			tf_message = new TextBase();
			tf_message.Name = "tf_message";
			tf_message.Width = 1000f;
			tf_message.Multiline = true;
			tf_message.TextfieldType = Ixtarex.Engine.UI.Flash.Text.TextfieldType.Input;
			mc_content.AddChild(tf_message);

			btn_confirm = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange);
			btn_confirm.Name = "btn_confirm";
			btn_confirm.Y = 400f;
			btn_confirm.LabelID = "menu.common_btn_ok";
			mc_content.AddChild(btn_confirm);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			_guildComponent = Stage.World.Clan?.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
			tf_message.Text = _guildComponent?.Clan?.Description ?? string.Empty;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
		}

		private void ConfirmTouchEndHandler(object sender, TouchEventArgs e)
		{
			if (_guildComponent == null)
			{
				Root.UnknownAlert(false, null);
				return;
			}
			// EditClanCallback ends the transaction by the same name, so the two strings must stay
			// equal.
			Root.GetControl<Throbber>()?.TransactionBegin("ChangeGuildMessage", btn_confirm, true);
			// Only Description is filled in. PlainText supplies the field's text, and null becomes
			// an empty description.
			var updateClan = new ClanCreationData();
			updateClan.Description = tf_message.PlainText ?? string.Empty;
			_guildComponent.EditClan(updateClan, EditClanCallback);
		}

		private void EditClanCallback(ClanOperationRequestResponse response)
		{
			// The popup may already be gone when the response arrives. With no Root the callback
			// returns before it touches the throbber or the menu stack.
			if (Root == null)
			{
				return;
			}
			Root.GetControl<Throbber>()?.TransactionEnd("ChangeGuildMessage");
			if (response != null && response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
			{
				MenuStack.Pop();
			}
			else
			{
				// On failure the popup stays open with the typed text kept, so the player can send
				// it again.
				Root.UnknownAlert(false, null);
			}
		}
	}
}
