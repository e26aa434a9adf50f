// Stand-in for the engine's settings editor: the class's properties are shown in the app preferences.
using System;

namespace Ixtarex.Engine
{
	[AttributeUsage(AttributeTargets.Class)]
	public class AppPreferencesClassAttribute : Attribute
	{
		public AppPreferencesClassAttribute(bool visible)
		{
			Visible = visible;
		}

		public bool Visible { get; private set; }
	}
}
