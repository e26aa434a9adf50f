/*
 * Twenty-five public fields of an item-interaction event, each with its own type parameter, which
 * the constructor copies one for one from its same-named arguments. Besides six indexed item
 * slots, it holds three unindexed values: item_name, item_name_new and item_star. These sit among
 * the indexed runs because the names are in ordinal order.
 */
namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class ItemInteractionPayload<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25>
	{
		public T1 item_amount01;
		public T2 item_amount02;
		public T3 item_amount03;
		public T4 item_amount04;
		public T5 item_amount05;
		public T6 item_amount06;
		/// <summary>
		/// item_name (T7) sorts before item_name01, and item_name_new (T14) comes after
		/// item_name06, since '0' sorts before '_'. Likewise, item_star (T15) precedes item_star01.
		/// </summary>
		public T7 item_name;
		/// <summary>
		/// item_namek is T(7+k) and item_stark is T(15+k), while item_amountk is T(k). So slot 2
		/// uses T2, T9 and T17.
		/// </summary>
		public T8 item_name01;
		public T9 item_name02;
		public T10 item_name03;
		public T11 item_name04;
		public T12 item_name05;
		public T13 item_name06;
		public T14 item_name_new;
		public T15 item_star;
		public T16 item_star01;
		public T17 item_star02;
		public T18 item_star03;
		public T19 item_star04;
		public T20 item_star05;
		public T21 item_star06;
		public T22 item_xp_earned;
		public T23 outfit_id;
		public T24 powerup_id;
		public T25 transaction_source;

		public ItemInteractionPayload(T1 item_amount01, T2 item_amount02, T3 item_amount03, T4 item_amount04, T5 item_amount05, T6 item_amount06, T7 item_name, T8 item_name01, T9 item_name02, T10 item_name03, T11 item_name04, T12 item_name05, T13 item_name06, T14 item_name_new, T15 item_star, T16 item_star01, T17 item_star02, T18 item_star03, T19 item_star04, T20 item_star05, T21 item_star06, T22 item_xp_earned, T23 outfit_id, T24 powerup_id, T25 transaction_source)
		{
			this.item_amount01 = item_amount01;
			this.item_amount02 = item_amount02;
			this.item_amount03 = item_amount03;
			this.item_amount04 = item_amount04;
			this.item_amount05 = item_amount05;
			this.item_amount06 = item_amount06;
			this.item_name = item_name;
			this.item_name01 = item_name01;
			this.item_name02 = item_name02;
			this.item_name03 = item_name03;
			this.item_name04 = item_name04;
			this.item_name05 = item_name05;
			this.item_name06 = item_name06;
			this.item_name_new = item_name_new;
			this.item_star = item_star;
			this.item_star01 = item_star01;
			this.item_star02 = item_star02;
			this.item_star03 = item_star03;
			this.item_star04 = item_star04;
			this.item_star05 = item_star05;
			this.item_star06 = item_star06;
			this.item_xp_earned = item_xp_earned;
			this.outfit_id = outfit_id;
			this.powerup_id = powerup_id;
			// This is the last assignment; no field is left at its default.
			this.transaction_source = transaction_source;
		}
	}
}
