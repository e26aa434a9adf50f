// Stand-in for the engine's table loader: a table's rows keyed by their string Id, whatever its
// case.
using System;

namespace Ixtarex.Engine.TableLoader
{
	public class CaseInsensitiveTable<V> : GenericTable<string, V> where V : GenericElement<string>
	{
		public CaseInsensitiveTable() : base(true, StringComparer.OrdinalIgnoreCase)
		{
		}
	}
}
