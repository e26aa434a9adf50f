// Stand-in for the renderer's depth and stencil test functions.
namespace Ixtarex.Engine
{
	public enum CompareFunction
	{
		Never,
		Equal,
		Always,
	}
}
