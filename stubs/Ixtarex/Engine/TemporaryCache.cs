// Stand-in for the engine runtime's temporary cache: values kept by key for the life of the
// process (across worlds).
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class TemporaryCache
	{
		public static TemporaryCache Instance { get; } = new TemporaryCache();

		readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public T GetData<T>(string key, T defaultValue = default(T))
		{
			lock (data)
				return data.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;
		}

		public void SetData(string key, object value)
		{
			lock (data)
				data[key] = value;
		}

		public void SetData<T>(string key, T value) => SetData(key, (object)value);

		public void RemoveData(string key)
		{
			lock (data)
				data.Remove(key);
		}
	}
}
