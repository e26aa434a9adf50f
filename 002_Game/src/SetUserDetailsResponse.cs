/*
 * Response to a set-user-details request that starts as a failure and becomes a success only when
 * SetUserDetailsResult is set to Success.
 */
namespace Game
{
    public class SetUserDetailsResponse : UserInterfaceRequestResponse
    {
        public bool IsBirthdateNeeded { get; set; }
        
        private SetUserDetailsResultType setUserDetailsResult = SetUserDetailsResultType.Failed;
        public SetUserDetailsResponse ()
        {
            Status = RequestStatus.Failure;
        }
        
        public SetUserDetailsResultType SetUserDetailsResult
        {
            get
            {
                return setUserDetailsResult;
            }
            set
            {
                setUserDetailsResult = value;
                // Status only moves to Success here; other results leave it unchanged, so setting
                // Success and later another result still reports Success.
                if(setUserDetailsResult == SetUserDetailsResultType.Success)
                {
                    Status = RequestStatus.Success;
                }
            }
        }
    }
}
