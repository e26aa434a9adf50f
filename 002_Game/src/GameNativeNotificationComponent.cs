using Ixtarex.Engine;
using Ixtarex.Engine.Notifications;

namespace Game
{
	/// <summary>
	/// The device's push notifications for the game: the player is asked once whether to allow
	/// them, and the answer, kept on the device, switches them on or off.
	/// </summary>
	[Component("Game Specific/MetaGame/Native Notifications", false)]
	public class GameNativeNotificationComponent : Component
	{
		const string AnswerKey = "push_notifications_answer";

		public NotificationSystem System { get; } = new NotificationSystem();

		protected override void OnCreate()
		{
			base.OnCreate();
			System.Enabled = World.LocalStorage?.Get(AnswerKey, false) ?? false;
		}

		public bool ShouldAskForPushNotifications()
		{
			return World.LocalStorage?.Get<bool?>(AnswerKey, null) == null;
		}

		public void AskForPushNotifications(bool accepted)
		{
			World.LocalStorage?.Set(AnswerKey, accepted);
			System.Enabled = accepted;
		}
	}
}
