/*
 * Parses numbers from text with the invariant culture, returning a caller-given fallback instead
 * of throwing.
 */
using System;
using System.Globalization;

namespace Ixtarex.Sequences
{
	public static class SequenceLoaderHelper
	{		
		public static float ParseFloat (string str, float defaultValue)
		{
			float floatValue;
			
			// 1.5 parses to 1.5, but 1,5 is rejected because thousands separators are not allowed,
			// so the default is returned.
			if (!Single.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
                return defaultValue; 
			
			return floatValue;
		}

		public static float ParseInt (string str, int defaultValue)
		{
			int intValue;
			
			// The parsed int is widened to the float return type.
			return Int32.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue) ? intValue : defaultValue; 
		}
	}
}
