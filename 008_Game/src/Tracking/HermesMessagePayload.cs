namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class HermesMessagePayload<T1>
	{
		public T1 gift_source;

		public HermesMessagePayload(T1 gift_source)
		{
			this.gift_source = gift_source;
		}
	}
}
