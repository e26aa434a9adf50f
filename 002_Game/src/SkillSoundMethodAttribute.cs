using System;

namespace Game
{
	/// <summary>
	/// Marks the methods of SkillSoundComponent that a skill's sequence may call (the first
	/// parameter, name, is the sound's label).
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class SkillSoundMethodAttribute : Attribute
	{
	}
}
