// Stand-in for the engine's aspect weaver: marks a class whose members get the engine's aspects woven in at build time (nothing is woven here).
using System;

namespace Ixtarex.Aspects
{
	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class AspectAttribute : Attribute
	{
		public Aspects Aspects { get; }

		public AspectAttribute()
		{
		}

		public AspectAttribute(Aspects aspects)
		{
			Aspects = aspects;
		}
	}
}
