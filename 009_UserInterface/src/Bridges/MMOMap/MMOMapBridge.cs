/*
 * Map bridge that adds nothing beyond the base Bridge constructor.
 */
using UserInterface.Managers;
using UserInterface.Bridges.Home;
using UserInterface.Utilities;

namespace UserInterface.Bridges.MMOMap
{
    public class MMOMapBridge : Bridge
    {
        public MMOMapBridge(RootManager root) : base(root)
		{
		}
    }
}
