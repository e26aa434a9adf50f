// Stand-in for the engine's VFX handler: the effects played on a game object, by file name.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class VfxHandlerComponent : Component
	{
		public List<string> Effects { get; } = new List<string>();

		public void Add(string vfx)
		{
			Effects.Add(vfx);
		}
	}
}
