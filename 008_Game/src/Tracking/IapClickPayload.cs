namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class IapClickPayload<T1, T2, T3, T4>
	{
		public T1 content_id;
		public T2 interaction_result;
		public T3 purchase_location;
		public T4 reason;

		public IapClickPayload(T1 content_id, T2 interaction_result, T3 purchase_location, T4 reason)
		{
			this.content_id = content_id;
			this.interaction_result = interaction_result;
			this.purchase_location = purchase_location;
			this.reason = reason;
		}
	}
}
