// Stand-in for the engine's templates (Ixtarex.Templates): marks a member that templates do not save.
using System;

namespace Ixtarex.Templates
{
	[AttributeUsage(AttributeTargets.All)]
	public class TemplateIgnoreAttribute : Attribute
	{
		public TemplateIgnoreAttribute(bool ignore = true)
		{
			Ignore = ignore;
		}

		public bool Ignore { get; private set; }
	}
}
