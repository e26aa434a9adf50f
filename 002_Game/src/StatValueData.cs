/*
 * Row of a stat type with flat and percent values, and a GenericListTable collection of such rows
 * for table loading.
 */
using Ixtarex.Engine.TableLoader;

namespace Game
{
    public class StatValueData
    {
        public Stats.Type Type { get; set; }

        public float Flat { get; set; }

        public float Percent { get; set; }
        public StatValueData ()
        {

        }
    }
    public class StatValueCollection : GenericListTable<StatValueData>
    {
        public StatValueCollection ()
        {

        }
    }
}
