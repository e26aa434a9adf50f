// Stand-in for the analytics SDK (DeltaDNA): its component, which the game derives from. There is no
// analytics server: recorded events are kept in RecordedEvents, and engagements get no answer.
using System;
using System.Collections.Generic;

namespace Ixtarex.DeltaDNA
{
	public class DDNA : Singleton<DDNA>
	{
		public class Configuration
		{
			public string environmentKey;
		}

		public Configuration Config { get; } = new Configuration();

		public string UserID { get; private set; }

		public bool HasStarted { get; private set; }

		public string PushNotificationToken { get; set; }

		public string AndroidRegistrationID { get; set; }

		/// <summary>
		/// Each recorded event, in order: a GameEvent, Transaction or other GameEvent&lt;T&gt;.
		/// </summary>
		public List<object> RecordedEvents { get; } = new List<object>();

		public virtual void Init(string userId = null)
		{
			UserID = userId;
			HasStarted = true;
		}

		protected void CreateDelegated()
		{
		}

		protected void ReadConfigFile()
		{
		}

		public void RecordEvent<T>(T gameEvent) where T : GameEvent<T>
		{
			RecordedEvents.Add(gameEvent);
		}

		public void RequestEngagement(Engagement engagement, Action<Engagement> onCompleted, Action<Exception> onError)
		{
			onError?.Invoke(new InvalidOperationException("No engagement service for " + engagement.Name));
		}
	}
}
