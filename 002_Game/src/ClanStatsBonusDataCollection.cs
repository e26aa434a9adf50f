namespace Game
{
    /// <summary>
    /// Adds no members; all behaviour comes from GenericListTable of ClanStatsBonusData.
    /// </summary>
    public class ClanStatsBonusDataCollection : Ixtarex.Engine.TableLoader.GenericListTable<ClanStatsBonusData>
    {
        public ClanStatsBonusDataCollection()
        {
        }
    }
}
