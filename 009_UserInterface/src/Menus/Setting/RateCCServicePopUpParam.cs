/*
 * Holds the customer care issue passed to a rating pop-up.
 */
namespace UserInterface.Menus.Setting
{
    class RateCCServicePopUpParam
    {
        public CustomerCareIssueVO ticket;
        public RateCCServicePopUpParam(CustomerCareIssueVO ticket)
        {
            this.ticket = ticket;
        }
    }
}
