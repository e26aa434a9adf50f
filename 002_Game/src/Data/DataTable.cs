/*
 * Loads the rows of a named database table as typed GameData records and merges several such
 * tables into one list. Each record loaded from the database is stamped with its source database,
 * table name and row index. DataTables builds one DataTable per non-blank name, then removes every
 * table whose list is null or empty, so the merged List draws only on tables that produced
 * records.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Data
{
    public class DataTable<KeyType, DataType> where DataType : GameData<KeyType>
    {
        private string name;
        private Database.Table table;
        private Database source;

        private List<DataType> list;

        public bool IsValid => list != null && list.Any();

        public string Name => table?.Name ?? name;

        public Dictionary<KeyType, DataType> Data => data;

        public List<DataType> List => list;

        /// <summary>
        /// Rebuilt from list on every read of Data, so each call allocates a new dictionary;
        /// ToDictionary throws if two records share an Id.
        /// </summary>
        private Dictionary<KeyType, DataType> data => list.ToDictionary((DataType e) => e.Id, (DataType e) => e);

        public DataTable(Database db, string tableName)
        {
            name = tableName;

            if (db != null)
            {
                source = db;
                // If the name is absent, table stays null and list is never created, which leaves
                // IsValid false so DataTables discards this table.
                db.Tables.TryGetValue(tableName, out table);

                if (table != null)
                {
                    list = new List<DataType>();

                    for (int i = 0, len = table.Rows.Length; i < len; i++)
                    {
                        // The row index i becomes the record's Index, tying it back to its
                        // position in table.Rows.
                        var data = SmartTableLoader.LoadObject<DataType>(table, i);
                        data.Db = source;
                        data.Table = tableName;
                        data.Index = i;
                        list.Add(data);
                    }
                }
            }
        }

        public DataTable(DataType userData)
        {
            list = new List<DataType>() { userData };
        }

        public DataTable(List<DataType> userList)
        {
            list = userList;
        }
    }

    public class DataTables<KeyType, DataType> where DataType : GameData<KeyType>
    {
        private List<DataTable<KeyType, DataType>> tables = new List<DataTable<KeyType, DataType>>();

        public IEnumerable<string> Names => tables.Select(t => t.Name);

        /// <summary>
        /// Each call returns a new list, with records in table order and then row order.
        /// </summary>
        public List<DataType> List => list.ToList();

        /// <summary>
        /// Aggregate starts from an empty seed, so List is empty if every table was
        /// dropped.
        /// </summary>
        private IEnumerable<DataType> list => tables.Select(t => t.List.AsEnumerable()).Aggregate(Enumerable.Empty<DataType>(), (output, list) => output.Concat(list));

        public DataTables(Database db, List<string> names)
        {
            // Blank or whitespace names are skipped before any lookup; a repeated name gets its
            // own separate table.
            names
                .Where(n => !string.IsNullOrWhiteSpace(n))
                .ForEach(
                    name => { tables.Add(new DataTable<KeyType, DataType>(db, name)); }
                );
            ValidateTables();
        }

        private void ValidateTables()
        {
            if (tables != null)
            {
                tables
                    .Where(t => !t.IsValid)
                    .ForEach(
                        table => { }
                    );
                // Removal happens in place, so for the list constructor it changes the caller's
                // own list.
                tables.RemoveAll(t => !t.IsValid);
            }
        }

        public DataTables(List<DataTable<KeyType, DataType>> tabs)
        {
            tables = tabs;
            ValidateTables();
        }
    }
}
