// Stand-in for the engine's templates: how a template is applied to an object.
using System;

namespace Ixtarex.Templates
{
	[Flags]
	public enum ApplyOptions
	{
		None = 0,
		Properties = 1,
		SetTemplate = 2,
	}
}
