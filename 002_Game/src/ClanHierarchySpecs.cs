/*
 * Per-rank settings are loaded by the base table. A second pass then reads every column whose name
 * contains "Right" and stores, for the right named after the dot, whether the cell says YES. Ranks
 * can then be looked up directly by ClanHierarchy value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ixtarex.Engine;
using static Ixtarex.Engine.Database;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.TableLoader;

namespace Game
{
    public class ClanHierarchySpecs : GenericElement<int>
    {
        [ColumnName("Index")]
        public int Id { get; set; }

        [ColumnName("LocTag")]
        public string LocId { get; set; }

        public string Rank { get; set; }

        [ColumnName("Amount.Max")]
        public int MaxAmount { get; set; }

        public Dictionary<GameClanRight, bool> Rights = new Dictionary<GameClanRight, bool>();
    }

    public class ClanHierarchySpecsCollection : GenericTable<int, ClanHierarchySpecs>
    {
        public const string Index = "Index";
        public const string Right = "Right";

        protected override void FillDataWithTableImpl(Table table)
        {
            // The rights pass below looks rows up in Table by their Index value, so it comes after
            // the base load.
            base.FillDataWithTableImpl(table);

            foreach (object[] row in table.Rows)
            {
                int index = table.GetFieldIndex(Index);
                int newIndex = Convert.ToInt32(row[index], CultureInfo.InvariantCulture);

                ClanHierarchySpecs Element = Table[newIndex];
                foreach (string field in table.Fields)
                {
                    GameClanRight right;
                    // A field such as "Right.X" yields "X". Names that are not GameClanRight
                    // values are skipped. A field containing "Right" with no dot makes Split
                    // return one part, and [1] then throws.
                    if (field.Contains(Right) && Enum.TryParse(field.Split('.')[1], out right))
                    {
                        var f = row[table.GetFieldIndex(field)].ToString();
                        // Only the exact text "YES" gives true; "yes", "Y" or an empty cell all
                        // give false.
                        Element.Rights[right] = (f == "YES") ? true : false;
                    }
                }
            }
        }

        public ClanHierarchySpecs this[ClanHierarchy i]
        {
            get
            {
                // A rank with no row yields null instead of throwing, so callers must check for
                // null.
                if (HasKey(i.ToInt()))
                {
                    return Table[i.ToInt()];
                }

                return null;
            }
            set
            {
                Table[i.ToInt()] = value;
            }
        }
    }
}
