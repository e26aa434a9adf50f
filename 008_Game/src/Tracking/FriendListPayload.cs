namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class FriendListPayload<T1>
	{
		public T1 friend_amount;

		public FriendListPayload(T1 friend_amount)
		{
			this.friend_amount = friend_amount;
		}
	}
}
