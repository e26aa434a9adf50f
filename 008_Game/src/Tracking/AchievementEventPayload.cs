namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class AchievementEventPayload<T1, T2, T3, T4, T5>
	{
		public T1 achievement_status;
		public T2 achievement_type;
		public T3 achievements;
		public T4 progression;
		public T5 type;

		public AchievementEventPayload(T1 achievement_status, T2 achievement_type, T3 achievements, T4 progression, T5 type)
		{
			this.achievement_status = achievement_status;
			this.achievement_type = achievement_type;
			this.achievements = achievements;
			this.progression = progression;
			this.type = type;
		}
	}
}
