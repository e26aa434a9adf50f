// Stand-in for the engine's table loader: a data table kept as a list of its rows.
using System.Collections.Generic;

namespace Ixtarex.Engine.TableLoader
{
	public class GenericListTable<T> : List<T>
	{
	}
}
