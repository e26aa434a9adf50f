using System;
using System.Collections.Generic;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// A block's output fired outside a Run: the flow continues from Connection, after each
	/// connection in Values is given its value.
	/// </summary>
	public class EventTriggeredEventArgs : EventArgs
	{
		public EventTriggeredEventArgs(Connection connection, object eventArgs, Dictionary<Connection, object> values)
		{
			Connection = connection;
			EventArgs = eventArgs;
			Values = values;
		}

		public Connection Connection { get; private set; }
		public object EventArgs { get; private set; }
		public Dictionary<Connection, object> Values { get; private set; }
	}
}
