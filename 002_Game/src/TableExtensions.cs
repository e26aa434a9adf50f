/*
 * Table helpers plus two collection types that table loading fills. GetRowIndex and GetType find
 * rows and pick the class a row loads as. LoadTable builds a TableBase collection: it asks the
 * collection for the type column and each row's element type, then passes rows through
 * SmartTableLoader.LoadRow. ResolveDictAndList writes subscripted columns such as Stats[2] or
 * Slots[0].Kind into existing list and dictionary members. GenericDictCollection keys its elements
 * by their IHasId id, and GenericListCollection keeps them in insertion order. Both cache the
 * __type__ column index and try type names with a Game. prefix first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtarex.Engine;
using Table = Ixtarex.Engine.Database.Table;
using Ixtarex.Engine.TableLoader;
using Ixtarex.Util;

namespace Game
{
    public static class TableExtensions
    {
        /// <summary>
        /// A linear scan that returns the first row whose cell converts to T and equals value, or
        /// -1. Cells that fail TryConvert are skipped.
        /// </summary>
        public static int GetRowIndex<T>(this Table table, string field, T value)
        {
            var fieldIndex = table.GetFieldIndex(field);
            for (int i = 0; i < table.Rows.Length; i++)
            {
                T cellValue = default(T);
                if (Database.TryConvert<T>(table.Rows[i][fieldIndex], ref cellValue))
                {
                    if (cellValue.Equals(value))
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The type a row is loaded as: the class its "__type__" cell names (in Game, or by its full
        /// name) when that is a concrete elemType, else elemType.
        /// </summary>
        public static System.Type GetType(this Table table, object[] row, System.Type elemType)
        {
            // A table without a __type__ column gives index -1, so every row uses elemType.
            int typeIndex = table.GetFieldIndex("__type__");
            string typeName = typeIndex < 0 ? null : row[typeIndex] as string;
            if (string.IsNullOrEmpty(typeName))
                return elemType;
            System.Type type = System.Type.GetType("Game." + typeName) ?? System.Type.GetType(typeName);
            // For example, "FireBolt" is tried as Game.FireBolt first. An abstract or unrelated
            // class falls back to elemType instead of failing.
            return type != null && !type.IsAbstract && elemType.IsAssignableFrom(type) ? type : elemType;
        }

        public static System.Type GetType<T>(this Table table, int rowIdx)
        {
            return table.GetType(table.Rows[rowIdx], typeof(T));
        }

        public static T LoadTable<T>(this Table table, Database db)
           where T : TableBase, new()
        {
            var importedSet = new T();
            var elementTypeColIdx = importedSet.GetElementTypeColumnIndex(table);
            // One member cache is shared by all rows, so each element type is reflected once per
            // table.
            var reflexion = new Dictionary<System.Type, Dictionary<FieldOrPropertyInfo, int>>();
            var fieldHeaders = SmartTableLoader.LoadHeader(table);
            for (int i = 0; i < table.Rows.Length; i++)
            {
                var row = table.Rows[i];

                // Without a type column typeName is null, which the collections map to their
                // declared element type.
                string typeName = elementTypeColIdx == -1 ? null : row[elementTypeColIdx].ToString();
                var elemType = importedSet.GetElementType(typeName);
                // Rows whose type name resolves to no type, or to an abstract one, are left out of
                // the result.
                if (elemType == null)
                    continue;
                var element = SmartTableLoader.LoadRow(table, fieldHeaders, reflexion, row, elemType);
                importedSet.AddElement(element);
            }
            return importedSet;
        }

        public static void ResolveDictAndList(this Table table, Dictionary<string, MyFieldInfo> fieldHeaders, ref object obj, object[] row)
        {
            var type = obj.GetType();
            // A primitive or string target takes the row's first cell converted to its type, and
            // replaces obj through the ref.
            if (type.IsPrimitive || type == typeof(string))
            {
                obj = System.Convert.ChangeType(row[0], type);
                return;
            }
            if (fieldHeaders != null && fieldHeaders.Count > 0)
            {
                foreach (var pair in fieldHeaders)
                {
                    // Only public settable members whose name equals the header's Path match. The
                    // member must already hold a non-null generic list or dictionary, because
                    // nothing here creates one.
                    foreach (var fieldOrPropertyInfo in obj.GetType().GetFieldsOrProperties(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public).Where(x => x.Settable && x.Name == pair.Value.Path))
                    {
                        var memberValue = fieldOrPropertyInfo.GetValue(obj);
                        if (memberValue == null)
                            continue;
                        var t = memberValue.GetType();
                        if (!t.IsGenericType)
                            continue;

                        if (memberValue is IList || memberValue is IDictionary)
                        {
                            var cell = row[pair.Value.FieldIdx];
                            if (cell == null)
                                continue;

                            var tDecl = t.GenericTypeArguments[0];
                            // Two type arguments mean a dictionary, and the subscript becomes the
                            // key. For example, a column Resist[Fire] with an enum key adds Fire
                            // mapped to the cell. Add throws if the key is already present.
                            if (t.GenericTypeArguments.Length > 1)
                            {
                                var tKey = tDecl;
                                tDecl = t.GenericTypeArguments[1];
                                var col = (IDictionary)memberValue;
                                object key;
                                if (tKey.IsEnum)
                                {
                                    key = System.Enum.Parse(tKey, pair.Value.SubScript);
                                }
                                else
                                {
                                    key = System.Convert.ChangeType(pair.Value.SubScript, tKey);
                                }
                                col.Add(key, System.Convert.ChangeType(cell, tDecl));
                            }
                            else
                            {
                                var col = (IList)memberValue;
                                var idx = System.Convert.ToInt32(pair.Value.SubScript);
                                // Pads with defaults, or with null for reference types, up to idx.
                                // For example, an empty List<int> with subscript 2 becomes [0,0,0]
                                // before index 2 is set.
                                while (col.Count <= idx)
                                {
                                    if (tDecl.IsValueType)
                                        col.Add(System.Activator.CreateInstance(tDecl));
                                    else
                                        col.Add(null);
                                }

                                object item;
                                if (pair.Value.Attribute != null)
                                {
                                    // An existing entry is reused, so columns Slots[0].Kind and
                                    // Slots[0].Count fill the same element. For a value type, the
                                    // padded boxed default is updated and then stored back at idx.
                                    item = col[idx] == null ? SmartTableLoader.Create(cell, tDecl, table, tDecl) : col[idx];
                                    var prop = tDecl.GetProperty(pair.Value.Attribute);
                                    if (prop.PropertyType.IsEnum)
                                    {
                                        prop.SetValue(item, System.Enum.Parse(prop.PropertyType, cell as string));
                                    }
                                    else
                                    {
                                        prop.SetValue(item, System.Convert.ChangeType(cell, prop.PropertyType));
                                    }
                                }
                                else
                                {
                                    item = SmartTableLoader.Create(cell, tDecl, table, tDecl);

                                }
                                col[idx] = item;
                            }
                        }

                    }
                }
            }
        }

        public static void ResolveDictAndList(this Table table, Dictionary<string, MyFieldInfo> header, string objName, object obj, int rowIdx = -1)
        {
            // A negative rowIdx looks the row up by the __id__ cell equal to objName.
            var row = rowIdx < 0 ? (object[])table.GetRowByFieldValue("__id__", objName) : table.Rows[rowIdx];
            ResolveDictAndList(table, header, ref obj, row);
        }
    }

    public class GenericDictCollection<K, V> : TableBase, IEnumerable<V>
       where V : class, IHasId<K>
    {
        /// <summary>
        /// -2 marks an index not yet looked up, distinct from the -1 that a missing __type__ column
        /// gives.
        /// </summary>
        static readonly int UNSET_COLUMN_INDEX = -2;

        Dictionary<K, V> dict = new Dictionary<K, V>();

        public Dictionary<K, V> Dict => dict;

        /// <summary>
        /// Set from the first table passed to GetElementTypeColumnIndex and reused for any later
        /// table.
        /// </summary>
        internal int TypeColumnIndex { get; set; } = UNSET_COLUMN_INDEX;

        public GenericDictCollection() : base(false) { }

        /// <summary>
        /// A later element with the same id replaces the earlier one.
        /// </summary>
        public override void AddElement(object element)
        {
            var hasId = element as IHasId<K>;
            var v = element as V;
            // Elements that do not implement IHasId<K> make hasId null and throw here.
            dict[hasId.GetId()] = v;
        }

        /// <summary>
        /// A null name yields V. A name that resolves to no type, or to an abstract one, yields
        /// null, so LoadTable skips the row.
        /// </summary>
        public override System.Type GetElementType(string typeName)
        {
            System.Type t = null;
            if (typeName != null)
            {
                t = System.Type.GetType("Game." + typeName);
                if (t == null)
                {
                    t = System.Type.GetType(typeName);
                }
                if (t == null)
                    return null;
            }
            else
            {
                return typeof(V);
            }
            if (t.IsAbstract)
                return null;
            return t;
        }

        public override int GetElementTypeColumnIndex(Table table)
        {
            if (TypeColumnIndex == UNSET_COLUMN_INDEX)
                TypeColumnIndex = table.GetFieldIndex("__type__");
            return TypeColumnIndex;
        }

        public override void Clear() => dict.Clear();

        /// <summary>
        /// Both the non-generic and the generic enumerator yield only values.
        /// </summary>
        public IEnumerator GetEnumerator() => dict.Values.GetEnumerator();

        IEnumerator<V> IEnumerable<V>.GetEnumerator() => dict.Values.GetEnumerator();

        public bool ContainsKey(K key) => dict.ContainsKey(key);

        /// <summary>
        /// Returns a copy, so the collection can be changed while the returned keys are iterated.
        /// </summary>
        public List<K> Keys() => new List<K>(dict.Keys);

        public V this[K key]
        {
            get
            {
                // Throws KeyNotFoundException for an absent key, so check ContainsKey first when
                // the key may be missing.
                return dict[key];
            }
            set
            {
                dict[key] = value;
            }
        }
    }

    public class GenericListCollection<T> : TableBase, IEnumerable<T>
       where T : class
    {
        static readonly int UNSET_COLUMN_INDEX = -2;

        List<T> infos = new List<T>();

        public int Count => infos.Count;

        internal int TypeColumnIndex { get; set; } = UNSET_COLUMN_INDEX;

        public GenericListCollection() : base(false) { }

        public override void AddElement(object element)
        {
            // Elements that are not a T are stored as null.
            var v = element as T;
            infos.Add(v);
        }

        public virtual void InsertElement(int index, T item)
        {
            infos.Insert(index, item);
        }

        /// <summary>
        /// A null name yields T. A name that resolves to no type, or to an abstract one, yields
        /// null, so LoadTable skips the row.
        /// </summary>
        public override System.Type GetElementType(string typeName)
        {
            System.Type t = null;
            if (typeName != null)
            {
                t = System.Type.GetType("Game." + typeName);
                if (t == null)
                {
                    t = System.Type.GetType(typeName);
                }
                if (t == null)
                    return null;
            }
            else
            {
                return typeof(T);
            }
            if (t.IsAbstract)
                return null;
            return t;
        }

        public override int GetElementTypeColumnIndex(Table table)
        {
            if (TypeColumnIndex == UNSET_COLUMN_INDEX)
                TypeColumnIndex = table.GetFieldIndex("__type__");
            return TypeColumnIndex;
        }

        public override void Clear() => infos.Clear();

        public IEnumerator GetEnumerator() => infos.GetEnumerator();

        IEnumerator<T> IEnumerable<T>.GetEnumerator() => infos.GetEnumerator();

        /// <summary>
        /// Indexes at or past Count return null instead of throwing, while negative indexes still
        /// throw from List.
        /// </summary>
        public T this[int i] => i < infos.Count ? infos[i] : null;

        public int GetElementListIndex(object element)
        {
            var v = element as T;
            // Returns -1 when the element is not in the list.
            return infos.IndexOf(v);
        }
    }

}
