using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Menus.Shop.Data
{
    /// <summary>
    /// Cascading offer pop up param, for opening cascading offer pops
    /// </summary>
    public class ShopCascadingOfferPopUpParam
    {
        /// <summary>
        /// Cascade Id, Check XSd for naming
        /// </summary>
        public string CascadeId { get; set; }
    }
}
