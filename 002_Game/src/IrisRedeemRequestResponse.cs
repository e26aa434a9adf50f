/*
 * Response to a redeem request: setting SubStatus also sets the base Status, and the other
 * properties carry currency amounts and the reward list.
 */
using System;

namespace Game
{
    public class IrisRedeemRequestResponse : UserInterfaceRequestResponse
    {
        IrisRedeemStatus subStatus;
        public IrisRedeemStatus SubStatus
        {
            get
            {
                return subStatus;
            }
            set
            {
                subStatus = value;
                // Only a SubStatus whose underlying value is 0 counts as Success; any other value
                // gives Failure.
                Status = Convert.ToInt32(subStatus) == 0 ? RequestStatus.Success : RequestStatus.Failure;
            }
        }
        
        public int SoftCurrency { get; set; }
        public int HardCurrency { get; set; }

        // What the coupon gives, and when it was redeemed.
        public System.Collections.Generic.List<LevelRewardData> RewardList { get; set; } = new System.Collections.Generic.List<LevelRewardData>();
        public DateTime AddTimer { get; set; }
    }
}
