/*
 * A generic record of eighteen public fields, one type parameter apiece, which the constructor
 * fills from its same-named parameters in declared order. Nothing else here reads or changes them.
 */
namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class ChampionSetupPayload<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18>
	{
		public T1 item_name;
		public T2 skill_level01;
		public T3 skill_level02;
		public T4 skill_level03;
		public T5 skill_level04;
		public T6 slot01;
		public T7 slot02;
		public T8 slot03;
		public T9 slot04;
		public T10 slot05;
		public T11 slot06;
		public T12 slot_level01;
		public T13 slot_level02;
		public T14 slot_level03;
		public T15 slot_level04;
		public T16 slot_level05;
		public T17 slot_level06;
		public T18 stars_amount;

		/// <summary>
		/// Type arguments can't be inferred for a constructor, so callers spell out all eighteen.
		/// Slot k's id is T(5+k) and its level is T(11+k), so slot 3 uses T8 and T14.
		/// </summary>
		public ChampionSetupPayload(T1 item_name, T2 skill_level01, T3 skill_level02, T4 skill_level03, T5 skill_level04, T6 slot01, T7 slot02, T8 slot03, T9 slot04, T10 slot05, T11 slot06, T12 slot_level01, T13 slot_level02, T14 slot_level03, T15 slot_level04, T16 slot_level05, T17 slot_level06, T18 stars_amount)
		{
			// The this. prefix is needed because each parameter hides its field. Without it the
			// assignment would write the parameter to itself and leave the field at its default.
			this.item_name = item_name;
			this.skill_level01 = skill_level01;
			this.skill_level02 = skill_level02;
			this.skill_level03 = skill_level03;
			this.skill_level04 = skill_level04;
			this.slot01 = slot01;
			this.slot02 = slot02;
			this.slot03 = slot03;
			this.slot04 = slot04;
			this.slot05 = slot05;
			this.slot06 = slot06;
			this.slot_level01 = slot_level01;
			this.slot_level02 = slot_level02;
			this.slot_level03 = slot_level03;
			this.slot_level04 = slot_level04;
			this.slot_level05 = slot_level05;
			this.slot_level06 = slot_level06;
			this.stars_amount = stars_amount;
		}
	}
}
