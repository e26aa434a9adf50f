// Stand-in for the engine's templates: names the member that lists a property's choices.
using System;

namespace Ixtarex.Templates
{
	[AttributeUsage(AttributeTargets.Property)]
	public class ChoiceAttribute : Attribute
	{
		public ChoiceAttribute(string valuesMember)
		{
			ValuesMember = valuesMember;
		}

		public string ValuesMember { get; private set; }
	}
}
