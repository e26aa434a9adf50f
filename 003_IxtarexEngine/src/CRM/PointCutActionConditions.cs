using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The point cut (by name) at which an action may trigger, and the conditions on the point
	/// cut's values that must all hold. From {"name": "level_up", "conditions": [{"key": "level",
	/// "op": ">=", "value": 5}]}; the operators are ==, !=, &lt;, &lt;=, &gt; and &gt;=.
	/// </summary>
	public class PointCutActionConditions
	{
		public class Condition
		{
			public Condition(string key, string op, JToken value)
			{
				Key = key;
				Operator = op;
				Value = value;
			}

			public string Key { get; private set; }

			public string Operator { get; private set; }

			public JToken Value { get; private set; }

			/// <summary>
			/// Numbers compare as numbers, anything else as text; a missing key never holds.
			/// </summary>
			public bool Evaluate(JObject values)
			{
				JToken actual = values?[Key];
				if (actual == null)
					return false;
				int comparison;
				if (IsNumber(actual) && IsNumber(Value))
					comparison = actual.Value<double>().CompareTo(Value.Value<double>());
				else
					comparison = string.Compare(actual.ToString(), Value?.ToString(), StringComparison.Ordinal);
				switch (Operator)
				{
					case "==": return comparison == 0;
					case "!=": return comparison != 0;
					case "<": return comparison < 0;
					case "<=": return comparison <= 0;
					case ">": return comparison > 0;
					case ">=": return comparison >= 0;
					default: throw new FormatException($"Unknown condition operator {Operator}");
				}
			}

			static bool IsNumber(JToken token) => token != null && (token.Type == JTokenType.Integer || token.Type == JTokenType.Float);
		}

		public PointCutActionConditions(JObject json)
		{
			Name = json.Value<string>("name");
			Conditions = (json["conditions"] as JArray ?? new JArray()).OfType<JObject>()
				.Select(x => new Condition(x.Value<string>("key"), x.Value<string>("op") ?? "==", x["value"])).ToList();
		}

		public string Name { get; private set; }

		public List<Condition> Conditions { get; private set; }
	}
}
