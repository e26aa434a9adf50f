/*
 * Typed read-only views over a database Table: TableView2d reads the cell at row y and column x,
 * TableView reads column 0 of row i, and each view casts the cell to T.
 */
using System;
using static Ixtarex.Engine.Database;

namespace Game
{
	public class TableView2d<T> where T : IConvertible
	{
		private Table table;

		public TableView2d (Table table)
		{
			this.table = table;
		}

		public T this [int y, int x] { get { return (T)table.Rows[y] [x]; } }
	}

	public class TableView<T> where T : IConvertible
	{
		private Table table;

		public TableView (Table table)
		{
			this.table = table;
		}

		public T this [int i] { get { return (T)table.Rows[i] [0]; } }
	}
}
