/*
 * Shows a gear item's stats after a victory by reusing the inventory gear detail panel with its
 * close, sell, power-up, equip and remove buttons, set artwork and background hidden. Assigning
 * GearVO passes the gear to the panel and then makes the panel visible.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Bridges;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Menus.Inventory.Controls;

namespace UserInterface.Menus.ActionResult.Controls
{
    [Injected(FastAccessToken.INJECTED_TYPE_FULLNAME)]
    public class VictoryRewardGearStats : Sprite
    {
        #region Public Properties
        /// <summary>
        /// The panel holds the gear; this class keeps no copy of its own.
        /// </summary>
        public GearVO GearVO { 
            get
            {
                return this.mc_gearDetail.GearVO;
            } 
            set
            {
                this.mc_gearDetail.GearVO = value;
                this.RefreshDisplay();
            } 
        }
        #endregion
        #region Private Properties
        private ChampionInventoryGearDetail mc_gearDetail;
        #endregion


        #region Constructor

        public VictoryRewardGearStats()
            : base()
        {
            this.mc_gearDetail = new ChampionInventoryGearDetail();
            this.mc_gearDetail.Name = "mc_gearDetail";
            // Hiding the buttons leaves a read-only stats view.
            this.mc_gearDetail.ButtonClose.Visible = false;
            this.mc_gearDetail.ButtonSell.Visible = false;
            this.mc_gearDetail.ButtonPowerUp.Visible = false;
            this.mc_gearDetail.ButtonEquip.Visible = false;
            this.mc_gearDetail.ButtonRemove.Visible = false;
            this.mc_gearDetail.AssetSetEffect.Visible = false;
            this.mc_gearDetail.AssetSetAmount.Visible = false;
            this.mc_gearDetail.AssetBackground.Visible = false;
            this.AddChild(this.mc_gearDetail);
        }

        private void RefreshDisplay()
        {
            // Only sets Visible; the panel's content comes from its own GearVO setter, called just
            // before.
            this.mc_gearDetail.Visible = true;
        }
        #endregion
    }
}
