using System;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A skill was triggered; GameObject is the object it was triggered at, when there is one.
	/// </summary>
	public class SkillTriggerEventArgs : EventArgs
	{
		public GameObject GameObject { get; set; }
	}
}
