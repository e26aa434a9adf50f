namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class DoubleRewardsPayload<T1, T2, T3, T4>
	{
		public T1 button_tap_result;
		public T2 mission_name;
		public T3 mission_type;
		public T4 remaining_times;

		public DoubleRewardsPayload(T1 button_tap_result, T2 mission_name, T3 mission_type, T4 remaining_times)
		{
			this.button_tap_result = button_tap_result;
			this.mission_name = mission_name;
			this.mission_type = mission_type;
			this.remaining_times = remaining_times;
		}
	}
}
