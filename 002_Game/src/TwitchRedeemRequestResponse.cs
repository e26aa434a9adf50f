/*
 * Response to a Twitch redeem request: setting SubStatus maps an underlying value of 0 to Success
 * and anything else to Failure, and Rewards holds the reward list.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class TwitchRedeemRequestResponse : UserInterfaceRequestResponse
    {
        TwitchRedeemStatus subStatus;
        public TwitchRedeemStatus SubStatus
        {
            get
            {
                return subStatus;
            }
            set
            {
                subStatus = value;
                Status = Convert.ToInt32(subStatus) == 0 ? RequestStatus.Success : RequestStatus.Failure;
            }
        }
        
        public List<LevelRewardData> Rewards = new List<LevelRewardData>();
    }
}
