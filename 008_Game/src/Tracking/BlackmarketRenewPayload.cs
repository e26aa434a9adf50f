namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class BlackmarketRenewPayload<T1>
	{
		public T1 button_tap_result;

		public BlackmarketRenewPayload(T1 button_tap_result)
		{
			this.button_tap_result = button_tap_result;
		}
	}
}
