/*
 * Builds a slide-out side panel: a translucent black backdrop with six navigation buttons stacked
 * in one column inside mc_content. Touching a button either pushes a menu type onto Root.MenuStack
 * or, for the shop and mailbox buttons, shows an "unavailable" alert. Every button handler then
 * hides the panel. Touch handlers are attached in RegisterEventListeners and detached in
 * UnregisterEventListeners, so the two lists must stay mirrored.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;

using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Managers;
using UserInterface.Menus.Debug;
using UserInterface.Menus.Gacha;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.PowerUp;
using UserInterface.Assets;


namespace UserInterface.Controls.FreemiumBar
{
    public class NavigationPanel : SidePanel, IFastAccess
    {
        #region Private Fields
        private NavigationPanelButton btn_champions;
        private NavigationPanelButton btn_powerUp;
        private NavigationPanelButton btn_mailbox;
        private NavigationPanelButton btn_friends;
        private NavigationPanelButton btn_shop;
        private NavigationPanelButton btn_gacha;
        /// <summary>
        /// Sets the panel's Bounds and is reset to its drawn height on every Show.
        /// </summary>
        private Sprite mc_background;
        #endregion

        #region Constructors
        public NavigationPanel()
        {
            mc_background = new Sprite();
            mc_background.Name = "mc_background";
            mc_background.Graphics.BeginFill(Color32.Black);
            // The 324 by 1042 rectangle is the area that Bounds is taken from.
            mc_background.Graphics.DrawRect(0, 0, 324, 1042);
            mc_background.Graphics.EndFill();
            mc_background.Alpha = 0.8f;
            mc_content.AddChild(mc_background);

            // Each button gets Y = 130 * y_offset, and y_offset then goes down by one. This gives
            // gacha 650, shop 520, friends 390, mailbox 260, power up 130 and champions 0, so the
            // first button created sits lowest.
            var y_space = 130;
            var y_offset = 5;

            #region btn_gacha
            btn_gacha = new NavigationPanelButton(uiFreemiumBar.icon_gacha);
            btn_gacha.Name = "btn_gacha";
            btn_gacha.X = 0;
            btn_gacha.Y = y_space * y_offset--;
            btn_gacha.Label = "GACHA";
            mc_content.AddChild(btn_gacha);
            #endregion
            #region btn_shop
            btn_shop = new NavigationPanelButton(uiFreemiumBar.icon_shop);
            btn_shop.Name = "btn_shop";
            btn_shop.X = 0;
            btn_shop.Y = y_space * y_offset--;
            btn_shop.Label = LocalizationManager.FromStringID("menu.shop_title");
            mc_content.AddChild(btn_shop);
            #endregion
            #region btn_friends
            // Uses the gacha icon and is labelled "Font Tests"; its handler opens the FontTest
            // menu.
            btn_friends = new NavigationPanelButton(uiFreemiumBar.icon_gacha);
            btn_friends.Name = "btn_friends";
            btn_friends.X = 0;
            btn_friends.Y = y_space * y_offset--;
            btn_friends.Label = "Font Tests";
            mc_content.AddChild(btn_friends);
            #endregion
            #region btn_mailbox
            btn_mailbox = new NavigationPanelButton(uiFreemiumBar.icon_gacha);
            btn_mailbox.Name = "btn_mailbox";
            btn_mailbox.X = 0;
            btn_mailbox.Y = y_space * y_offset--;
            btn_mailbox.Label = "MAILBOX";
            mc_content.AddChild(btn_mailbox);
            #endregion
            #region btn_powerUp
            btn_powerUp = new NavigationPanelButton(uiFreemiumBar.icon_shop);
            btn_powerUp.Name = "btn_powerUp";
            btn_powerUp.X = 0;
            btn_powerUp.Y = y_space * y_offset--;
            btn_powerUp.Label = "POWER UP";
            mc_content.AddChild(btn_powerUp);
            #endregion
            #region btn_champions
            btn_champions = new NavigationPanelButton(uiFreemiumBar.icon_gacha);
            btn_champions.Name = "btn_champions";
            btn_champions.X = 0;
            btn_champions.Y = y_space * y_offset--;
            btn_champions.Label = "CHAMPIONS";
            mc_content.AddChild(btn_champions);
            #endregion

            // Taken after all children are added, in this panel's own coordinate space. It uses
            // the background alone, so anything outside that rectangle is not counted.
            Bounds = mc_background.GetBounds(this);
            // A fixed text value; nothing in this class updates it.
            btn_champions.NotificationLabel = "8";
            // Mailbox and shop are flagged locked, and their touches go to the shared alert
            // handler.
            btn_mailbox.IsLocked = true;
            btn_shop.IsLocked = true;
        }
        #endregion

        #region Protected Methods
        protected override void RegisterEventListeners()
        {
            // The base listeners are registered before the button handlers.
            base.RegisterEventListeners();
            btn_friends.TouchEnd += FriendsTouchEndHandler;
            btn_gacha.TouchEnd += GachaTouchEndHandler;
            btn_champions.TouchEnd += ChampionsTouchEndHandler;
            // Mailbox and shop share TouchEndHandler, so both show the same alert.
            btn_mailbox.TouchEnd += TouchEndHandler;
            btn_powerUp.TouchEnd += PowerUpTouchEndHandler;
            btn_shop.TouchEnd += TouchEndHandler;
        }

        /// <summary>
        /// Each removal here matches one subscription in RegisterEventListeners. A handler added
        /// there without a matching removal here would stay attached after unregistering.
        /// </summary>
        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            btn_friends.TouchEnd -= FriendsTouchEndHandler;
            btn_gacha.TouchEnd -= GachaTouchEndHandler;
            btn_champions.TouchEnd -= ChampionsTouchEndHandler;
            btn_mailbox.TouchEnd -= TouchEndHandler;
            btn_powerUp.TouchEnd -= PowerUpTouchEndHandler;
            btn_shop.TouchEnd -= TouchEndHandler;
        }
        #endregion

        public override void Show()
        {
            base.Show();
            // Sets the background height back to the 1042 used when drawing it, after the base
            // Show has run.
            mc_background.Height = 1042;
        }

        #region Event Handlers
        void ChampionsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Clears the inventory selection before the champion menu opens, so it starts with
            // nothing selected.
            Root.GetBridge<InventoryBridge>().ClearSelectedIndexes();
            Root.MenuStack.Push(typeof(ChampionInventory));
            Hide();
        }

        void PowerUpTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Same selection reset as the champions button, before the PowerUp menu is pushed.
            Root.GetBridge<InventoryBridge>().ClearSelectedIndexes();
            Root.MenuStack.Push(typeof(PowerUp));
            Hide();
        }

        void GachaTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(Gacha));
            Hide();
        }

        void FriendsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.MenuStack.Push(typeof(FontTest));
            Hide();
        }

        void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The alert's second argument is an empty string; the panel hides right after the
            // alert is raised.
            Root.GetControl<GenericAlert.GenericAlert>().Alert("Feature currently unavailable !", "");
            Hide();
        }
        #endregion
    }
}
