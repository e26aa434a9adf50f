// Stand-in for the maker's aspect library: thrown for a fast-access token no class knows.
using System;

namespace Ixtarex.Aspects
{
	public class FastAccessException : Exception
	{
		public int Token { get; private set; }

		public FastAccessException(int token) : base("Unknown fast access token " + token)
		{
			Token = token;
		}
	}
}
