// Stand-in for the engine's templates: the kinds of node names a search covers.
using System;

namespace Ixtarex.Templates
{
	[Flags]
	public enum TNameType
	{
		None = 0,
		Property = 1,
		Child = 2,
		All = 0x7f,
	}
}
