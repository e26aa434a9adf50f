/*
 * View object for an outgoing friend add, with the shared fields copied by the base constructor
 * and Id taken from FedId rather than RequestId.
 */
namespace UserInterface.Bridges.Social.VO
{
    public class FriendAddVO : SocialItemVO
    {
        public FriendAddVO()
        {
        }

        public FriendAddVO(Game.SocialDataObject request)
            : base(request)
        {
            if (request != null)
                this.Id = request.FedId;					// safer then request.RequestId;
        }
    }
}
