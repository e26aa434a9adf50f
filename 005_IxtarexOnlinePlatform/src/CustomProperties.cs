using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Free named values that a game attaches to a clan, a member, a score or a chat message.
	/// </summary>
	public class CustomProperties : Dictionary<string, object>
	{
		public CustomProperties()
		{
		}

		public CustomProperties(IDictionary<string, object> values) : base(values)
		{
		}

		public void AddIfNotExists(string key, object value)
		{
			if (!ContainsKey(key))
			{
				Add(key, value);
			}
		}

		public void AddOrReplace(string key, object value)
		{
			this[key] = value;
		}

		/// <summary>
		/// The value converted to T, or the default when it is missing or does not convert.
		/// </summary>
		public T Get<T>(string key, T defaultValue = default(T))
		{
			if (!TryGetValue(key, out object value) || value == null)
			{
				return defaultValue;
			}
			if (value is T typed)
			{
				return typed;
			}
			try
			{
				return JToken.FromObject(value).ToObject<T>();
			}
			catch (System.Exception)
			{
				return defaultValue;
			}
		}
	}
}
