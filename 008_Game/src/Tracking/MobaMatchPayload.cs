/*
 * Eighteen public fields of a match event, each typed by its own parameter and copied by the
 * constructor from the argument of the same name.
 */
namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class MobaMatchPayload<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18>
	{
		public T1 champ_deaths;
		public T2 champ_kills;
		public T3 champ_level;
		public T4 champ_slected;
		public T5 champ_star;
		public T6 game_mode;
		public T7 loading_time;
		public T8 lobby;
		public T9 match_guid;
		public T10 mission_difficulty;
		public T11 moba_action;
		public T12 peak_memory;
		public T13 preset;
		public T14 rank;
		/// <summary>
		/// talent_list sits between rank and result, so the order here is not alphabetical, and
		/// arguments must follow this declared order.
		/// </summary>
		public T15 talent_list;
		public T16 result;
		public T17 team;
		public T18 time_spent;

		/// <summary>
		/// Every argument is positional and required, and nothing is checked or converted before it
		/// is stored.
		/// </summary>
		public MobaMatchPayload(T1 champ_deaths, T2 champ_kills, T3 champ_level, T4 champ_slected, T5 champ_star, T6 game_mode, T7 loading_time, T8 lobby, T9 match_guid, T10 mission_difficulty, T11 moba_action, T12 peak_memory, T13 preset, T14 rank, T15 talent_list, T16 result, T17 team, T18 time_spent)
		{
			this.champ_deaths = champ_deaths;
			this.champ_kills = champ_kills;
			this.champ_level = champ_level;
			this.champ_slected = champ_slected;
			this.champ_star = champ_star;
			this.game_mode = game_mode;
			this.loading_time = loading_time;
			this.lobby = lobby;
			this.match_guid = match_guid;
			this.mission_difficulty = mission_difficulty;
			this.moba_action = moba_action;
			this.peak_memory = peak_memory;
			this.preset = preset;
			this.rank = rank;
			this.talent_list = talent_list;
			this.result = result;
			this.team = team;
			// time_spent is the last field set; after this, every field holds a value from the
			// caller.
			this.time_spent = time_spent;
		}
	}
}
