// Stand-in for the engine runtime's peer-to-peer server component (a client hosting the game
// for its peers), which is not rebuilt: it is only switched on when the arguments allow it.
namespace Ixtarex.Engine
{
	public class P2PServerComponent : Component
	{
	}
}
