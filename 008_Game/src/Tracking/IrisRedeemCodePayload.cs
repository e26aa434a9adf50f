namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class IrisRedeemCodePayload<T1, T2, T3, T4>
	{
		public T1 code_redeemed;
		public T2 hard_currency_earned;
		public T3 redeem_result;
		public T4 soft_currency1_earned;

		public IrisRedeemCodePayload(T1 code_redeemed, T2 hard_currency_earned, T3 redeem_result, T4 soft_currency1_earned)
		{
			this.code_redeemed = code_redeemed;
			this.hard_currency_earned = hard_currency_earned;
			this.redeem_result = redeem_result;
			this.soft_currency1_earned = soft_currency1_earned;
		}
	}
}
