/*
 * Shows one guild member's war record. The owner sets PlayerInfo, Contribution, CombatStat and
 * Rewards, then calls RefreshDisplay to write them out. The private Text helper gives every field
 * the same font, colour and no shadow.
 */
using Game;
using Ixtarex.OnlinePlatform;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.GuildWar.Controls
{
	/// <summary>
	/// One member of the guild in the guild war's contribution tab: portrait and name, the war
	/// tokens it won for the guild this season, its attacks and defenses with the rounds won, and
	/// the season reward the guild expects.
	/// </summary>
	public class ContributionListItem : Sprite
	{
		private ImageLoaderBase mc_portrait;
		private TextBase tf_name;
		private TextBase tf_contribution;
		private TextBase tf_attacks;
		private TextBase tf_defenses;
		private TextBase tf_rewards;

		public ClanMember PlayerInfo { get; set; }
		public int Contribution { get; set; }
		public GuildwarInfo.CombatStats CombatStat { get; set; }
		public int Rewards { get; set; }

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

		public ContributionListItem()
		{
			AddChild(new BitmapBase(Assets.menuGuildwars.guildwars_contribution_frame) { Name = "mc_bg" });
			mc_portrait = new ImageLoaderBase(142, 142) { Name = "mc_portrait", X = 15f, Y = 15f };
			// Unlike the member-list row, this portrait loader is given a base path of its own.
			mc_portrait.BasePath = "./Menus/assets/png/_loaded/";
			AddChild(mc_portrait);
			tf_name = Text("tf_name", 180f, 25f, 450f, 50);
			tf_attacks = Text("tf_attacks", 180f, 100f, 250f, 36);
			tf_defenses = Text("tf_defenses", 450f, 100f, 250f, 36);
			tf_contribution = Text("tf_contribution", 750f, 50f, 250f, 50);
			tf_rewards = Text("tf_rewards", 1050f, 50f, 250f, 50);
		}

		/// <summary>
		/// Creates a text field at the given position, width and font size, and adds it as a child
		/// before returning it.
		/// </summary>
		private TextBase Text(string name, float x, float y, float width, int size)
		{
			TextBase text = new TextBase { Name = name, X = x, Y = y, Width = width, FontName = "BebasNeue", FontSize = size, TextColor = 15396086u, UseDefaultShadow = false };
			AddChild(text);
			return text;
		}

		public void RefreshDisplay()
		{
			// A missing member shows "-" in place of a name.
			tf_name.Text = LocalizationManager.ApplyFontAsLengthEncode(PlayerInfo?.Name ?? "-");
			tf_contribution.Text = Contribution.ToString();
			// A null CombatStat is replaced by a fresh CombatStats, so both lines still print
			// whatever that type's defaults are.
			GuildwarInfo.CombatStats stats = CombatStat ?? new GuildwarInfo.CombatStats();
			// Each count is shown with its rounds won after a slash, so 5 attacks with 3 rounds
			// won read "5 / 3".
			tf_attacks.Text = stats.AttackCount + " / " + stats.AttackRoundsWon;
			tf_defenses.Text = stats.DefenseCount + " / " + stats.DefenseRoundsWon;
			tf_rewards.Text = Rewards.ToString();
		}
	}
}
