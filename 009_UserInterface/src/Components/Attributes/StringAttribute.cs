using System;

namespace UserInterface.Components.Attributes
{
	/// <summary>The string id that names an enum value in the UI (a tab's title, for instance).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class StringAttribute : Attribute
	{
		public string id;
	}
}
