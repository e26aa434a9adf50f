// Stand-in for the engine's UI visual effects: an event of an effect's animation (by name, such
// as a clip's end).
using System;

namespace Ixtarex.Engine.UI.VFX
{
	public class AnimatorEventArgs : EventArgs
	{
		public string Name { get; private set; }

		public AnimatorEventArgs(string name)
		{
			Name = name;
		}
	}
}
