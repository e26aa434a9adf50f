using System;

namespace Ixtarex.Util
{
	public static class SuperActivator
	{
		/// <summary>
		/// Creates an instance through its parameterless constructor, public or not.
		/// </summary>
		public static object CreateInstance(Type type)
		{
			return Activator.CreateInstance(type, true);
		}
	}
}
