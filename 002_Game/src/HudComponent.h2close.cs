using System;

namespace Game
{
	public partial class HudComponent
	{
		public class GuildWarLivesEventArgs : EventArgs
		{
			// The lives are the player's side's (else the opponent's).
			public bool PlayerFaction { get; set; }

			public int NumberOfLives { get; set; }
		}

		public event EventHandler<GuildWarLivesEventArgs> GuildWarLivesEvent;

		/// <summary>
		/// A guild war side's lives changed: tells the HUD.
		/// </summary>
		public void GuildWarLivesChanged(bool playerFaction, int numberOfLives)
		{
			GuildWarLivesEvent?.Invoke(this, new GuildWarLivesEventArgs { PlayerFaction = playerFaction, NumberOfLives = numberOfLives });
		}
	}
}
