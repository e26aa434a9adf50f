// Stand-in for the engine runtime's local storage on the device: values kept under string keys.
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	public interface IOfflineStorage
	{
		T Get<T>(string key, T defaultValue = default(T));

		void Set(string key, JToken value);

		void Remove(string key);

		void Save();
	}
}
