/*
 * Twelve public fields of a mission-status event, each with its own type parameter, set by the
 * constructor from the same-named argument in alphabetical order.
 */
namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class MissionStatusPayload<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>
	{
		public T1 destroyed_breakables;
		public T2 enemies_killed;
		public T3 gem_random_loot;
		public T4 gold_from_goblin;
		public T5 gold_goblin_killed;
		public T6 gold_random_loot;
		public T7 is_slow_motion;
		public T8 nb_potions_used;
		public T9 open_chest;
		/// <summary>
		/// peak_memory has its own type parameter, T10, and the constructor stores whatever value
		/// and type the caller gives.
		/// </summary>
		public T10 peak_memory;
		public T11 potion_random_loot;
		public T12 target_focus;

		/// <summary>
		/// Several arguments may share a type, so swapping gold_from_goblin with gold_goblin_killed
		/// compiles and stores each value in the wrong field.
		/// </summary>
		public MissionStatusPayload(T1 destroyed_breakables, T2 enemies_killed, T3 gem_random_loot, T4 gold_from_goblin, T5 gold_goblin_killed, T6 gold_random_loot, T7 is_slow_motion, T8 nb_potions_used, T9 open_chest, T10 peak_memory, T11 potion_random_loot, T12 target_focus)
		{
			this.destroyed_breakables = destroyed_breakables;
			this.enemies_killed = enemies_killed;
			this.gem_random_loot = gem_random_loot;
			this.gold_from_goblin = gold_from_goblin;
			this.gold_goblin_killed = gold_goblin_killed;
			this.gold_random_loot = gold_random_loot;
			this.is_slow_motion = is_slow_motion;
			this.nb_potions_used = nb_potions_used;
			this.open_chest = open_chest;
			this.peak_memory = peak_memory;
			this.potion_random_loot = potion_random_loot;
			this.target_focus = target_focus;
		}
	}
}
