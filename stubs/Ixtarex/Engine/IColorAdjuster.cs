// Stand-in for the renderer's colour correction: a component that changes the colour adjustment of the post-processing.
namespace Ixtarex.Engine
{
	public interface IColorAdjuster
	{
		ColorAdjustParameters ApplyColorAdjustParameters(ColorAdjustParameters parameters);
	}
}
