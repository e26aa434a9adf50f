/*
 * Nine public fields of an in-app purchase refund event. Each is typed by its own parameter and
 * set by the constructor from the argument of the same name, with no checks or conversion.
 */
namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class IapRefundPayload<T1, T2, T3, T4, T5, T6, T7, T8, T9>
	{
		public T1 content_currency_code;
		public T2 content_id;
		public T3 country_code;
		public T4 hard_currency_refunded;
		public T5 price_paid;
		public T6 progress_index;
		public T7 refund_reason;
		public T8 soft_currency1_refunded;
		public T9 transaction_id;

		/// <summary>
		/// The order is alphabetical, with content_currency_code first and transaction_id last, and
		/// the arguments must follow it.
		/// </summary>
		public IapRefundPayload(T1 content_currency_code, T2 content_id, T3 country_code, T4 hard_currency_refunded, T5 price_paid, T6 progress_index, T7 refund_reason, T8 soft_currency1_refunded, T9 transaction_id)
		{
			this.content_currency_code = content_currency_code;
			this.content_id = content_id;
			this.country_code = country_code;
			this.hard_currency_refunded = hard_currency_refunded;
			this.price_paid = price_paid;
			this.progress_index = progress_index;
			this.refund_reason = refund_reason;
			this.soft_currency1_refunded = soft_currency1_refunded;
			this.transaction_id = transaction_id;
		}
	}
}
