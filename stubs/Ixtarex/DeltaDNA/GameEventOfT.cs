// Stand-in for the analytics SDK (DeltaDNA): an event with its name and parameters; AddParam chains.
using System.Collections.Generic;

namespace Ixtarex.DeltaDNA
{
	public abstract class GameEvent<T> where T : GameEvent<T>
	{
		protected GameEvent(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }

		public Dictionary<string, object> Parameters { get; } = new Dictionary<string, object>();

		public T AddParam(string key, object value)
		{
			Parameters[key] = value;
			return (T)this;
		}
	}
}
