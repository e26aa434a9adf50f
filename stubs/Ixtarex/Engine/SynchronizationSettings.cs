// Stand-in for the engine runtime's synchronization: what a connection was last sent, by
// property (the stand-in sends nothing, so it only keeps what is put in).
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class SynchronizationSettings
	{
		public Dictionary<string, object> Sent { get; } = new Dictionary<string, object>();

		public void Clear()
		{
			Sent.Clear();
		}
	}
}
