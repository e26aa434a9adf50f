// Stand-in for the engine's templates: the resolvers of the type names that templates hold.
using System;
using System.Collections.Generic;

namespace Ixtarex.Templates
{
	public static class TemplateActivator
	{
		static readonly List<ITemplateTypeResolver> resolvers = new List<ITemplateTypeResolver>();

		public static void AddTypeResolver(ITemplateTypeResolver resolver)
		{
			lock (resolvers)
				resolvers.Add(resolver);
		}

		// The type the first resolver that knows the name gives; null when none does.
		public static Type ResolveType(string typeName)
		{
			lock (resolvers)
			{
				foreach (var resolver in resolvers)
				{
					var type = resolver.ResolveType(typeName);
					if (type != null)
						return type;
				}
			}
			return null;
		}
	}
}
