// Stand-in for the engine's settings editor: a property edited in a text box.
namespace Ixtarex.Engine
{
	public class AppPreferencesTextBoxPropertyAttribute : AppPreferencesPropertyAttribute
	{
		public AppPreferencesTextBoxPropertyAttribute(string name, string label, string defaultValue)
			: base(name, defaultValue)
		{
			Label = label;
		}

		public string Label { get; private set; }
	}
}
