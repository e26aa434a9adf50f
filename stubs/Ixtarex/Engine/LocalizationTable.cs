// Stand-in for the engine runtime's localization: one loaded string table (string id to text).
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	public class LocalizationTable
	{
		public Dictionary<string, string> StringMap { get; } = new Dictionary<string, string>();
	}
}
