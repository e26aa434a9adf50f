/*
 * Defines an attribute with no properties, usable only as a plain marker.
 */
using System;

namespace Ixtarex.Engine
{
	public class CachedOverrideAttribute : Attribute
	{
		public CachedOverrideAttribute()
		{
		}
	}
}
