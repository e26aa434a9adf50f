/*
 * Builds typed objects from database table rows by reflection. LoadHeader parses subscripted
 * column names. LoadRow creates the row's type and fills each public settable member through
 * Create, reading from the column with the member's name or the name its ColumnName attribute
 * gives. It then lets ResolveDictAndList fill list and dictionary entries from the subscripted
 * columns. Create converts one cell to a member type, and it also follows "db#table&field=value"
 * references into other tables, recursing into LoadRow or LoadTableAsList. The list, array and
 * dictionary loaders apply this to every row, and DatabaseExtensions first look the table up by
 * name.
 */
using Ixtarex.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Ixtarex.Engine;
using Table = Ixtarex.Engine.Database.Table;
using System.Globalization;

namespace Game
{
    public static class SmartTableLoader
    {
        static string word = @"[\w_][\w_\d]*";
        static string word2 = @"[\w_\d=]*";
        /// <summary>
        /// Matches an optional database name, then '#', a table name, and optionally '&amp;' with
        /// an argument. For example, "Items#Weapons&amp;name=Sword" gives the groups Items, Weapons
        /// and name=Sword. The argument pattern admits '=', so a field=value pair stays in one
        /// group.
        /// </summary>
        static Regex re = new Regex($@"({word})?#({word})&?({word2})?");
        public static object[] GetRow(this Table table,string id,string idValue)
        {
            object[] row = null;
            // The pseudo field __row__ treats idValue as a zero-based row index instead of a key
            // to search for.
            if (id == "__row__")
            {
                row = table.Rows[System.Convert.ToInt32(idValue)];
            }
            else
            {
                int idSchoolIdx = table.GetFieldIndex(id);
                // An unknown field leaves row null, which callers treat as no match.
                if (idSchoolIdx >= 0)
                {
                    row = table.GetRowByFieldValue(idSchoolIdx, idValue) as object[];
                }
            }
            return row;
        }

        public static object Create(object cellValue, Type keyType , Table table , Type propertyType)
        {
            string str = cellValue as string;
            object obj = null;
            if (str != null && str.Contains('#'))
            {
                var matches = re.Matches(str);
                if (matches.Count > 0)
                {
                    // Each match overwrites obj, so when a cell holds several references the last
                    // one that resolves wins.
                    foreach (Match match in matches)
                    {
                        var groups = match.Groups;
                        string dbname = groups[1].ToString();
                        string tablename = groups[2].ToString();
                        string args = groups[3].ToString();
                        // Without a database name, the reference points into the database that
                        // owns the current table.
                        var db = string.IsNullOrEmpty(dbname) ? table.Database : Database.GetDatabase(dbname);
                        if (db != null && db.Tables.TryGetValue(tablename, out var importedSet))
                        {
                            // When the member type is a TableBase, neither branch runs and obj
                            // stays null.
                            if (!typeof(Ixtarex.Engine.TableLoader.TableBase).IsAssignableFrom(keyType))
                            {
                                if (keyType.IsGenericType && keyType.GetGenericTypeDefinition() == typeof(List<>))
                                {
                                    // A List<> member receives the whole referenced table, one
                                    // element per row. args is not used in this case.
                                    obj = LoadTableAsList(importedSet, keyType.GenericTypeArguments[0]);
                                }
                                else
                                {
                                    var kvs = args.Split('=');
                                    var value = kvs[0];
                                    var field = "__id__";
                                    // A bare argument is an id: "&3" searches __id__ for "3",
                                    // while "&__row__=3" takes row index 3.
                                    if (kvs.Length >= 2)
                                    {
                                        field = value;
                                        value = kvs[1];
                                    }
                                    var row = GetRow(importedSet, field, value);
                                    if (row != null)
                                    {
                                        // A fresh member cache is used because the referenced
                                        // table has its own column layout.
                                        var reflexion = new Dictionary<Type, Dictionary<FieldOrPropertyInfo, int>>();
                                        var type = importedSet.GetType(row, propertyType);
                                        obj = LoadRow(importedSet, LoadHeader(importedSet), reflexion, row, type);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (keyType.IsEnum)
            {
                obj = System.Enum.Parse(keyType, cellValue as string);
            }
            else if (cellValue == null && keyType.IsValueType)
            {
                obj = System.Activator.CreateInstance(keyType);
            }
            else if (keyType == typeof(Time))
            {
                // The cell is read in invariant culture, so "1.5" becomes 1.5 seconds whatever the
                // machine's locale.
                obj = Time.FromSeconds((float)System.Convert.ChangeType(cellValue, typeof(float), CultureInfo.InvariantCulture));
            }
            else if (keyType == typeof(Angle))
            {
                obj = Angle.FromDegrees((float)System.Convert.ChangeType(cellValue, typeof(float), CultureInfo.InvariantCulture));
            }
            else if (keyType.IsClass &&!keyType.IsSerializable)
            {
                obj = System.Activator.CreateInstance(keyType);
            }
            else if (keyType.IsGenericType && propertyType.GetGenericTypeDefinition() == typeof(List<>))
            {
                var col = (IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(propertyType.GenericTypeArguments[0]));
                var cellString = cellValue as string;
                var valueType = propertyType.GenericTypeArguments[0];
                // Splits a comma-separated cell. For example, "1, 2,3" for List<int> gives
                // [1,2,3]. Items whose element type is not an enum, a primitive or string are not
                // added.
                foreach (string part in cellString.Split(','))
                {
                    string item = part.Trim();
                    if (valueType.IsEnum)
                    {
                        col.Add(Enum.Parse(valueType, item));
                    }
                    else if (valueType.IsPrimitive || valueType == typeof(string))
                    {
                        col.Add(Convert.ChangeType(item, valueType, CultureInfo.InvariantCulture));
                    }
                }
                obj = col;
            }
            else if (keyType.IsGenericType && keyType.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                var n = Nullable.GetUnderlyingType(keyType);
                // A non-empty string is parsed by name when the underlying type is an enum. Other
                // cells go through Convert.ChangeType to the underlying type, in the current
                // culture.
                if (cellValue is string && !string.IsNullOrEmpty((string)cellValue))
                {
                    if (n.IsEnum)
                    {
                        obj = System.Enum.Parse(n, cellValue as string);
                    }
                    else
                    {
                        obj = System.Convert.ChangeType(cellValue, n != null ? n : keyType);
                    }
                }
                else
                    obj = System.Convert.ChangeType(cellValue, n != null ? n : keyType);

            }
            else
            {
                // Fallback conversion in invariant culture, for example "42" to int or "0.5" to
                // float.
                obj = System.Convert.ChangeType(cellValue, keyType, CultureInfo.InvariantCulture);
            }

            return obj;
        }
        /// <summary>
        /// reflexion caches, for each type, which member reads which column. Callers that pass the
        /// same dictionary for many rows build that map only once.
        /// </summary>
        public static object LoadRow(this Table table, Dictionary<string, MyFieldInfo> fieldHeaders, Dictionary<Type, Dictionary<FieldOrPropertyInfo, int>> reflexion, object[] row, System.Type type)
        {

            // The type needs a parameterless constructor.
            var obj = System.Activator.CreateInstance(type);

            if (!reflexion.ContainsKey(type))
            {
                var dicSour = new Dictionary<FieldOrPropertyInfo, int>();
                // Static members are included, so a settable static member is written again on
                // every loaded row.
                foreach (var fi in type.GetFieldsOrProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public).Where(x=>x.Settable))
                {
                    // A member that names its column is read from that column.
                    var column = (Database.ColumnNameAttribute)Attribute.GetCustomAttribute(fi.Member, typeof(Database.ColumnNameAttribute));
                    var idx = table.GetFieldIndex(column?.Name ?? fi.Name);
                    // Members with no matching column keep their constructed values.
                    if (idx < 0)
                        continue;
                    dicSour[fi] = idx;
                }
                reflexion[type] = dicSour;
            }
            foreach (var pair in reflexion[type])
            {
                var cellValue = row[pair.Value];
                // Null cells are skipped, so defaults set by the constructor survive.
                if(!(cellValue is null))
                {
                    var keyType = pair.Key.FieldOrPropertyType;
                    // The member type is passed both as the conversion target and as the property
                    // type that the list branch of Create reads.
                    var v = Create(cellValue, keyType , table, pair.Key.FieldOrPropertyType);
                    pair.Key.SetValue(obj, v);
                }
            }

            // Subscripted columns such as Stats[2] are applied after the plain columns. obj is
            // passed by ref because a primitive or string type is replaced inside.
            table.ResolveDictAndList(fieldHeaders, ref obj, row);


            return obj;
        }

        public static object LoadObject(this Table table, Dictionary<string, MyFieldInfo> fieldHeaders, int rowIdx, System.Type type)
        {
            var row = table.Rows[rowIdx];
            // Each call builds a fresh member cache, so rows loaded through this overload reflect
            // over the type's members every time.
            var reflexion = new Dictionary<Type, Dictionary<FieldOrPropertyInfo, int>>();
            return table.LoadRow(fieldHeaders, reflexion, row, type);
        }

        public static T LoadObject<T>(this Table table, int rowIdx)
        {
            return (T)table.LoadObject(table.LoadHeader(), rowIdx, table.GetType<T>(rowIdx));
        }

        public static T LoadObject<T>(this Table table, string name, string fieldName = "__id__")
        {
            // A value that is not found gives -1, and indexing Rows with -1 throws.
            var rowIdx = table.GetRowIndex(fieldName, name);
            return table.LoadObject<T>(rowIdx);
        }

        public static Dictionary<string, MyFieldInfo> LoadHeader(this Table table)
        {
            var headers = new Dictionary<string, MyFieldInfo>();
            for (int i = 0; i < table.Fields.Length; i++)
            {
                var str = table.Fields[i];
                // A column "Stats[3]" yields Path Stats and SubScript 3. Plain columns get no
                // entry.
                if (str.EndsWith("]"))
                {
                    Match match = Regex.Match(str, @"([_\w][_\w\d]*)\[(.*)\]");
                    if ((match != null) && (match.Groups.Count == 3))
                    {
                        string path = match.Groups[1].ToString();
                        string subScript = match.Groups[2].ToString();
                        headers[str] = new MyFieldInfo
                        {
                            FieldIdx = i,
                            Path = path,
                            SubScript = subScript
                        };
                    }
                }
                // A column "Slots[2].Kind" yields Path Slots, SubScript 2 and Attribute Kind. When
                // a name passes both tests, this entry replaces the first one.
                if (str.Contains("]."))
                {
                    Match match2 = Regex.Match(str, @"([_\w][_\w\d]*)\[(.*)\]\.([_\w][_\w\d]*)");
                    if ((match2 != null) && (match2.Groups.Count == 4))
                    {
                        string path = match2.Groups[1].ToString();
                        string subScript = match2.Groups[2].ToString();
                        string attr = match2.Groups[3].ToString();
                        headers[str] = new MyFieldInfo
                        {
                            FieldIdx = i,
                            Path = path,
                            SubScript = subScript,
                            Attribute = attr
                        };
                    }
                }
            }
            return headers;
        }

        public static IList LoadTableAsList(this Table table , System.Type elemType)
        {
            // The capacity is preset to the row count. Each row may load as a subclass of
            // elemType, chosen through its __type__ cell.
            var list = (IList)System.Activator.CreateInstance(typeof(List<>).MakeGenericType(elemType) ,( table.Rows.Length));
            try
            {
                var fieldHeaders = table.LoadHeader();
                for (int i = 0; i < table.Rows.Length; i++)
                {
                    var obj = LoadObject(table, fieldHeaders, i, table.GetType(table.Rows[i],elemType));
                    list.Add(obj);
                }
            }
            finally
            {

            }
            return list;
        }


        public static List<T> LoadTableAsList<T>(this Table table)
        {
            // The list was created as List<T> through MakeGenericType, so this cast holds.
            return (List<T>)(object)LoadTableAsList(table, typeof(T));
        }

        public static T[] LoadTableAsArray<T>(this Table table)
        {
            System.Type elemType = typeof(T);
            var array = Array.CreateInstance(elemType, (table.Rows.Length));
            try
            {
                var fieldHeaders = table.LoadHeader();
                for (int i = 0; i < table.Rows.Length; i++)
                {
                    var obj = LoadObject(table, fieldHeaders, i, table.GetType(table.Rows[i], elemType));
                    array.SetValue(obj, i);
                }
            }
            finally
            {

            }
            return (T[])(object)array;
        }

        public static IDictionary LoadTableAsDict(this Table table, string keyColumn , System.Type keyType , System.Type valueType)
        {
            var dictInst = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(keyType , valueType));
            try
            {
                // A key column that is missing gives -1, so reading the key cell of any row
                // throws.
                int colIdx = table.GetFieldIndex(keyColumn);
                var fieldHeaders = table.LoadHeader();
                for (int i = 0; i < table.Rows.Length; i++)
                {
                    var cellKeyValue = table.Rows[i][colIdx];
                    var obj = LoadObject(table,fieldHeaders, i , table.GetType(table.Rows[i], valueType));
                    // Enum keys are parsed by name from string cells, and other keys use
                    // Convert.ChangeType. Dictionary.Add throws on a repeated key, so the key
                    // column must be unique.
                    if (keyType.IsEnum && cellKeyValue is string)
                        dictInst.Add(System.Enum.Parse(keyType, cellKeyValue as string), obj);
                    else
                        dictInst.Add(System.Convert.ChangeType(cellKeyValue, keyType), obj);
                }
            }
            finally
            {

            }
            return dictInst;
        }

        public static Dictionary<K,V> LoadTableAsDict<K,V>(this Table table , string key = "__id__")
        {
            return (Dictionary<K, V>)LoadTableAsDict(table, key, typeof(K), typeof(V));
        }
    }

    public static class DatabaseExtensions
    {

        public static List<T> LoadTableAsList<T>(this Database db, string name)
        {
            // An unknown table name returns null rather than an empty collection.
            if (db.Tables.TryGetValue(name, out Table importedSet))
            {
                return importedSet.LoadTableAsList<T>();
            }
            return null;
        }

        public static Dictionary<K, V> LoadTableAsDict<K, V>(this Database db, string name , string key = "__id__")
        {
            if (db.Tables.TryGetValue(name, out Table importedSet))
            {
                return importedSet.LoadTableAsDict<K, V>(key);
            }
            return null;
        }
    }

}
