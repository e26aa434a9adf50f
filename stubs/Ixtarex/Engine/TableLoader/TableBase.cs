// Stand-in for the engine's table loader: a collection that a design table's rows are loaded into,
// one element a row, each row possibly naming its own element type.
using System;

namespace Ixtarex.Engine.TableLoader
{
	public abstract class TableBase
	{
		protected TableBase(bool caseInsensitive)
		{
			CaseInsensitive = caseInsensitive;
		}

		public bool CaseInsensitive { get; private set; }

		public abstract void AddElement(object element);

		public abstract Type GetElementType(string typeName);

		public abstract int GetElementTypeColumnIndex(Database.Table table);

		public abstract void Clear();
	}
}
