/*
 * Empty event arguments that add no fields to EventArgs, so handlers get only the sender.
 */
using System;

namespace Game
{
	public class SkillEventArgs : EventArgs
	{
	}
}
