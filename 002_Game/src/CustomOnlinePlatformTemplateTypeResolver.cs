using System;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// Gives the types that the online platform's templates (the saved profile's sections) name,
	/// "[Assembly.dll]Namespace.Type" or "Namespace.Type", from this program's own types.
	/// </summary>
	public class CustomOnlinePlatformTemplateTypeResolver : ITemplateTypeResolver
	{
		public Type ResolveType(string typeName)
		{
			if (string.IsNullOrEmpty(typeName))
			{
				return null;
			}
			int end = typeName.StartsWith("[") ? typeName.IndexOf(']') : -1;
			string fullName = end >= 0 ? typeName.Substring(end + 1) : typeName;
			return typeof(CustomOnlinePlatformTemplateTypeResolver).Assembly.GetType(fullName);
		}
	}
}
