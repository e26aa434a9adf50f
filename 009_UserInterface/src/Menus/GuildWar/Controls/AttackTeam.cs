using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Menus.TeamSelection.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.GuildWar.Controls
{
	/// <summary>
	/// One round of a guild war attack (GuildWarBattle): the player's squad as in DefenseTeam, and
	/// beside it, behind a "vs", the opponent's defense with its battle rating. Hidden until Show;
	/// Animate fades it in.
	/// </summary>
	internal class AttackTeam : DefenseTeam
	{
		private TeamLoadoutList list_opponent;
		private BattleRating mc_opponentBattleRating;
		private BitmapBase mc_vs;

		public BitmapBase SeparatorAsset => mc_separator;

		public TeamLoadoutList OpponentLoadouot => list_opponent;

		public int OpponentBR
		{
			get => mc_opponentBattleRating.BattleRatingAmount;
			set => mc_opponentBattleRating.BattleRatingAmount = value;
		}

		public AttackTeam()
		{
			list_opponent = new TeamLoadoutList(typeof(TeamSelectionChampionPortrait))
			{
				Name = "list_opponent",
				Type = LoadoutTypes.GuildwarAttack,
				X = 1100f,
				Y = -27f
			};
			AddChild(list_opponent);
			mc_opponentBattleRating = new BattleRating
			{
				Name = "mc_opponentBattleRating",
				ScaleX = 0.75f,
				ScaleY = 0.75f,
				X = 1600f,
				Y = -125f
			};
			AddChild(mc_opponentBattleRating);
			mc_vs = new BitmapBase
			{
				Name = "mc_vs",
				X = 950f,
				Y = 60f,
				ScaleX = 0.3f,
				ScaleY = 0.3f
			};
			AddChild(mc_vs);
			Visible = false;
		}

		public void Show()
		{
			Visible = true;
		}

		/// <summary>
		/// Loads the "vs" mark between the two squads.
		/// </summary>
		public void LoadVfx()
		{
			mc_vs.LoadBitmap(Assets.menuTeamSelection.icon_vs);
			mc_vs.Center();
		}

		/// <summary>
		/// Fades the round in after delay milliseconds.
		/// </summary>
		public void Animate(int delay)
		{
			TweenMax.From(this, 300, new { alpha = 0f, delay = delay });
		}
	}
}
