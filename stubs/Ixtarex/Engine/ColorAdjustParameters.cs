// Stand-in for the renderer: the colour correction of the post-processing.
namespace Ixtarex.Engine
{
	public class ColorAdjustParameters
	{
		public Vector3 BlackPoint { get; set; }

		public Vector3 WhitePoint { get; set; } = Vector3.One;

		public float Saturation { get; set; } = 1f;
	}
}
