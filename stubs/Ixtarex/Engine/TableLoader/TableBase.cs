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

		public void FillDataWithTable(Database.Table table)
		{
			Clear();
			FillDataWithTableImpl(table);
		}

		/// <summary>
		/// Makes one element a row, of the type the row names (or the collection's), its members
		/// read from the columns of their names.
		/// </summary>
		protected virtual void FillDataWithTableImpl(Database.Table table)
		{
			int typeColumn = GetElementTypeColumnIndex(table);
			foreach (object[] row in table.Rows)
			{
				Type type = GetElementType(typeColumn < 0 ? null : row[typeColumn]?.ToString());
				if (type != null)
					AddElement(Database.LoadRow(table, row, type));
			}
		}
	}
}
