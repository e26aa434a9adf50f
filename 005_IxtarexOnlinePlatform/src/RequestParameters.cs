/*
 * Keeps a request's parameters as an ordered list of name/value pairs and renders them as a query
 * string, a JSON object or an HTTP body. A list rather than a dictionary keeps insertion order,
 * and every lookup is a linear scan. The indexer overwrites a key in place. Add throws on a
 * repeated key. TryAdd silently skips null values and keys that are already present. FormatType
 * chooses JSON or form encoding in ToContent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The named parameters of a request, kept in the order they were set.
	/// </summary>
	public class RequestParameters : IEnumerable<KeyValuePair<string, RequestValue>>
	{
		private readonly List<KeyValuePair<string, RequestValue>> items = new List<KeyValuePair<string, RequestValue>>();

		public RequestParametersSerializationFormat FormatType { get; set; }

		public int Count => items.Count;

		public RequestValue this[string key]
		{
			get
			{
				// A missing key yields a default pair whose Value is null, so a missing key and a
				// null-valued key read the same.
				return items.FirstOrDefault(x => x.Key == key).Value;
			}
			set
			{
				int index = items.FindIndex(x => x.Key == key);
				if (index >= 0)
				{
					// Replacing at the same index keeps the key in its first position in the
					// output.
					items[index] = new KeyValuePair<string, RequestValue>(key, value);
				}
				else
				{
					items.Add(new KeyValuePair<string, RequestValue>(key, value));
				}
			}
		}

		public bool ContainsKey(string key)
		{
			return items.Any(x => x.Key == key);
		}

		public void Add(string key, RequestValue value)
		{
			if (ContainsKey(key))
			{
				throw new ArgumentException($"Parameter {key} already set");
			}
			items.Add(new KeyValuePair<string, RequestValue>(key, value));
		}

		/// <summary>
		/// Adds the value unless it is null.
		/// </summary>
		public bool TryAdd(string key, string value)
		{
			return value != null && TryAdd(key, new RequestValue(value));
		}

		public bool TryAdd(string key, JToken value)
		{
			return value != null && TryAdd(key, new RequestValue(value));
		}

		/// <summary>
		/// For a nullable struct, a limit of 20 with no format adds RequestValue(20) and returns
		/// true. A null value adds nothing and returns false.
		/// </summary>
		public bool TryAdd<T>(string key, T? value, string format = null) where T : struct
		{
			return value.HasValue && TryAdd(key, new RequestValue(value.Value, format));
		}

		/// <summary>
		/// Returns false and keeps the first value when the key already exists. Only the
		/// null-checking overloads above reach this method.
		/// </summary>
		private bool TryAdd(string key, RequestValue value)
		{
			if (ContainsKey(key))
			{
				return false;
			}
			items.Add(new KeyValuePair<string, RequestValue>(key, value));
			return true;
		}

		public string ToQueryString()
		{
			// Keys and values are both percent-escaped, and a null value becomes empty. For
			// example, a=1 and b=null give "a=1&b=".
			return string.Join("&", items.Select(x => Uri.EscapeDataString(x.Key) + "=" + Uri.EscapeDataString(x.Value?.ToString() ?? "")));
		}

		public JObject ToJObject()
		{
			var json = new JObject();
			foreach (var item in items)
			{
				// A null RequestValue becomes a JSON null, so the key is still present in the
				// object.
				json[item.Key] = item.Value?.ToJToken() ?? JValue.CreateNull();
			}
			return json;
		}

		public HttpContent ToContent()
		{
			if (FormatType == RequestParametersSerializationFormat.Json)
			{
				return new StringContent(ToJObject().ToString(Formatting.None), Encoding.UTF8, "application/json");
			}
			// Any FormatType other than Json falls back to a form-encoded body.
			return new StringContent(ToQueryString(), Encoding.UTF8, "application/x-www-form-urlencoded");
		}

		public IEnumerator<KeyValuePair<string, RequestValue>> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
