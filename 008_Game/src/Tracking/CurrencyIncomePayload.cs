/*
 * Thirty-three public fields of a currency-income event, each typed by its own type parameter and
 * set once by the constructor from the argument with the same name. Apart from a few ids and the
 * mission fields, most come in balance and earned pairs, for a hard currency and nine numbered
 * soft currencies. The order is alphabetical by name, and the parameter list matches it one for
 * one. A new field must therefore go into the type-parameter list, the field list, the
 * constructor's parameters and its body, each at the same place.
 */
namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class CurrencyIncomePayload<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, T16, T17, T18, T19, T20, T21, T22, T23, T24, T25, T26, T27, T28, T29, T30, T31, T32, T33>
	{
		public T1 ads_muted;
		public T2 common_disc_balance;
		public T3 content_id;
		public T4 gear_id;
		/// <summary>
		/// hard_currency_balance and hard_currency_earned have separate type parameters, so a
		/// caller may give them different types.
		/// </summary>
		public T5 hard_currency_balance;
		public T6 hard_currency_earned;
		public T7 income_source;
		public T8 income_step;
		public T9 mission_name;
		public T10 mission_type;
		public T11 rare_disc_balance;
		public T12 rare_shard_balance;
		/// <summary>
		/// Soft currency n has its balance at T(11+2n) and its amount earned at T(12+2n). For
		/// example, soft_currency4 uses T19 and T20, and soft_currency9 uses T29 and T30.
		/// </summary>
		public T13 soft_currency1_balance;
		public T14 soft_currency1_earned;
		public T15 soft_currency2_balance;
		public T16 soft_currency2_earned;
		public T17 soft_currency3_balance;
		public T18 soft_currency3_earned;
		public T19 soft_currency4_balance;
		public T20 soft_currency4_earned;
		public T21 soft_currency5_balance;
		public T22 soft_currency5_earned;
		public T23 soft_currency6_balance;
		public T24 soft_currency6_earned;
		public T25 soft_currency7_balance;
		public T26 soft_currency7_earned;
		public T27 soft_currency8_balance;
		public T28 soft_currency8_earned;
		public T29 soft_currency9_balance;
		public T30 soft_currency9_earned;
		public T31 tle_event_id;
		public T32 transaction_id;
		public T33 xp_earned;

		/// <summary>
		/// With thirty-three positional arguments, a missed or doubled one shifts every later value
		/// into the wrong field. The compiler catches this only if the types then disagree.
		/// </summary>
		public CurrencyIncomePayload(T1 ads_muted, T2 common_disc_balance, T3 content_id, T4 gear_id, T5 hard_currency_balance, T6 hard_currency_earned, T7 income_source, T8 income_step, T9 mission_name, T10 mission_type, T11 rare_disc_balance, T12 rare_shard_balance, T13 soft_currency1_balance, T14 soft_currency1_earned, T15 soft_currency2_balance, T16 soft_currency2_earned, T17 soft_currency3_balance, T18 soft_currency3_earned, T19 soft_currency4_balance, T20 soft_currency4_earned, T21 soft_currency5_balance, T22 soft_currency5_earned, T23 soft_currency6_balance, T24 soft_currency6_earned, T25 soft_currency7_balance, T26 soft_currency7_earned, T27 soft_currency8_balance, T28 soft_currency8_earned, T29 soft_currency9_balance, T30 soft_currency9_earned, T31 tle_event_id, T32 transaction_id, T33 xp_earned)
		{
			this.ads_muted = ads_muted;
			this.common_disc_balance = common_disc_balance;
			this.content_id = content_id;
			this.gear_id = gear_id;
			this.hard_currency_balance = hard_currency_balance;
			this.hard_currency_earned = hard_currency_earned;
			this.income_source = income_source;
			this.income_step = income_step;
			this.mission_name = mission_name;
			this.mission_type = mission_type;
			this.rare_disc_balance = rare_disc_balance;
			this.rare_shard_balance = rare_shard_balance;
			this.soft_currency1_balance = soft_currency1_balance;
			this.soft_currency1_earned = soft_currency1_earned;
			this.soft_currency2_balance = soft_currency2_balance;
			this.soft_currency2_earned = soft_currency2_earned;
			this.soft_currency3_balance = soft_currency3_balance;
			this.soft_currency3_earned = soft_currency3_earned;
			this.soft_currency4_balance = soft_currency4_balance;
			this.soft_currency4_earned = soft_currency4_earned;
			this.soft_currency5_balance = soft_currency5_balance;
			this.soft_currency5_earned = soft_currency5_earned;
			this.soft_currency6_balance = soft_currency6_balance;
			this.soft_currency6_earned = soft_currency6_earned;
			this.soft_currency7_balance = soft_currency7_balance;
			this.soft_currency7_earned = soft_currency7_earned;
			this.soft_currency8_balance = soft_currency8_balance;
			this.soft_currency8_earned = soft_currency8_earned;
			this.soft_currency9_balance = soft_currency9_balance;
			this.soft_currency9_earned = soft_currency9_earned;
			this.tle_event_id = tle_event_id;
			this.transaction_id = transaction_id;
			// xp_earned is the last assignment; every field is set, so none keeps its default
			// after construction.
			this.xp_earned = xp_earned;
		}
	}
}
