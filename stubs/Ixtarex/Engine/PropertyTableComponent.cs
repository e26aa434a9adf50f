// Stand-in for the engine's design tables: a component whose properties are set from a table's row.
namespace Ixtarex.Engine
{
	public class PropertyTableComponent : TableComponent
	{
		protected Database.Table table;

		public string Table { get; set; }

		// Where the component stands in the scene: its object's path and its name ("/Object/Child:Component").
		public string Path => GameObject?.Path + ":" + ComponentName;

		// Sets each public property named by a column of the table to the row's cell.
		protected virtual void ApplyPropertiesFromRow(object[] row)
		{
			if (table == null || row == null)
				return;
			for (int i = 0; i < table.Fields.Length && i < row.Length; i++)
			{
				var property = GetType().GetProperty(table.Fields[i]);
				if (property == null || !property.CanWrite)
					continue;
				object value = null;
				if (Database.TryConvert(property.PropertyType, row[i], ref value))
					property.SetValue(this, value);
			}
		}
	}
}
