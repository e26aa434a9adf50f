/*
 * Checks the notification manager's timing through the global tween clock: a second notification
 * shown halfway through the first replaces it and gets its own full display time, after which the
 * manager clears and hides itself.
 */
using Game;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Controls.NotificationManager;
using Xunit;

namespace Tests.UserInterface.Controls
{
	public class NotificationManagerTests
	{
		[Fact]
		public void ANotificationReplacesTheShownOneAndIsTakenDownAfterItsTime()
		{
			var manager = new NotificationManager();
			var first = new GameNotificationComponent.Notification { TextID = "first" };
			var second = new GameNotificationComponent.Notification { TextID = "second" };

			manager.DisplayNotification(first);
			Tween.UpdateAll(NotificationManager.DISPLAY_TIME / 2);
			manager.DisplayNotification(second);
			Tween.UpdateAll(NotificationManager.DISPLAY_TIME / 2 + 1);
			// The first one's timer was dropped with it: the second stays its full time.
			Assert.Same(second, manager.CurrentNotification);
			Assert.True(manager.IsBusy && manager.Visible);

			// Together with the step before, this adds up to at least DISPLAY_TIME since the
			// second was shown, so its timer has now run out.
			Tween.UpdateAll(NotificationManager.DISPLAY_TIME / 2);
			Assert.Null(manager.CurrentNotification);
			Assert.False(manager.IsBusy || manager.Visible);
		}
	}
}
