/*
 * Twenty-four public fields of a team-equipped event, each with its own type parameter, which the
 * constructor copies from same-named arguments in alphabetical order. Five champion slots appear
 * as four parallel runs: battle rating, level, selected and star. champion_lend, game_mode and the
 * two mission fields stand alone.
 */
namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class TeamEquippedPayload<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24>
	{
		/// <summary>
		/// Slot k's rating is T(k), its level T(6+k), its selection T(11+k) and its star T(16+k).
		/// So slot 5 uses T5, T11, T16 and T21.
		/// </summary>
		public T1 champion_battle_rating01;
		public T2 champion_battle_rating02;
		public T3 champion_battle_rating03;
		public T4 champion_battle_rating04;
		public T5 champion_battle_rating05;
		/// <summary>
		/// champion_lend breaks the run at T6, which is why every level index is offset by six
		/// rather than five.
		/// </summary>
		public T6 champion_lend;
		public T7 champion_level01;
		public T8 champion_level02;
		public T9 champion_level03;
		public T10 champion_level04;
		public T11 champion_level05;
		public T12 champion_selected01;
		public T13 champion_selected02;
		public T14 champion_selected03;
		public T15 champion_selected04;
		public T16 champion_selected05;
		public T17 champion_star01;
		public T18 champion_star02;
		public T19 champion_star03;
		public T20 champion_star04;
		public T21 champion_star05;
		public T22 game_mode;
		public T23 mission_name;
		public T24 mission_type;

		/// <summary>
		/// Only five slots exist here, so a sixth champion has no field.
		/// </summary>
		public TeamEquippedPayload(T1 champion_battle_rating01, T2 champion_battle_rating02, T3 champion_battle_rating03, T4 champion_battle_rating04, T5 champion_battle_rating05, T6 champion_lend, T7 champion_level01, T8 champion_level02, T9 champion_level03, T10 champion_level04, T11 champion_level05, T12 champion_selected01, T13 champion_selected02, T14 champion_selected03, T15 champion_selected04, T16 champion_selected05, T17 champion_star01, T18 champion_star02, T19 champion_star03, T20 champion_star04, T21 champion_star05, T22 game_mode, T23 mission_name, T24 mission_type)
		{
			this.champion_battle_rating01 = champion_battle_rating01;
			this.champion_battle_rating02 = champion_battle_rating02;
			this.champion_battle_rating03 = champion_battle_rating03;
			this.champion_battle_rating04 = champion_battle_rating04;
			this.champion_battle_rating05 = champion_battle_rating05;
			this.champion_lend = champion_lend;
			this.champion_level01 = champion_level01;
			this.champion_level02 = champion_level02;
			this.champion_level03 = champion_level03;
			this.champion_level04 = champion_level04;
			this.champion_level05 = champion_level05;
			this.champion_selected01 = champion_selected01;
			this.champion_selected02 = champion_selected02;
			this.champion_selected03 = champion_selected03;
			this.champion_selected04 = champion_selected04;
			this.champion_selected05 = champion_selected05;
			this.champion_star01 = champion_star01;
			this.champion_star02 = champion_star02;
			this.champion_star03 = champion_star03;
			this.champion_star04 = champion_star04;
			this.champion_star05 = champion_star05;
			// game_mode, mission_name and mission_type follow the slot runs and are set last.
			this.game_mode = game_mode;
			this.mission_name = mission_name;
			this.mission_type = mission_type;
		}
	}
}
