// Stand-in for the engine's design database: the named tables of one design file (a header of
// field names and rows of cells), found again by its file name, and the cell conversions.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace Ixtarex.Engine
{
	public class Database
	{
		static readonly Dictionary<string, Database> databases = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);
		static readonly HashSet<string> namespaces = new HashSet<string>();

		public Database(string file)
		{
			File = file;
			lock (databases)
				databases[file] = this;
		}

		/// <summary>
		/// A copy of a design file kept apart (one player's): it is not found by its file name.
		/// </summary>
		public Database(string file, bool shared)
		{
			File = file;
			if (shared)
			{
				lock (databases)
					databases[file] = this;
			}
		}

		public string File { get; private set; }

		/// <summary>
		/// What changes the values of this copy's cells, if anything.
		/// </summary>
		public IDatabaseChanger Changer { get; set; }

		public Dictionary<string, Table> Tables { get; } = new Dictionary<string, Table>();

		public Table AddTable(string name, string[] fields, object[][] rows)
		{
			Table table = new Table(this, name, fields, rows);
			Tables[name] = table;
			return table;
		}

		/// <summary>
		/// The named table loaded into a collection, or null when the database has no such table.
		/// </summary>
		public T GetTable<T>(string name) where T : TableLoader.TableBase, new()
		{
			if (!Tables.TryGetValue(name, out Table table))
				return null;
			T collection = new T();
			collection.FillDataWithTable(table);
			return collection;
		}

		/// <summary>
		/// An object of the given type whose public members take the row's cells of the columns
		/// that carry their names (or the names their ColumnName gives).
		/// </summary>
		public static object LoadRow(Table table, object[] row, Type type)
		{
			object element = Activator.CreateInstance(type);
			foreach (System.Reflection.PropertyInfo property in type.GetProperties())
			{
				if (!property.CanWrite || property.GetIndexParameters().Length > 0)
					continue;
				int index = table.GetFieldIndex(ColumnFor(property));
				object value = null;
				if (index >= 0 && index < row.Length && TryConvert(property.PropertyType, row[index], ref value))
					property.SetValue(element, value);
			}
			foreach (System.Reflection.FieldInfo field in type.GetFields())
			{
				if (field.IsInitOnly)
					continue;
				int index = table.GetFieldIndex(ColumnFor(field));
				object value = null;
				if (index >= 0 && index < row.Length && TryConvert(field.FieldType, row[index], ref value))
					field.SetValue(element, value);
			}
			return element;
		}

		static string ColumnFor(System.Reflection.MemberInfo member) => ((ColumnNameAttribute)Attribute.GetCustomAttribute(member, typeof(ColumnNameAttribute)))?.Name ?? member.Name;

		public static Database GetDatabase(string file)
		{
			lock (databases)
				return databases.TryGetValue(file, out Database db) ? db : null;
		}

		/// <summary>
		/// Lets a table's type column name classes of the namespace of T by their short name.
		/// </summary>
		public static void AddNamespaceFromType<T>()
		{
			lock (namespaces)
				namespaces.Add(typeof(T).Namespace);
		}

		public static Type FindType(string name)
		{
			Type type = Type.GetType(name);
			if (type != null)
				return type;
			string[] known;
			lock (namespaces)
				known = namespaces.ToArray();
			foreach (string ns in known)
				if ((type = typeof(Database).Assembly.GetType(ns + "." + name)) != null)
					return type;
			return null;
		}

		public static bool TryConvert<T>(object value, ref T result)
		{
			object converted = null;
			if (!TryConvert(typeof(T), value, ref converted))
				return false;
			result = (T)converted;
			return true;
		}

		public static bool TryConvert(Type type, object value, ref object result)
		{
			try
			{
				result = ForceConvert(type, value);
				return true;
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException || e is NotSupportedException)
			{
				return false;
			}
		}

		public static T ForceConvert<T>(object value) => (T)ForceConvert(typeof(T), value);

		public static object ForceConvert(Type type, object value)
		{
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			if (value == null || (value is string empty && empty.Length == 0 && target != typeof(string)))
				return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
			if (target.IsInstanceOfType(value))
				return value;
			if (target.IsEnum)
				return value is string text ? Enum.Parse(target, text, true) : Enum.ToObject(target, value);
			if (value is string s)
				return TypeDescriptor.GetConverter(target).ConvertFromInvariantString(s);
			return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
		}

		public class Table
		{
			public Table(Database database, string name, string[] fields, object[][] rows)
			{
				Database = database;
				Name = name;
				Fields = fields;
				Rows = rows;
			}

			public Database Database { get; private set; }

			public string Name { get; private set; }

			public string[] Fields { get; private set; }

			public object[][] Rows { get; private set; }

			public int GetFieldIndex(string field) => Array.IndexOf(Fields, field);

			public object GetRowByFieldValue(int fieldIndex, string value) => fieldIndex < 0 ? null : Rows.FirstOrDefault(r => string.Equals(Convert.ToString(r[fieldIndex], CultureInfo.InvariantCulture), value));

			/// <summary>
			/// The table's cells column by column: each entry is the object[] of one field's cells.
			/// </summary>
			public object[] Columns => Enumerable.Range(0, Fields.Length).Select(i => (object)Rows.Select(r => i < r.Length ? r[i] : null).ToArray()).ToArray();

			public object GetRowByFieldValue(string field, string value) => GetRowByFieldValue(GetFieldIndex(field), value);

			public object GetColumnForField(string field)
			{
				int index = GetFieldIndex(field);
				return index < 0 ? null : Rows.Select(r => r[index]).ToArray();
			}
		}

		/// <summary>
		/// Names the table column that a property is read from, when it differs from the property.
		/// </summary>
		[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
		public class ColumnNameAttribute : Attribute
		{
			public ColumnNameAttribute(string name)
			{
				Name = name;
			}

			public string Name { get; private set; }
		}
	}
}
