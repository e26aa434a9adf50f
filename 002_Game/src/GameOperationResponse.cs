using System.Collections.Generic;
using Ixtarex.OnlinePlatform;

namespace Game
{
    public class ClanOperationRequestResponse : UserInterfaceRequestResponse
    {
        /// <summary>
        /// Failure is the default until a successful clan result is assigned.
        /// </summary>
        public ClanOperationRequestResponse()
        {
            // By default the response for a clan operation is failed
            Status = RequestStatus.Failure;
        }

        private GameClanOperationResult clanOperationResult = GameClanOperationResult.Failed;
        public GameClanOperationResult ClanOperationResult
        {
            get { return clanOperationResult; }

            // Setting a non-success value does not reset Status, so an earlier success stays in
            // place.
            set
            {
                clanOperationResult = value;
                if (clanOperationResult == GameClanOperationResult.Success)
                {
                    // If this is a successful response the default request value is success SUCCESS.
                    Status = RequestStatus.Success;
                }
            }
        }
    }

    /// <summary>
    /// Identifies the player the gift operation concerns.
    /// </summary>
    public class ClanGiftOperationRequestResponse : ClanOperationRequestResponse
    {
        public ClanGiftOperationRequestResponse()
        {
        }

        // A gift sent to several players at once concerns all of them.
        public ClanGiftOperationRequestResponse(List<Credential> credentials)
        {
            Credentials = credentials;
        }

        public string Credential { get; set; } = string.Empty;

        public List<Credential> Credentials { get; set; } = new List<Credential>();
    }

    /// <summary>
    /// The clans a search found.
    /// </summary>
    public class ClanSearchRequestResponse : ClanOperationRequestResponse
    {
        public List<Clan> Clans { get; set; } = new List<Clan>();
    }
}
