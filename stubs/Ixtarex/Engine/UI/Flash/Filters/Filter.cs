// Stand-in for the engine's Flash UI runtime: a display filter; nothing is rendered.
namespace Ixtarex.Engine.UI.Flash.Filters
{
	public class Filter
	{
	}
}
