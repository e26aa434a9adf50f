// Stand-in for the engine's settings editor: a number edited with a slider between two bounds.
namespace Ixtarex.Engine
{
	public class AppPreferencesSliderPropertyAttribute : AppPreferencesPropertyAttribute
	{
		public AppPreferencesSliderPropertyAttribute(string name, float defaultValue, float min, float max, string label, string format)
			: base(name, defaultValue)
		{
			Min = min;
			Max = max;
			Label = label;
			Format = format;
		}

		public float Min { get; private set; }

		public float Max { get; private set; }

		public string Label { get; private set; }

		public string Format { get; private set; }
	}
}
