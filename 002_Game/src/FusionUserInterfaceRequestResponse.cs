using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Status starts as Failure and is derived from SubStatus, so setting SubStatus alone is enough
    /// to report a result.
    /// </summary>
    public class FusionUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        public HeroReward Reward;

        public FusionUserInterfaceRequestResponse() {
            Status = RequestStatus.Failure;
            _subStatus = FusionResultStatus.InternalError;
        }

        // We need to overlap the status received from the DLC as UI and DLC stats do not align
        private FusionResultStatus _subStatus = FusionResultStatus.InternalError;
        public FusionResultStatus SubStatus {
            get { return _subStatus; }
            set { _subStatus = value;
                  // Every result other than Success becomes Failure.
                  Status = _subStatus == FusionResultStatus.Success ? RequestStatus.Success : RequestStatus.Failure;
            }
        }
    }

    public class DebugGiveFusionMaterialsResponse : UserInterfaceRequestResponse
    {
        public List<int> HeroUIDs = new List<int>();
    }
}
