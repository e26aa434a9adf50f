// Stand-in for the engine runtime's helpers: an enum value as its number.
using System;
using System.Globalization;

namespace Ixtarex.Engine
{
	public static class EnumExtensions
	{
		public static int ToInt(this Enum value) => Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}
}
