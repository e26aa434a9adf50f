namespace UserInterface.Bridges.Social.VO
{
    public class FriendRequestVO : SocialItemVO
    {
        public FriendRequestVO() { }

        /// <summary>
        /// Id holds the request's own id while FedID keeps the player id for the shared info popup.
        /// </summary>
        public FriendRequestVO(Game.SocialDataObject request)
            : base(request)
        {
            if (request != null)
            {
                this.Id = request.RequestId;		// safer then fedId because we could add a person multiple times
                this.FedID = request.FedId;			// used for the popup info window (the code is shared with other SocialItemVO's )
            }
        }
    }
}
