// Stand-in for the engine's settings editor: a property chosen from a list of named values.
namespace Ixtarex.Engine
{
	public class AppPreferencesComboBoxPropertyAttribute : AppPreferencesPropertyAttribute
	{
		public AppPreferencesComboBoxPropertyAttribute(string name, string label, object defaultValue, string[] names, object[] values)
			: base(name, defaultValue)
		{
			Label = label;
			Names = names;
			Values = values;
		}

		public string Label { get; private set; }

		public string[] Names { get; private set; }

		public object[] Values { get; private set; }
	}
}
