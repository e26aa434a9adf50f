/*
 * List table rows, each pairing an energy type and amount with a currency type and amount.
 */
using Ixtarex.Engine;
using static Ixtarex.Engine.Database;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.TableLoader;

namespace Game
{
    public class ClanEnergyConverterData : GenericElement<int>
    {
        /// <summary>
        /// Unlike most tables here, Id carries no ColumnName attribute.
        /// </summary>
        public int Id { get; set; }
        public string EnergyType { get; set; }
        public int EnergyAmount { get; set; }
        public string CurrencyType { get; set; }
        public int CurrencyAmount { get; set; }
    }

    public class ClanEnergyConverterDataCollection : GenericListTable<ClanEnergyConverterData>
    {
    }
}
