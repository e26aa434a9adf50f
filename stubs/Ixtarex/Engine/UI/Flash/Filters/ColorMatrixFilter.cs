// Stand-in for the engine's Flash UI runtime: a filter that changes the brightness, contrast and
// saturation of what it is put on (1 changes nothing); nothing is rendered.
namespace Ixtarex.Engine.UI.Flash.Filters
{
	public class ColorMatrixFilter : Filter
	{
		public float Brightness { get; set; }
		public float Contrast { get; set; }
		public float Saturation { get; set; }

		public ColorMatrixFilter(float brightness, float contrast, float saturation)
		{
			Brightness = brightness;
			Contrast = contrast;
			Saturation = saturation;
		}
	}
}
