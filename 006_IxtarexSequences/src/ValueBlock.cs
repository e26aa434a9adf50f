/*
 * Base for blocks that produce a value through Get and, when CanWrite, accept one through Set;
 * both default to doing nothing. processValue turns literal text into typed values for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using Ixtarex.Util;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
	public abstract class ValueBlock : ScriptBlock
	{
		public virtual void Set(IScriptContext context, object value)
		{
		}

		public virtual object Get(IScriptContext context)
		{
			return null;
		}

		public virtual bool CanWrite { get { return false; } set { } }
		public virtual Type DataType { get { return typeof(object); } }

		private string trimValue(string value)
		{
			return value.Trim().Replace("\\\"", "\"");
		}
		
		/// <summary>
		/// Splits on commas outside double quotes and converts each piece. Example: 1, "a,b", true
		/// gives a list of 1, a,b and true. A single piece returns just its value, so empty text
		/// returns an empty string.
		/// </summary>
		protected object processValue(string value)
		{
			List<object> values = new List<object>();
			int validIndex = 0;
			bool quote = false;

			for (int i = 0; i < value.Length; i++)
			{
				if (value[i] == ',' && !quote)
				{
					values.Add(convertValue(trimValue(value.Substring(validIndex, i - validIndex))));
					validIndex = i + 1;
				}
				else if (value[i] == '\"')
				{
					// A quote preceded by a backslash is escaped and does not toggle quoting.
					if (i == 0 || (i - 1 >= 0 && value[i - 1] != '\\'))
					{
						quote = !quote;
					}
				}
			}

			values.Add(convertValue(trimValue(value.Substring(validIndex))));

			if (values.Count == 1)
				return values.First();

			return values;
		}

		private object convertValue(string value)
		{
			if (!String.IsNullOrEmpty(value))
			{
				bool containsQuotes = false;

				// Quoted text stays a string even when it looks like a number or boolean, so "5"
				// yields the text 5.
				if (value[0] == '"' && value[value.Length - 1] == '"')
				{
					containsQuotes = true;
					value = value.Trim(new char[1] { '"'});
					if (value.Length == 0)
						return value;
				}

				if (value[0] == '[' && value[value.Length - 1] == ']')
				{
					// Elements use ';' because an unquoted comma would already have split the
					// text, and unparsable elements become 0. Example: [1; 2.5] gives Vector2(1,
					// 2.5); other element counts come back as text.
					float[] elements = value.Substring(1, value.Length - 2).Split(new char[1] { ';' }).Select(x =>
					{
						double v = 0;
						double.TryParse(x.Trim(new char[1] { ' ' }), NumberStyles.Float, CultureInfo.InvariantCulture, out v);
						return (float)v;
					}).ToArray();

					switch (elements.Length)
					{
						case 2:
							return new Vector2(elements[0], elements[1]);
						case 3:
							return new Vector3(elements[0], elements[1], elements[2]);
					}
				}

				int int32Value;
				// Integers are tried before floats: 3 gives int 3, 3.5 gives float 3.5, and
				// 3000000000 overflows int and becomes a float.
				if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int32Value))
				{
					if (containsQuotes) return value;

					return int32Value;
				}
				double floatValue;
				if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
				{
					if (containsQuotes) return value;

					return (float)floatValue;
				}
				// Only these exact spellings become booleans; TRUE stays text.
				if (value == "True" || value == "true")
				{
					if (containsQuotes) return value;

					return true;
				}
				if (value == "False" || value == "false")
				{
					if (containsQuotes) return value;

					return false;
				}
			}

			return value;
		}
	}
}
