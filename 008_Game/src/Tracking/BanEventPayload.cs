namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class BanEventPayload<T1>
	{
		public T1 ban_action;

		public BanEventPayload(T1 ban_action)
		{
			this.ban_action = ban_action;
		}
	}
}
