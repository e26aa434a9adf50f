// Stand-in for the engine's settings editor: a property shown in the app preferences under a name.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Property)]
	public abstract class AppPreferencesPropertyAttribute : Attribute
	{
		protected AppPreferencesPropertyAttribute(string name, object defaultValue)
		{
			Name = name;
			DefaultValue = defaultValue;
		}

		public string Name { get; private set; }

		public object DefaultValue { get; private set; }
	}
}
