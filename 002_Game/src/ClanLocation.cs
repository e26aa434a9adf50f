/*
 * A table of clan locations keyed by the Index column, each row giving a location name and a
 * localisation tag.
 */
using System;
using Ixtarex.Engine;
using static Ixtarex.Engine.Database;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.TableLoader;

namespace Game
{
    public class ClanLocationData : GenericElement<int>
    {
        [ColumnName("Index")]
        public int Id { get; set; }

        public string Location { get; set; }

        [ColumnName("LocTag")]
        public string LocId { get; set; }
    }

    public class ClanLocationDataCollection : GenericTable<int, ClanLocationData>
    {
    }
}
