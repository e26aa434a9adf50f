namespace Game.Tracking
{
	/// <summary>
	/// The fields of one tracking event, in the order that GameTrackingComponent passes them.
	/// </summary>
	public class TutorialEventPayload<T1, T2>
	{
		public T1 tutorial_action;
		public T2 tutorial_progress;

		public TutorialEventPayload(T1 tutorial_action, T2 tutorial_progress)
		{
			this.tutorial_action = tutorial_action;
			this.tutorial_progress = tutorial_progress;
		}
	}
}
