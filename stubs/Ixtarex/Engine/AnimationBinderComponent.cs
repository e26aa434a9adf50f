// Stand-in for the engine runtime's animation binder: the animation files bound to an object's
// model.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class AnimationBinderComponent : Component
	{
		public List<string> Filenames { get; set; } = new List<string>();
	}
}
