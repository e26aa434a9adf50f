// Stand-in for the engine's live events component (a CRM user component): the events of the online
// platform's calendar that reached this player. No calendar server is reached here, so the list stays
// as the code fills it and nothing starts or finishes by itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
	public class TimeLimitedEventsComponent : UserComponentBase
	{
		protected readonly List<TimeLimitedEvent> Events = new List<TimeLimitedEvent>();

		public bool IsLoadingEvents { get; protected set; }

		public event EventHandler OnEventsReceived;

		public event EventHandler<IEnumerable<TimeLimitedEvent>> OnEventsStarted;

		public event EventHandler<IEnumerable<TimeLimitedEvent>> OnEventsFinished;

		public IEnumerable<T> GetEvents<T>() where T : TimeLimitedEvent
		{
			return Events.OfType<T>().ToList();
		}

		public T GetEventById<T>(string id) where T : TimeLimitedEvent
		{
			return Events.OfType<T>().FirstOrDefault(x => x.Id == id);
		}

		// Whether the component's state is sent to a connection.
		public virtual bool SynchronizeForConnection(Connection connection)
		{
			return true;
		}
	}
}
