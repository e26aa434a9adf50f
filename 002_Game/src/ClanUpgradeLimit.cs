/*
 * Upgrade tiers each give a limit and a price. As rows are added the collection keeps the largest
 * limit seen, and it finds the first tier above a given limit.
 */
using System.Linq;
using Ixtarex.Engine;
using static Ixtarex.Engine.Database;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.TableLoader;

namespace Game
{
    public class ClanUpgradeLimitData : GenericElement<int>
    {
        public int Id { get; set; }

        public int Limit { get; set; }

        public int Price { get; set; }
    }

    public class ClanUpgradeLimitDataCollection : GenericListTable<ClanUpgradeLimitData>
    {
        public int MaxLimit { get; set; }

        public override void AddElement(object element)
        {
            base.AddElement(element);

            var item = element as ClanUpgradeLimitData;
            // MaxLimit starts at 0, so only positive limits raise it. An element that is not
            // ClanUpgradeLimitData becomes null through "as" and then throws here.
            if (item.Limit > MaxLimit)
            {
                MaxLimit = item.Limit;
            }
        }

        public ClanUpgradeLimitData GetNextLimit(int limit)
        {
            // Returns the first row in table order whose Limit exceeds the argument, or null if
            // none does. With rows 10, 20 and 30, a limit of 15 gives the row for 20.
            return Table.FirstOrDefault(x => x.Limit > limit);
        }
    }
}
