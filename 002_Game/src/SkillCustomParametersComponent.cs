using System;
using System.Collections.Generic;
using System.Globalization;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Named values that a skill's template sets for its sequence (a marker's scale, a count, ...),
	/// kept as text and converted to the type a reader asks for.
	/// </summary>
	[Component("Skills/Skill Custom Parameters", false)]
	public class SkillCustomParametersComponent : Component
	{
		public class CustomParameter
		{
			public string Key { get; set; }

			public string Value { get; set; }

			/// <summary>
			/// The value as the given type (the default when it is empty); a value that does not
			/// read as that type throws a FormatException.
			/// </summary>
			public object GetParameterValue(Type type, object defaultValue)
			{
				if (string.IsNullOrEmpty(Value))
					return defaultValue;
				if (type.IsEnum)
					return Enum.Parse(type, Value);
				try
				{
					return Convert.ChangeType(Value, type, CultureInfo.InvariantCulture);
				}
				catch (InvalidCastException e)
				{
					throw new FormatException(e.Message, e);
				}
			}

			public T GetParameterValue<T>(T defaultValue) => (T)GetParameterValue(typeof(T), defaultValue);
		}

		/// <summary>
		/// The types a parameter can be read as.
		/// </summary>
		public static IEnumerable<Type> ManagedTypes { get; } = new[] { typeof(string), typeof(bool), typeof(int), typeof(float), typeof(double) };

		public List<CustomParameter> Parameters { get; set; } = new List<CustomParameter>();
	}
}
