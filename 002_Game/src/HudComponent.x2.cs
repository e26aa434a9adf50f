using System.Collections.Generic;

namespace Game
{
	public partial class HudComponent
	{
		public partial class ResultScreenEventArgs
		{
			/// <summary>A guild war fight's rounds, won or lost, in order (the mission's result holds them).</summary>
			public List<bool> GuildWarRoundResults { get; set; } = new List<bool>();

			/// <summary>A guild war fight's deaths per hero (by unique id) of the player's teams.</summary>
			public Dictionary<int, int> GuildWarPlayerDeathCount { get; set; } = new Dictionary<int, int>();
		}
	}
}
