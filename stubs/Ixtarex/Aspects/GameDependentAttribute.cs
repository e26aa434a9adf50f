// Stand-in for the maker's aspect library: marks a class that depends on the game.
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class GameDependentAttribute : Attribute
	{
	}
}
