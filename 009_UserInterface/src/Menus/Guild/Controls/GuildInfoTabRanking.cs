/*
 * Lays out the guild ranking tab: a description line, a scrolling list of GuildRankItem rows, and
 * a side panel for the player's guild with a find button. The four string properties read and
 * write their text fields directly, so the owning menu fills the panel by assignment. The owning
 * menu also fills the list and handles the button through the exposed members.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Menus.Guild.Controls
{
	/// <summary>
	/// GuildInfo's ranking tab: the guild leaderboard's rows (GuildRankItem) under its
	/// description, the player's guild (rank, name, tag) and the button that finds it in the list.
	/// </summary>
	public class GuildInfoTabRanking : Sprite
	{
		private TextBase tf_description;
		private TextBase tf_guildRank;
		private TextBase tf_guildName;
		private TextBase tf_guildAlias;

		public ScrollableListBase RankingList { get; private set; }
		public SimpleButton FindMeButton { get; private set; }

		/// <summary>
		/// The value goes to the field as given, with no localisation or null handling here.
		/// </summary>
		public string RankDescription
		{
			get { return tf_description.Text; }
			set { tf_description.Text = value; }
		}

		public string GuildRank
		{
			get { return tf_guildRank.Text; }
			set { tf_guildRank.Text = value; }
		}

		public string GuildName
		{
			get { return tf_guildName.Text; }
			set { tf_guildName.Text = value; }
		}

		public string GuildAlias
		{
			get { return tf_guildAlias.Text; }
			set { tf_guildAlias.Text = value; }
		}

		public GuildInfoTabRanking()
		{
			tf_description = GuildTabText.Create("tf_description", 60f, 110f, 1300f, 36);
			AddChild(tf_description);
			// The list builds each row as a GuildRankItem, so rows are filled and refreshed
			// through that item's own members.
			RankingList = new ScrollableListBase(ListStrategies.DEFAULT, typeof(GuildRankItem), new Rectangle(-3f, -3f, 1295f, 808f), new Rectangle(0f, 0f, 1295f, 826f), 1f, 1, 23f)
			{
				Name = "list_rankings",
				X = 60f,
				Y = 170f
			};
			AddChild(RankingList);
			AddChild(new BitmapBase(menuGuild.guild_ranking_frame_selected) { Name = "mc_myGuildFrame", X = 1420f, Y = 170f });
			tf_guildRank = GuildTabText.Create("tf_guildRank", 1450f, 200f, 150f, 60);
			AddChild(tf_guildRank);
			tf_guildName = GuildTabText.Create("tf_guildName", 1450f, 280f, 450f, 45);
			AddChild(tf_guildName);
			tf_guildAlias = GuildTabText.Create("tf_guildAlias", 1450f, 340f, 450f, 36);
			AddChild(tf_guildAlias);
			FindMeButton = new SimpleButton(commonButton.btn_large) { Name = "btn_findMe", X = 1450f, Y = 850f, LabelID = "menu.rankings_btn_find_my_guild" };
			AddChild(FindMeButton);
		}

		public void Animate()
		{
			// Only the list fades in; the description and the side panel appear at once.
			TweenMax.From(RankingList, 200, new { alpha = 0f });
		}
	}
}
