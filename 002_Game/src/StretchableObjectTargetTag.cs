/*
 * Keeps a string Tag on an engine component and lets it be read or written by integer token
 * through IFastAccess. The qfd method turns a type-and-member key into a token whose upper bits
 * hold the level. The get and set methods use that level to choose between this class and its
 * base.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Game
{
	internal class StretchableObjectTargetTag : Ixtarex.Engine.Component, IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		public string Tag { get; set; } = "";

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Level 0 addresses this class; higher levels go to the base with the level
			// decremented.
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			switch (token)
			{
			case 1:
				Tag = (string)value;
				break;
			default:
				throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			switch (token)
			{
			case 1:
				return Tag;
			}
			throw new FastAccessException(token);
		}

		/// <summary>
		/// Synchronized on a static method locks on the type, so the lazy map is built once.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int qfd(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(1)
				{
					[new FastTokenKey("[Game.dll]Game.StretchableObjectTargetTag", "Tag")] = 1
				};
			}
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out var value))
			{
				// Keys not declared here go to Component's lookup one level higher.
				value = Ixtarex.Engine.Component.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				// For example, token 1 at level 2 gives 1 | (2 << 24) = 33554433.
				value |= level << 24;
			}
			return value;
		}
	}
}
