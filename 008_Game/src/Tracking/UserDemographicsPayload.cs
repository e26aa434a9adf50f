namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class UserDemographicsPayload<T1, T2>
	{
		public T1 user_age;
		public T2 user_gender;

		public UserDemographicsPayload(T1 user_age, T2 user_gender)
		{
			this.user_age = user_age;
			this.user_gender = user_gender;
		}
	}
}
