/*
 * View object for a friend request the player sent; Id comes from RequestId, and a null request
 * leaves every field at its default.
 */
namespace UserInterface.Bridges.Social.VO
{
    public class FriendSentRequestVO : SocialItemVO
    {
        public FriendSentRequestVO()
        {            
        }

        public FriendSentRequestVO(Game.SocialDataObject request)
            : base(request)
        {
            if (request != null)
                this.Id = request.RequestId;
        }			
    }
}
