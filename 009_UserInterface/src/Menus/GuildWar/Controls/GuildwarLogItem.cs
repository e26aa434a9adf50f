using System;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.GuildWar.Controls
{
	/// <summary>
	/// One past matchup of the guild war log: the opposing guild (name and tag), whether it was
	/// the guild's attack or defense, the score, and victory, defeat or, while it runs, the time
	/// left.
	/// </summary>
	public class GuildwarLogItem : Sprite
	{
		private TextBase tf_opponent;
		private TextBase tf_kind;
		private TextBase tf_score;
		private TextBase tf_result;

		public MatchupLog Data { get; set; }

		public GuildwarLogItem()
		{
			AddChild(new BitmapBase(Assets.menuGuildwars.guildwars_warlogs_frame) { Name = "mc_bg" });
			tf_opponent = Text("tf_opponent", 40f, 30f, 700f, 50);
			tf_kind = Text("tf_kind", 40f, 100f, 400f, 36);
			tf_score = Text("tf_score", 800f, 50f, 200f, 50);
			tf_result = Text("tf_result", 1050f, 50f, 300f, 50);
		}

		private TextBase Text(string name, float x, float y, float width, int size)
		{
			TextBase text = new TextBase { Name = name, X = x, Y = y, Width = width, FontName = "BebasNeue", FontSize = size, TextColor = 15396086u, UseDefaultShadow = false, IsUpperCase = true };
			AddChild(text);
			return text;
		}

		public void RefreshDisplay(DateTime now)
		{
			if (Data == null)
				return;
			tf_opponent.Text = LocalizationManager.ApplyFontAsLengthEncode(string.Format("{0} [{1}]", Data.GetOppGuild(), Data.GetOppGuildTag()));
			tf_kind.StringID = Data.Defense ? "guildwar.defense_title" : "guildwar.attack_title";
			tf_score.Text = Data.Score.ToString();
			if (!Data.IsOver(now))
			{
				tf_result.TextColor = 15396086u;
				tf_result.Text = TextUtilities.FormatTime((Data.EndDate - now).TotalMilliseconds);
			}
			else
			{
				tf_result.TextColor = Data.Victory ? 0x65FA23u : 0xF63535u;
				tf_result.StringID = Data.Victory ? "guildwar.log_win" : "guildwar.log_loss";
			}
		}
	}
}
