// Stand-in for the renderer's stencil buffer operations.
namespace Ixtarex.Engine
{
	public enum StencilOperation
	{
		Keep,
		Replace,
	}
}
