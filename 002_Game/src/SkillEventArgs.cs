using System;

namespace Game
{
	internal class SkillEventArgs : EventArgs
	{
	}
}
