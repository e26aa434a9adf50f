namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class ShopFreeDailyPayload<T1, T2, T3, T4>
	{
		public T1 button_tap_result;
		public T2 item_name;
		public T3 common_remaining_times;
		public T4 mystical_remaining_times;

		public ShopFreeDailyPayload(T1 button_tap_result, T2 item_name, T3 common_remaining_times, T4 mystical_remaining_times)
		{
			this.button_tap_result = button_tap_result;
			this.item_name = item_name;
			this.common_remaining_times = common_remaining_times;
			this.mystical_remaining_times = mystical_remaining_times;
		}
	}
}
