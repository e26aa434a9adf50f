/*
 * Shows the player's and the opponent's remaining lives as "lives/total". Each of the three
 * setters stores its value and redraws both texts, so they can be set in any order.
 */
using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// The guild war fight's lives: the player's side's and the opponent's out of the total.
	/// </summary>
	public class HUDGuildWarScore : ContainerBase
	{
		int _totalLives;

		int _playerLives;

		int _opponentLives;

		TextBase tf_player;

		TextBase tf_opponent;

		public HUDGuildWarScore()
		{
			tf_player = new TextBase { Name = "tf_player", FontName = "BebasNeue", FontSize = 40, Width = 150f };
			mc_content.AddChild(tf_player);
			tf_opponent = new TextBase { Name = "tf_opponent", FontName = "BebasNeue", FontSize = 40, Width = 150f, X = 200f };
			mc_content.AddChild(tf_opponent);
			// Draws once at construction, so both texts read 0/0 until values are set.
			Refresh();
		}

		public int TotalLives
		{
			get { return _totalLives; }
			set { _totalLives = value; Refresh(); }
		}

		public int PlayerLives
		{
			get { return _playerLives; }
			set { _playerLives = value; Refresh(); }
		}

		public int OpponentLives
		{
			get { return _opponentLives; }
			set { _opponentLives = value; Refresh(); }
		}

		void Refresh()
		{
			// For example, 2 player lives out of 3 reads "2/3". Nothing caps a count above the
			// total.
			tf_player.Text = _playerLives + "/" + _totalLives;
			tf_opponent.Text = _opponentLives + "/" + _totalLives;
		}
	}
}
