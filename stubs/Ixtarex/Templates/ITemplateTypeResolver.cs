// Stand-in for the engine's templates: something that gives the type a template names.
using System;

namespace Ixtarex.Templates
{
	public interface ITemplateTypeResolver
	{
		// The type of this name, or null when the resolver does not know it.
		Type ResolveType(string typeName);
	}
}
