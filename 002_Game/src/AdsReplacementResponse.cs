/*
 * Carries the result of an ads-replacement request back to the user interface: whether a reward
 * was received, and which LevelRewardData reward it was.
 */
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Game
{
    public class AdsReplacementResponse : UserInterfaceRequestResponse
    {
        public enum ReceivedStatus
        {
            None,
            RewardReceived,
            RewardNotReceived,
        }

        ReceivedStatus subStatus;
        public ReceivedStatus SubStatus
        {
            get { return subStatus; }
            set { subStatus = value; }
        }
        public LevelRewardData receivedReward { get; set; }
    }
}
