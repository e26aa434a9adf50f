/*
 * Shows one guild on a leaderboard. The owner sets ItemVO and IsPlayersGuild and then calls
 * RefreshDisplay. RefreshDisplay picks the frame and writes the rank, name, tag, member count and
 * score from the VO.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.Leaderboard.VO;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.Guild.Controls
{
	/// <summary>
	/// One guild of a guild leaderboard: rank (the top three on their medal frames), name and tag,
	/// members, and the score beside its icon; the player's own guild is highlighted.
	/// </summary>
	public class GuildRankItem : Sprite
	{
		private BitmapBase mc_bg;
		private TextBase tf_rank;
		private TextBase tf_name;
		private TextBase tf_alias;
		private TextBase tf_members;
		private TextBase tf_score;

		/// <summary>
		/// While ItemVO is null, RefreshDisplay returns at once and the row keeps whatever it last
		/// showed.
		/// </summary>
		public RankVO ItemVO { get; set; }
		public bool IsPlayersGuild { get; set; }
		public BitmapBase RateIcon { get; private set; }

		public GuildRankItem()
		{
			mc_bg = new BitmapBase(menuGuild.guild_ranking_frame) { Name = "mc_bg" };
			AddChild(mc_bg);
			tf_rank = GuildTabText.Create("tf_rank", 20f, 40f, 150f, 60);
			AddChild(tf_rank);
			tf_name = GuildTabText.Create("tf_name", 200f, 20f, 550f, 50);
			AddChild(tf_name);
			tf_alias = GuildTabText.Create("tf_alias", 200f, 85f, 300f, 34);
			AddChild(tf_alias);
			tf_members = GuildTabText.Create("tf_members", 780f, 50f, 150f, 40);
			AddChild(tf_members);
			// Starts with the BR icon. It has a private setter, so the owner can change the icon's
			// bitmap but cannot replace the object.
			RateIcon = new BitmapBase(menuGuild.guild_ranking_icon_BR) { Name = "mc_rateIcon", X = 960f, Y = 40f };
			AddChild(RateIcon);
			tf_score = GuildTabText.Create("tf_score", 1050f, 45f, 230f, 45);
			AddChild(tf_score);
		}

		public void RefreshDisplay()
		{
			if (ItemVO == null)
				return;
			string frame = menuGuild.guild_ranking_frame;
			// The player's guild takes priority over the medals: ranked 1, it still gets the
			// selected frame rather than gold. Ranks past 3 keep the plain frame.
			if (IsPlayersGuild)
				frame = menuGuild.guild_ranking_frame_selected;
			else if (ItemVO.Rank == 1)
				frame = menuGuild.guild_ranking_frame_gold;
			else if (ItemVO.Rank == 2)
				frame = menuGuild.guild_ranking_frame_silver;
			else if (ItemVO.Rank == 3)
				frame = menuGuild.guild_ranking_frame_bronze;
			mc_bg.LoadBitmap(frame);
			// A row that is not ranked shows "-" instead of its Rank value.
			tf_rank.Text = ItemVO.IsRanked ? ItemVO.Rank.ToString() : "-";
			// GuildName is used first, then Name when GuildName is null, and an empty string when
			// both are null.
			tf_name.Text = LocalizationManager.ApplyFontAsLengthEncode(ItemVO.GuildName ?? ItemVO.Name ?? string.Empty);
			tf_alias.Text = ItemVO.Alias ?? string.Empty;
			tf_members.Text = ItemVO.Members.ToString();
			tf_score.Text = ItemVO.Score.ToString();
		}
	}
}
