using System;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.GuildWar.Controls
{
	/// <summary>
	/// One row of the guild war battle logs (GuildWarAttack's log tabs): the opponent of the log's
	/// owner (the defender of an attack, the attacker of a defense) with guild and avatar, and the
	/// battle's result from the owner's view. A touch on the row opens the battle's details.
	/// </summary>
	internal class LogListItem : Sprite
	{
		protected BitmapBase mc_background;
		protected ImageLoaderBase mc_opponentPortrait;
		protected TextBase tf_opponentName;
		protected TextBase tf_opponentGuild;
		protected BitmapBase mc_vs;
		protected BitmapBase resultBg;
		protected TextBase tf_result;

		/// <summary>
		/// The battle this row shows; set by the list's data handler before RefreshDisplay.
		/// </summary>
		public BattleLog Data { get; set; }

		public LogListItem()
		{
			mc_background = new BitmapBase(Assets.menuGuildwars.guildwars_warlogs_frame);
			mc_background.Name = "mc_background";
			AddChild(mc_background);

			resultBg = new BitmapBase(Assets.menuGuildwars.guildwars_warlogs_hpBar);
			resultBg.Name = "resultBg";
			resultBg.X = 20;
			resultBg.Y = 40;
			AddChild(resultBg);

			tf_result = new TextBase();
			tf_result.Name = "tf_result";
			tf_result.X = 40;
			tf_result.Y = 55;
			tf_result.Width = 300;
			tf_result.FontName = "BebasNeue";
			tf_result.FontSize = 60;
			tf_result.UseDefaultShadow = false;
			tf_result.IsUpperCase = true;
			AddChild(tf_result);

			tf_opponentName = new TextBase();
			tf_opponentName.Name = "tf_opponentName";
			tf_opponentName.X = 400;
			tf_opponentName.Y = 30;
			tf_opponentName.Width = 500;
			tf_opponentName.FontName = "BebasNeue";
			tf_opponentName.FontSize = 55;
			tf_opponentName.UseDefaultShadow = false;
			tf_opponentName.IsUpperCase = true;
			AddChild(tf_opponentName);

			tf_opponentGuild = new TextBase();
			tf_opponentGuild.Name = "tf_opponentGuild";
			tf_opponentGuild.X = 400;
			tf_opponentGuild.Y = 95;
			tf_opponentGuild.Width = 500;
			tf_opponentGuild.FontSize = 40;
			tf_opponentGuild.UseDefaultShadow = false;
			AddChild(tf_opponentGuild);

			mc_vs = new BitmapBase(Assets.menuTeamSelection.icon_vs);
			mc_vs.Name = "mc_vs";
			mc_vs.X = 950;
			mc_vs.Y = 40;
			mc_vs.ScaleX = mc_vs.ScaleY = 0.3f;
			AddChild(mc_vs);

			mc_opponentPortrait = new ImageLoaderBase(142, 142);
			mc_opponentPortrait.Name = "mc_opponentPortrait";
			mc_opponentPortrait.X = 1180;
			mc_opponentPortrait.Y = 10;
			mc_opponentPortrait.BasePath = "./Menus/assets/png/_loaded/";
			AddChild(mc_opponentPortrait);

			TouchEnd += RowTouchEndHandler;
		}

		/// <summary>
		/// Shows the log's opponent and result. Without a root or a log the row keeps what it
		/// showed.
		/// </summary>
		internal virtual void RefreshDisplay(RootManager root)
		{
			if (root == null || Data == null)
			{
				return;
			}
			bool defense = Data.IsDef;
			tf_opponentName.Text = LocalizationManager.ApplyFontAsLengthEncode(defense ? Data.AttName : Data.DefName);
			tf_opponentGuild.Text = LocalizationManager.ApplyFontAsLengthEncode(defense ? Data.AttClan : Data.DefClan);
			ChampionVO avatar = root.GetBridge<InventoryBridge>().GetPreviewChampion(defense ? Data.AttAvtr : Data.DefAvtr);
			mc_opponentPortrait.ImagePath = avatar?.Portrait;

			switch (Data.GetBattleResult(root.Profile.GetServerTime()))
			{
				case PlayerProfileComponent.GuildwarBattleResult.Win:
					tf_result.TextColor = 0x65FA23;
					tf_result.StringID = "guildwar.log_win";
					break;
				case PlayerProfileComponent.GuildwarBattleResult.Lose:
					tf_result.TextColor = 0xF63535;
					tf_result.StringID = "guildwar.log_loss";
					break;
				case PlayerProfileComponent.GuildwarBattleResult.Tie:
					tf_result.TextColor = 0xF6F6F6;
					tf_result.StringID = "guildwar.log_draw";
					break;
				default:
					// A battle still waiting for its delay has no result yet.
					tf_result.Text = "";
					break;
			}
		}

		private void RowTouchEndHandler(object sender, TouchEventArgs e)
		{
			RootManager root = DisplayObjectUtilities.GetRoot(this);
			if (root != null && Data != null)
			{
				root.MenuStack.Push(typeof(GuildWarBattleDetails), Data);
			}
		}
	}
}
