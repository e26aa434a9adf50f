using Game;

namespace UserInterface.Debug.Menus.MultiplayerMap.Controls
{
	/// <summary>
	/// The debug map's tower races: the element a send pop-up suggests for the player's team (its
	/// suggested-type text reads "Fire"); a champion of that element earns the team's bonus.
	/// </summary>
	internal static class TowerRace
	{
		public static readonly Element Player = Element.Fire;
	}
}
