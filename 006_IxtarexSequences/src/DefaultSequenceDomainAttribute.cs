/*
 * Assembly-level category that BlockFactory gives to marked types whose own attribute sets no
 * category.
 */
using System;

namespace Ixtarex.Sequences
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
	public class DefaultSequenceDomainAttribute : Attribute
	{
		public DefaultSequenceDomainAttribute(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}
}
