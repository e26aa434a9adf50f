namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class FriendInteractionPayload<T1, T2>
	{
		public T1 friend_action;
		public T2 invited_friend_id;

		public FriendInteractionPayload(T1 friend_action, T2 invited_friend_id)
		{
			this.friend_action = friend_action;
			this.invited_friend_id = invited_friend_id;
		}
	}
}
