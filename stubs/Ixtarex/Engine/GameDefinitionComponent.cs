// Stand-in for the engine runtime: the component that describes the game to the engine (its
// launch settings); here it keeps nothing of its own.
namespace Ixtarex.Engine
{
	public class GameDefinitionComponent : Component
	{
	}
}
