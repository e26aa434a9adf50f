/*
 * A case-insensitive table of named ranges keyed by the Index column, each row giving a minimum, a
 * maximum and a step size.
 */
using System;
using Ixtarex.Engine;
using static Ixtarex.Engine.Database;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.TableLoader;

namespace Game
{
    public class ClanEditAmountsData : GenericElement<string>
    {
        [ColumnName("Index")]
        public string Id { get; set; }

        public int Min { get; set; }
        public int Max { get; set; }
        public int Steps { get; set; }
    }

    public class ClanEditAmountsDataCollection : CaseInsensitiveTable<ClanEditAmountsData>
    {
    }
}
