/*
 * Attribute for classes, enums, methods, properties or events, with an optional name that is null
 * when omitted.
 */
using System;

namespace Ixtarex.Sequences 
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event)]
	public class ScriptableAttribute : Attribute 
	{
		public ScriptableAttribute() 
		{
			Name = null;
		}

		public ScriptableAttribute(String name) 
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

}
