// Stand-in for the engine's editor: the default designer of a component type (no editor here).
namespace Ixtarex.Engine
{
	public class GenericDesignerDescriptor<T>
	{
	}
}
