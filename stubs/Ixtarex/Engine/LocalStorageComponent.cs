// Stand-in for the engine runtime's local storage on the device, as the world's component: values
// kept under string keys, in memory for the run of the program (Save keeps nothing beyond it).
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	public class LocalStorageComponent : Component, IOfflineStorage
	{
		private readonly JObject values = new JObject();

		public bool HasMember(string key)
		{
			return values[key] != null;
		}

		public T Get<T>(string key, T defaultValue = default(T))
		{
			JToken value = values[key];
			return value == null ? defaultValue : value.ToObject<T>();
		}

		public void Set(string key, JToken value)
		{
			values[key] = value;
		}

		public bool Remove(string key)
		{
			return values.Remove(key);
		}

		void IOfflineStorage.Remove(string key)
		{
			Remove(key);
		}

		public void Save()
		{
		}
	}
}
