// Stand-in for the engine's collections: a list that reports its changes.
using System.Collections.ObjectModel;

namespace Ixtarex.Collections
{
	public class ObservableList<T> : ObservableCollection<T>
	{
	}
}
