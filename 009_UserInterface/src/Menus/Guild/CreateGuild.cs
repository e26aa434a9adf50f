using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;

namespace UserInterface.Menus.Guild
{
	/// <summary>
	/// The guild creation screen that GuildInfo pushes: a name and a description, and the button
	/// that asks the clan component to create the guild. An empty name is refused with an alert and
	/// nothing is sent; a created guild opens GuildInfo.
	/// </summary>
	public class CreateGuild : MenuBase
	{
		private GameClanComponent _guildComponent;

		private TextBase tf_name;
		private TextBase tf_description;
		private SimpleButton btn_create;

		public CreateGuild()
		{
			Name = "menu_createGuild";
			TitleStrId = "guild.create_guild_button";
		}

		protected override void Init()
		{
			base.Init();
			_guildComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);
			tf_name = new TextBase();
			tf_name.Name = "tf_name";
			tf_name.X = 144f;
			tf_name.Y = 198f;
			tf_name.Width = 820f;
			tf_name.MaxChars = 12;
			tf_name.TextfieldType = Ixtarex.Engine.UI.Flash.Text.TextfieldType.Input;
			AddChild(tf_name);
			tf_description = new TextBase();
			tf_description.Name = "tf_description";
			tf_description.X = 144f;
			tf_description.Y = 320f;
			tf_description.Width = 820f;
			tf_description.Multiline = true;
			tf_description.TextfieldType = Ixtarex.Engine.UI.Flash.Text.TextfieldType.Input;
			AddChild(tf_description);
			btn_create = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange);
			btn_create.Name = "btn_create";
			btn_create.X = 144f;
			btn_create.Y = 700f;
			btn_create.LabelID = "guild.create_guild_button";
			AddChild(btn_create);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_create.TouchEnd += CreateTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_create.TouchEnd -= CreateTouchEndHandler;
		}

		private void CreateTouchEndHandler(object sender, TouchEventArgs e)
		{
			string name = tf_name.PlainText?.Trim();
			if (string.IsNullOrEmpty(name))
			{
				Root.GetControl<GenericAlert>()?.Alert("guild.create_guild_empty_name", "menu.common_alert_title_warning", "menu.common_btn_ok", "menu.common_btn_cancel");
				return;
			}
			if (_guildComponent == null)
			{
				Root.UnknownAlert(false, null);
				return;
			}
			Root.GetControl<Throbber>()?.TransactionBegin("CreateGuild", btn_create, true);
			var creationData = new ClanCreationData();
			creationData.Name = name;
			creationData.Description = tf_description.PlainText;
			_guildComponent.CreateClan(creationData, CreateClanCallback);
		}

		private void CreateClanCallback(ClanOperationRequestResponse response)
		{
			if (Root == null)
			{
				return;
			}
			Root.GetControl<Throbber>()?.TransactionEnd("CreateGuild");
			if (response != null && response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
			{
				Root.UpdateExtraPlayerProfile();
				// Popped, the screen has no stack any more: the guild's screen goes on the one it was in.
				var stack = MenuStack;
				stack.Pop();
				stack.Push(typeof(GuildInfo));
			}
			else
			{
				Root.UnknownAlert(false, null);
			}
		}
	}
}
