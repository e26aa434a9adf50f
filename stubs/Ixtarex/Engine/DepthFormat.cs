// Stand-in for the renderer: the depth buffer formats of render targets.
namespace Ixtarex.Engine
{
	public enum DepthFormat
	{
		None,
		Z24S8,
		Depth32,
		R32F,
	}
}
