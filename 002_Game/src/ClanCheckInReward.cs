/*
 * Rows keyed by clan size each hold a list of check-in steps, and a check-in count maps to the
 * last step whose threshold it has reached. Reward lists can be merged into a step by matching
 * reward id.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using static Ixtarex.Engine.Database;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.TableLoader;
using Ixtarex.OnlinePlatform;
using static Game.GameComponent<Game.GameWorld>.GameTrace;

namespace Game
{
    public class ClanCheckInRewardData
    {
        public int Step { get; set; }

        public List<LevelRewardData> LevelRewardData { get; set; } = new List<LevelRewardData>();
        public string Rewards { get; set; } = string.Empty;


        public void AddRewardList(List<LevelRewardData> rewardToAdd)
        {
            foreach (var reward in rewardToAdd)
            {
                // A reward whose id is already in the list adds its Amount to that entry;
                // otherwise the reward is appended. For example, an entry of id 5 with amount 10
                // becomes 13 when id 5 with amount 3 is merged.
                var index = LevelRewardData.FindIndex(item => item.Id == reward.Id);
                if (index != -1)
                {
                    LevelRewardData.ElementAt(index).Amount += reward.Amount;
                }
                else
                {
                    LevelRewardData.Add(reward);
                }
            }
        }

    }


    public class ClanCheckInRewardDataCollection : GenericListTable<ClanCheckInRewardData>
    {

    }

    public class ClanCheckInReward : GenericElement<int>
    {
        public string CheckInTable { get; set; } = string.Empty;
        public List<ClanCheckInRewardData> CheckInDataTable { get; set; } = new List<ClanCheckInRewardData>();

        #region Column definitions

        [ColumnName("ClanSize")]
        public int Id { get; set; }
        #endregion
        public int GetCheckInRewardDataIndex (int nbCheckIn)
        {
            // Gives the last step with Step <= nbCheckIn, so the steps must be in ascending order.
            // With steps 0, 5 and 10, seven check-ins give index 1; an empty list, or a first step
            // above the count, gives -1.
            return CheckInDataTable.FindLastIndex(item => item.Step <= nbCheckIn);
        }

        public ClanCheckInRewardData GetCheckInRewardDataAtIndex (int index)
        {
            // ElementAt throws for an out-of-range index, including the -1 that
            // GetCheckInRewardDataIndex can return.
            return CheckInDataTable.ElementAt(index);
        }
    }

    public class ClanCheckInRewardCollection : GenericTable<int, ClanCheckInReward>
    {
    }
}
