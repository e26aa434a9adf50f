using Game;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Guild
{
	/// <summary>
	/// The guild screen (plain), the hub's way in when the player has no guild and the
	/// redirections' to the guild: without a guild it offers to join one (JoinGuild) or create one
	/// (CreateGuild); in a guild it opens the guild's own screen (GuildInfo).
	/// </summary>
	public class Guild : MenuBase
	{
		private SimpleButton btn_join;
		private SimpleButton btn_create;
		private SimpleButton btn_guildInfo;

		public Guild()
		{
			Name = "menu_guild";

			btn_join = AddButton("btn_join", "guild.join_guild_btn", 0);
			btn_create = AddButton("btn_create", "guild.create_guild_button", 1);
			btn_guildInfo = AddButton("btn_guildInfo", "guild.guild_home_tab", 0);
		}

		private SimpleButton AddButton(string name, string labelId, int index)
		{
			var button = new SimpleButton(UserInterface.Assets.commonButton.btn_large);
			button.Name = name;
			button.LabelID = labelId;
			button.X = 600f + index * 500f;
			button.Y = 600f;
			AddChild(button);
			return button;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			bool hasClan = Stage.World.Clan?.GetUserComponent<GameClanComponent>(Root.Profile.FedId)?.HasClan == true;
			btn_join.Visible = btn_create.Visible = !hasClan;
			btn_guildInfo.Visible = hasClan;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_join.TouchEnd += JoinTouchEndHandler;
			btn_create.TouchEnd += CreateTouchEndHandler;
			btn_guildInfo.TouchEnd += GuildInfoTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_join.TouchEnd -= JoinTouchEndHandler;
			btn_create.TouchEnd -= CreateTouchEndHandler;
			btn_guildInfo.TouchEnd -= GuildInfoTouchEndHandler;
		}

		private void JoinTouchEndHandler(object sender, TouchEventArgs e)
		{
			MenuStack.Push(typeof(JoinGuild));
		}

		private void CreateTouchEndHandler(object sender, TouchEventArgs e)
		{
			MenuStack.Push(typeof(CreateGuild));
		}

		private void GuildInfoTouchEndHandler(object sender, TouchEventArgs e)
		{
			MenuStack.Push(typeof(GuildInfo));
		}
	}
}
