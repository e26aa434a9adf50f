namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class ProgressionPayload<T1, T2>
	{
		public T1 hard_currency_earned;
		public T2 progress_index;

		public ProgressionPayload(T1 hard_currency_earned, T2 progress_index)
		{
			this.hard_currency_earned = hard_currency_earned;
			this.progress_index = progress_index;
		}
	}
}
