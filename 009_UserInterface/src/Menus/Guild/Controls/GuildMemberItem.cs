/*
 * Shows one guild member row. The owner sets the data properties and then calls RefreshDisplay,
 * which turns them into text; nothing updates on its own when a property changes. IsSelected swaps
 * the row's frame between the plain and the selected bitmap.
 */
using System;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Guild.Controls
{
	/// <summary>
	/// One member of the player's guild: portrait, name, rank, level, last login and either the
	/// battle rating or the guild contribution (the column the list is sorted by).
	/// </summary>
	public class GuildMemberItem : Sprite
	{
		private BitmapBase mc_bg;
		private ImageLoaderBase mc_portrait;
		private TextBase tf_name;
		private TextBase tf_rank;
		private TextBase tf_level;
		private TextBase tf_lastLogin;
		private TextBase tf_value;
		private bool _isSelected;

		public ClanMember PlayerInfo { get; set; }
		public int PlayerbattleRating { get; set; }
		public int PlayerGuildContribution { get; set; }
		public bool ShowContribution { get; set; }
		public ClanHierarchy Rank { get; set; }
		public int Level { get; set; }
		public DateTime LastLogin { get; set; }

		/// <summary>
		/// The setter reloads the frame on every write, even when the value has not changed.
		/// </summary>
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				_isSelected = value;
				mc_bg.LoadBitmap(value ? menuGuild.guild_member_frame_selected : menuGuild.guild_member_frame);
			}
		}

		/// <summary>
		/// Writes the name field directly, but RefreshDisplay overwrites it from PlayerInfo, so a
		/// name set here lasts only until the next refresh.
		/// </summary>
		public string PlayerName
		{
			get { return tf_name.Text; }
			set { tf_name.Text = value; }
		}

		public string PlayerPortrait
		{
			get { return mc_portrait.ImagePath; }
			set { mc_portrait.ImagePath = value; }
		}

		public GuildMemberItem()
		{
			mc_bg = new BitmapBase(menuGuild.guild_member_frame) { Name = "mc_bg" };
			AddChild(mc_bg);
			mc_portrait = new ImageLoaderBase(142, 142) { Name = "mc_portrait", X = 15f, Y = 15f };
			AddChild(mc_portrait);
			tf_name = GuildTabText.Create("tf_name", 180f, 25f, 600f, 50);
			AddChild(tf_name);
			tf_rank = GuildTabText.Create("tf_rank", 180f, 95f, 300f, 34);
			AddChild(tf_rank);
			tf_level = GuildTabText.Create("tf_level", 500f, 95f, 200f, 34);
			AddChild(tf_level);
			tf_lastLogin = GuildTabText.Create("tf_lastLogin", 750f, 95f, 300f, 30);
			AddChild(tf_lastLogin);
			tf_value = GuildTabText.Create("tf_value", 1100f, 50f, 250f, 55);
			AddChild(tf_value);
		}

		/// <summary>
		/// Shows the member as set; the name is the clan record's.
		/// </summary>
		public void RefreshDisplay()
		{
			tf_name.Text = LocalizationManager.ApplyFontAsLengthEncode(PlayerInfo?.Name ?? string.Empty);
			tf_rank.Text = Rank.ToString();
			tf_level.Text = Level.ToString();
			// DateTime.MinValue shows as "-". Any other value shows as year-month-day with no
			// time.
			tf_lastLogin.Text = LastLogin == DateTime.MinValue ? "-" : LastLogin.ToString("yyyy-MM-dd");
			tf_value.StringID = null;
			// ShowContribution picks which number the value column shows, and the other stays
			// hidden. For example, with ShowContribution true and a contribution of 350, the
			// column reads 350 whatever the battle rating is.
			tf_value.Text = (ShowContribution ? PlayerGuildContribution : PlayerbattleRating).ToString();
			// Re-applies the stored selection, so the frame matches it after the other fields are
			// written.
			IsSelected = _isSelected;
		}
	}
}
