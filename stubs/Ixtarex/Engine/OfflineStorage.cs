// Stand-in for the engine runtime's local storage on the device: the values live in memory for the
// run of the program; Save keeps nothing beyond it.
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	public class OfflineStorage : IOfflineStorage
	{
		readonly JObject values = new JObject();

		public T Get<T>(string key, T defaultValue = default(T))
		{
			JToken value = values[key];
			return value == null ? defaultValue : value.ToObject<T>();
		}

		public void Set(string key, JToken value)
		{
			values[key] = value;
		}

		public void Remove(string key)
		{
			values.Remove(key);
		}

		public void Save()
		{
		}
	}
}
