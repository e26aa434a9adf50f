/*
 * Twenty-seven public fields of an item-income event, each typed by its own parameter and set once
 * by the constructor from same-named arguments. Up to six items are given as three parallel runs,
 * amount, name and star, so item k's three values share the index k. The remaining fields describe
 * the source and the mission.
 */
namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class ItemIncomePayload<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27>
	{
		public T1 content_id;
		public T2 income_criteria;
		public T3 income_source;
		public T4 income_step;
		/// <summary>
		/// item_amountk is T(4+k), item_namek is T(10+k) and item_stark is T(16+k), so item 3 uses
		/// T7, T13 and T19.
		/// </summary>
		public T5 item_amount01;
		public T6 item_amount02;
		public T7 item_amount03;
		public T8 item_amount04;
		public T9 item_amount05;
		public T10 item_amount06;
		public T11 item_name01;
		public T12 item_name02;
		public T13 item_name03;
		public T14 item_name04;
		public T15 item_name05;
		public T16 item_name06;
		public T17 item_star01;
		public T18 item_star02;
		public T19 item_star03;
		public T20 item_star04;
		public T21 item_star05;
		public T22 item_star06;
		public T23 mission_name;
		public T24 mission_type;
		public T25 outfit_id;
		public T26 tle_event_id;
		public T27 transaction_id;

		/// <summary>
		/// An unused item still takes a place in each run, so the caller must fill its amount, name
		/// and star with some value. The constructor stores them unchanged.
		/// </summary>
		public ItemIncomePayload(T1 content_id, T2 income_criteria, T3 income_source, T4 income_step, T5 item_amount01, T6 item_amount02, T7 item_amount03, T8 item_amount04, T9 item_amount05, T10 item_amount06, T11 item_name01, T12 item_name02, T13 item_name03, T14 item_name04, T15 item_name05, T16 item_name06, T17 item_star01, T18 item_star02, T19 item_star03, T20 item_star04, T21 item_star05, T22 item_star06, T23 mission_name, T24 mission_type, T25 outfit_id, T26 tle_event_id, T27 transaction_id)
		{
			this.content_id = content_id;
			this.income_criteria = income_criteria;
			this.income_source = income_source;
			this.income_step = income_step;
			this.item_amount01 = item_amount01;
			this.item_amount02 = item_amount02;
			this.item_amount03 = item_amount03;
			this.item_amount04 = item_amount04;
			this.item_amount05 = item_amount05;
			this.item_amount06 = item_amount06;
			this.item_name01 = item_name01;
			this.item_name02 = item_name02;
			this.item_name03 = item_name03;
			this.item_name04 = item_name04;
			this.item_name05 = item_name05;
			this.item_name06 = item_name06;
			this.item_star01 = item_star01;
			this.item_star02 = item_star02;
			this.item_star03 = item_star03;
			this.item_star04 = item_star04;
			this.item_star05 = item_star05;
			this.item_star06 = item_star06;
			this.mission_name = mission_name;
			this.mission_type = mission_type;
			this.outfit_id = outfit_id;
			this.tle_event_id = tle_event_id;
			// transaction_id closes the list; all twenty-seven fields are assigned, and none is
			// left at its default.
			this.transaction_id = transaction_id;
		}
	}
}
