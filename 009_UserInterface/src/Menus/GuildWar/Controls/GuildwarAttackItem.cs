using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Managers;

namespace UserInterface.Menus.GuildWar.Controls
{
	/// <summary>
	/// One attacker of the player's guild in GuildWarAttack's battle tab: its name, its battles
	/// and the rounds it won and lost in the matchup (a tap shows its profile).
	/// </summary>
	public class GuildwarAttackItem : Sprite
	{
		private TextBase tf_name;
		private TextBase tf_attacks;
		private TextBase tf_rounds;

		public PlayerProfileComponent.MatchupAttackSummary Summery { get; set; }

		public GuildwarAttackItem()
		{
			AddChild(new BitmapBase(Assets.menuGuildwars.guildwars_attack_battle_frame) { Name = "mc_bg" });
			tf_name = Text("tf_name", 40f, 30f, 600f, 50);
			tf_attacks = Text("tf_attacks", 40f, 100f, 300f, 40);
			tf_rounds = Text("tf_rounds", 400f, 100f, 300f, 40);
		}

		private TextBase Text(string name, float x, float y, float width, int size)
		{
			TextBase text = new TextBase { Name = name, X = x, Y = y, Width = width, FontName = "BebasNeue", FontSize = size, TextColor = 15396086u, UseDefaultShadow = false };
			AddChild(text);
			return text;
		}

		public void RefreshDisplay()
		{
			if (Summery == null)
				return;
			tf_name.Text = LocalizationManager.ApplyFontAsLengthEncode(Summery.Name ?? string.Empty);
			tf_attacks.Text = Summery.AttackCount.ToString();
			tf_rounds.Text = Summery.RoundsWon + " / " + Summery.RoundsLost;
		}
	}
}
