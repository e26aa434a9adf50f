/*
 * Carries a gacha request's rewards and gacha status; setting SubStatus also sets Status: a value
 * that converts to 0 means Success, any other value Failure.
 */
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class GachaUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        /// <summary>
        /// Gives null for an empty list, and throws if RewardsData is null.
        /// </summary>
        public IRewardData RewardData => RewardsData.FirstOrDefault();
        public List<IRewardData> RewardsData { get; set; }

        private GachaStatus subStatus;

        public GachaStatus SubStatus
        {
            get => subStatus;
            set
            {
                subStatus = value;
                Status = System.Convert.ToInt32(subStatus) == 0 ? RequestStatus.Success : RequestStatus.Failure;
            }
        }
    }
}
