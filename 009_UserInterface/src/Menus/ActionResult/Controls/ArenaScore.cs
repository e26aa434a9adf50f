/*
 * Builds the arena result panel with two score cards side by side, one for the local player and
 * one for the opponent. Init fetches the async PVP bridge from Root, then creates both
 * ArenaScoreItem cards and adds them to the inherited mc_content container, with the opponent card
 * moved 900 units to the right. Callers reach the cards through the two properties to give them
 * data. The other lifecycle overrides only pass the call on to the base class.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Managers;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface;
using UserInterface.Controls.CommonMisc;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Config;

namespace UserInterface.Menus.ActionResult.Controls
{
    public class ArenaScore : ContainerBase
    {
        #region Members

        AsyncPVPBridge _arenaBridge;

        ArenaScoreItem mc_playerArenaScoreItem;
        ArenaScoreItem mc_opponentArenaScoreItem;

        #endregion

        #region Implementation

        /// <summary>
        /// Setting this replaces only the reference. The new card is not added to mc_content, and
        /// the old one stays on the display list.
        /// </summary>
        public ArenaScoreItem PlayerArenaScoreItem
        {
            get
            {
                return mc_playerArenaScoreItem;
            }
            set
            {
                mc_playerArenaScoreItem = value;
            }
        }

        public ArenaScoreItem OpponentArenaScoreItem
        {
            get
            {
                return mc_opponentArenaScoreItem;
            }
            set
            {
                mc_opponentArenaScoreItem = value;
            }
        }

        #endregion

        #region Init & Destroy

        protected override void Init()
        {
            base.Init();

            _arenaBridge = Root.GetBridge<AsyncPVPBridge>();

            #region Init Player score

            mc_playerArenaScoreItem = new ArenaScoreItem();
            mc_playerArenaScoreItem.Name = "mc_playerArenaScoreItem";
            mc_content.AddChild(mc_playerArenaScoreItem);

            #endregion

            #region Init Opponent score

            mc_opponentArenaScoreItem = new ArenaScoreItem();
            mc_opponentArenaScoreItem.Name = "mc_opponentArenaScoreItem";
            // The player card keeps X at 0, so this offset places the opponent card to its right.
            mc_opponentArenaScoreItem.X = 900;
            mc_content.AddChild(mc_opponentArenaScoreItem);

            #endregion
        }

        /// <summary>
        /// Adds no cleanup of its own beyond what the base class does.
        /// </summary>
        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
        }

        #endregion

        #region Display methods

        public override void Show()
        {
            base.Show();
        }
        #endregion
    }
}
