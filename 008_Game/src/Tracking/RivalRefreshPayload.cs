namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class RivalRefreshPayload<T1, T2>
	{
		public T1 button_tap_result;
		public T2 challenger_name;

		public RivalRefreshPayload(T1 button_tap_result, T2 challenger_name)
		{
			this.button_tap_result = button_tap_result;
			this.challenger_name = challenger_name;
		}
	}
}
