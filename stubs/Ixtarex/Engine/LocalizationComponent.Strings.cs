// Stand-in for the engine runtime's localization, continued: the string tables the game loads and
// the formatting of their strings. A string that no loaded table holds is shown as its id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	public partial class LocalizationComponent
	{
		readonly Dictionary<string, LocalizationTable> tables = new Dictionary<string, LocalizationTable>();

		/// <summary>
		/// Loads a table from a JSON object of string id to text; a later load of the same name
		/// adds to it and replaces the texts it repeats.
		/// </summary>
		public void LoadTable(string name, JToken token)
		{
			if (!tables.TryGetValue(name, out LocalizationTable table))
				tables[name] = table = new LocalizationTable();
			if (token is JObject strings)
			{
				foreach (var pair in strings)
					table.StringMap[pair.Key] = pair.Value?.ToString();
			}
		}

		public LocalizationTable GetTable(string tableId)
		{
			return tableId != null && tables.TryGetValue(tableId, out LocalizationTable table) ? table : null;
		}

		/// <summary>
		/// The text of id with its tags ("{name}") filled in order from args; an arg that names a
		/// string of a loaded table (the game passes string ids as values) is shown as its text.
		/// </summary>
		public string FormatString(LocId id, params object[] args)
		{
			string text = Text(id);
			if (args == null || args.Length == 0)
				return text;
			var result = new StringBuilder();
			int next = 0, at = 0;
			while (at < text.Length)
			{
				int open = text.IndexOf('{', at);
				int close = open < 0 ? -1 : text.IndexOf('}', open);
				if (close < 0 || next >= args.Length)
					break;
				object arg = args[next++];
				result.Append(text, at, open - at).Append(arg is string argId ? Text(argId) : arg);
				at = close + 1;
			}
			return result.Append(text, at, text.Length - at).ToString();
		}

		public string FormatString(string id, params object[] args)
		{
			return FormatString(new LocId(id), args);
		}

		/// <summary>
		/// The text of id with each tag "{name}" that values holds replaced by its value.
		/// </summary>
		public string FormatString(LocId id, Dictionary<string, object> values)
		{
			string text = Text(id);
			foreach (var pair in values)
				text = text.Replace("{" + pair.Key + "}", pair.Value?.ToString());
			return text;
		}

		public string FormatString(string id, Dictionary<string, object> values)
		{
			return FormatString(new LocId(id), values);
		}

		public string FormatNumber(long value)
		{
			return value.ToString("N0", CultureInfo.InvariantCulture);
		}

		/// <summary>A number of any kind; what is not a whole number is written as it stands.</summary>
		public string FormatNumber(object value)
		{
			if (value is int || value is long || value is short || value is byte || value is uint)
				return FormatNumber(Convert.ToInt64(value));
			if (value is float || value is double)
				return FormatNumber(Convert.ToSingle(value));
			return value?.ToString();
		}

		/// <summary>How many of the table's string ids hold the filter.</summary>
		public int CountIdsThatContainsFilter(string tableId, string filter)
		{
			LocalizationTable table = GetTable(tableId);
			int count = 0;
			if (table != null)
				foreach (string id in table.StringMap.Keys)
					if (id.Contains(filter))
						count++;
			return count;
		}

		// The flag of the engine's number formatting changes nothing in this stand-in.
		public string FormatNumber(float value, string format = "0.##", IFormatProvider provider = null, bool flag = false)
		{
			return value.ToString(format, provider ?? CultureInfo.InvariantCulture);
		}

		/// <summary>A text in the font of the given language (a language's own name on its button); unchanged here.</summary>
		public string ApplyFontFromLanguage(string text, LanguageInfo language)
		{
			return text;
		}

		/// <summary>
		/// Prepares a player-typed name for the HUD's font; with no font renderer it is unchanged.
		/// </summary>
		public string ApplyFontAsLengthEncode(string text)
		{
			return text;
		}

		string Text(LocId id)
		{
			string text = null;
			if (id.Valid)
				GetTable(id.TableId)?.StringMap.TryGetValue(id.StringId, out text);
			return text ?? id.Id;
		}
	}
}
