using Game;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using System;

namespace UserInterface.Controls.NotificationManager
{
	/// <summary>
	/// Shows one game notification at a time (on the navigation layer) and takes it down after
	/// DISPLAY_TIME ms; while one is shown the manager is busy. A tap on it opens the screen the
	/// notification tells of (the notification bridge's redirection).
	/// </summary>
	public class NotificationManager : Control
	{
		public const float DISPLAY_TIME = 4000;

		private TweenCancellationToken _cancellationToken;

		public GameNotificationComponent.Notification CurrentNotification { get; private set; }

		public bool IsBusy => CurrentNotification != null;

		public NotificationManager()
		{
			Visible = false;
			TouchEnd += (sender, e) => Utilities.DisplayObjectUtilities.GetRoot(Stage)?.GetBridge<Bridges.NotificationBridge.NotificationBridge>()?.NotificationRedirection();
		}

		public void DisplayNotification(GameNotificationComponent.Notification notification)
		{
			ClearNotification();
			CurrentNotification = notification;
			_cancellationToken = new TweenCancellationToken();
			Show();
			Tween.DelayedCall(DISPLAY_TIME, x => ClearNotification(), null, _cancellationToken);
		}

		public void ClearNotification()
		{
			if (_cancellationToken != null && !_cancellationToken.HasBeenInvoked)
				_cancellationToken.Invoke();
			_cancellationToken = null;
			CurrentNotification = null;
			Hide();
		}
	}
}
