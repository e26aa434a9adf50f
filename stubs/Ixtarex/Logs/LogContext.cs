// Stand-in for the engine's logging (Ixtarex.Logs): named data attached to a log entry.
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Logs
{
	public class LogContext
	{
		private readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

		public LogContext(string name, object data)
		{
			entries.Add(new KeyValuePair<string, object>(name, data));
		}

		public LogContext Add(LogContext other)
		{
			var merged = new LogContext(null, null);
			merged.entries.Clear();
			merged.entries.AddRange(entries);
			if (other != null)
			{
				merged.entries.AddRange(other.entries);
			}
			return merged;
		}

		public override string ToString()
		{
			return string.Join(" ", entries.Select(x => $"{x.Key}={x.Value}"));
		}
	}
}
