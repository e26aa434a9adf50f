// Stand-in for the engine's settings editor: a property edited with a check box.
namespace Ixtarex.Engine
{
	public class AppPreferencesCheckBoxPropertyAttribute : AppPreferencesPropertyAttribute
	{
		public AppPreferencesCheckBoxPropertyAttribute(string name, string label, bool defaultValue)
			: base(name, defaultValue)
		{
			Label = label;
		}

		public string Label { get; private set; }
	}
}
