using UserInterface.Assets;
using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// The chase bar with the player's marker too: the prey's progress fills the bar, the player's
	/// marker stands at its own ratio of the bar's full width.
	/// </summary>
	public class HUDPreyBar : HUDChaseBar
	{
		float _playerPercent;

		AssetBase mc_player;

		public HUDPreyBar()
		{
			mc_player = new AssetBase(menuHUD.hud_chase_icon_player) { Name = "mc_player" };
			mc_bar.AddChild(mc_player);
			PlayerPercent = 0f;
		}

		public float PlayerPercent
		{
			get { return _playerPercent; }
			set
			{
				_playerPercent = value;
				mc_player.X = _barFullWidth * value - mc_player.Width * 0.5f;
			}
		}
	}
}
