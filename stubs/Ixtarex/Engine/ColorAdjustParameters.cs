// Stand-in for the renderer: the colour correction of the post-processing.
namespace Ixtarex.Engine
{
	public class ColorAdjustParameters
	{
		public float BlackPoint { get; set; }

		public float WhitePoint { get; set; } = 1f;

		public float Saturation { get; set; } = 1f;
	}
}
