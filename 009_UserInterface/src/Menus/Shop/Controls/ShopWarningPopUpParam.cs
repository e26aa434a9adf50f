using UserInterface.Bridges.Shop.VO;

namespace UserInterface.Menus.Shop.Controls
{
    /// <summary>
    /// What a shop's confirmation pop-up shows: its title, its text and the offer it asks about.
    /// </summary>
    public class ShopWarningPopUpParam
    {
        public string Title { get; set; }

        public string Body { get; set; }

        public ShopItemVO ItemVO { get; set; }
    }
}
