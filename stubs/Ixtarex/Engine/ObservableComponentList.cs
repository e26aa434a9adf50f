// Stand-in for the engine runtime: the list of a game object's components, in the order they were
// added.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class ObservableComponentList : List<Component>
	{
	}
}
