/*
 * Shows champion portraits in a party lobby, each with a name label and a hidden kick button. The
 * first slot sits at the origin and the other slots form a centred row below it. Setting ItemCount
 * runs RefreshItemsLayout, which rebuilds the name and kick-button lists so they match the items
 * index for index. AddPlayer and RemovePlayer fill and empty a slot and its label. A touch on the
 * kick-button holder is matched back to its slot, and that slot's player is reported through
 * OnPlayerKicked, a callback that the stage handlers park and restore.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Utilities;
using UserInterface.Assets;

namespace UserInterface.Menus.MOBA.Controls
{
    public class MobaPartyPlayerList : UserInterface.Controls.TeamLoadoutList.TeamLoadoutList
    {
        #region Clases
        /// <summary>
        /// AddPlayer reads this when it fills a slot after the first, and shows the kick button
        /// only if it is true at that moment. Buttons already shown are not updated when it changes
        /// later.
        /// </summary>
        public bool IsRoomOwner;
        public Action<PlayerVO> OnPlayerKicked;
        protected List<TextBase> list_names;
        protected List<SimpleButton> list_kickButtons;
        protected Sprite mc_namesHolder;
        protected Sprite mc_kickBtnsHolder;
        /// <summary>
        /// Holds OnPlayerKicked while the list is off stage, until AddedToStageHandler puts it
        /// back.
        /// </summary>
        private Action<PlayerVO> savedPlayerKicked;
        #endregion

        #region Getter & Setter
        /// <summary>
        /// Every assignment also rebuilds the labels and kick buttons, which wipes any names
        /// already shown.
        /// </summary>
        public new int ItemCount
        {
            get => base.ItemCount;
            set
            {
                base.ItemCount = value;
                RefreshItemsLayout();
            }
        }
        #endregion

        #region api
        protected override void InitMembers()
        {
            CreateItemFunction = ItemCreationHandler;

            AddedToStage += AddedToStageHandler;

            // There are five empty entries here, and ClearPlayers and FindWhoLeft loop over this
            // count rather than over ItemCount.
            Champions = new List<ChampionVO> { null, null, null, null, null };

            mc_locks = new Sprite {Name = "mc_locks"};
            // Index 0 places the locks layer beneath every other child.
            AddChildAt(mc_locks, 0);
        }

        protected override void AddedToStageHandler(object sender, EventArgs e)
        {
            base.AddedToStageHandler(sender, e);
            // A callback assigned while off stage wins over the saved one, and the saved copy is
            // dropped either way.
            if (OnPlayerKicked == null)
                OnPlayerKicked = savedPlayerKicked;
            savedPlayerKicked = null;
            if (mc_kickBtnsHolder != null)
            {
                // Removing before adding keeps exactly one subscription even if the handler was
                // still attached.
                mc_kickBtnsHolder.TouchEnd -= KickBtnsTouchEndHandler;
                mc_kickBtnsHolder.TouchEnd += KickBtnsTouchEndHandler;
            }
        }

        /// <summary>
        /// Drops the kick callback and the touch subscription, so a list taken off stage no longer
        /// reports kicks. The holder is kept, and both are restored when the list returns to the
        /// stage.
        /// </summary>
        protected override void RemovedFromStageHandler(object sender, EventArgs e)
        {
            base.RemovedFromStageHandler(sender, e);
            savedPlayerKicked = OnPlayerKicked;
            OnPlayerKicked = null;
            if (mc_kickBtnsHolder != null)
                mc_kickBtnsHolder.TouchEnd -= KickBtnsTouchEndHandler;
        }
        protected override void RefreshItemsLayout()
        {
            // The names holder is created once, and later layouts reuse it.
            if (mc_namesHolder == null)
            {
                list_names = new List<TextBase>();
                mc_namesHolder = new Sprite { Name = "mc_namesHolder" };
                AddChild(mc_namesHolder);

                list_kickButtons = new List<SimpleButton>();
            }

            if (mc_kickBtnsHolder == null)
            {
                list_kickButtons = new List<SimpleButton>();
                mc_kickBtnsHolder = new Sprite { Name = "mc_kickBtnsHolder" };
                // The holder carries the touch handler rather than each button, so the buttons
                // rebuilt on every layout need no subscription of their own.
                mc_kickBtnsHolder.TouchEnd += KickBtnsTouchEndHandler;
                AddChild(mc_kickBtnsHolder);
            }

            // Labels and buttons are rebuilt from scratch, so names set by AddPlayer are lost on
            // each relayout.
            mc_kickBtnsHolder.RemoveAllChildren();
            mc_namesHolder.RemoveAllChildren();
            list_names.Clear();
            list_kickButtons.Clear();

            // Example: with ItemCount 5, total_spacing is 856*4*0.25 = 856. Items 1 to 4 then get
            // X = -428, -142.67, 142.67 and 428 at Y 305. With ItemCount 2, item 1 sits at X 0.
            for (int i = 0; i < ItemCount; i++)
            {
                var item = GetItem(i);
                var textName = new TextBase { Name = "tf_name_" + i, FontName = "BebasNeue", FontSize = 50, TextColor = 0x9698F4, Width = 400 };
                var btn = new SimpleButton(UserInterface.Assets.menuMoba.moba_btn_close) { Name = "btn_kick" + i };
                mc_namesHolder.AddChild(textName);
                mc_kickBtnsHolder.AddChild(btn);
                list_names.Add(textName);
                list_kickButtons.Add(btn);

                // Scale is reset to 1 on each layout.
                item.ScaleX = 1;
                item.ScaleY = 1;


                if (i == 0)
                {
                    item.X = 0;
                    item.Y = 0;
                }
                else
                {
                    // The row is centred on X 0, with its ends at plus and minus half of
                    // total_spacing. When ItemCount is 2, the ternary below avoids dividing by
                    // ItemCount - 2, which would be zero.
                    float total_spacing = 856 * (ItemCount-1) * 0.25f;
                    item.Y = 305;
                    item.X = ItemCount == 2 ? 0 : total_spacing * -.5f + (i - 1) * total_spacing / (ItemCount - 2);
                }

                // Names sit 95 below and 230 left of their portrait, and buttons sit 140 above and
                // 15 right. For example, item 1 at (-428, 305) gets its name at (-658, 400) and
                // its button at (-413, 165).
                textName.Y = item.Y + 95;
                textName.Text = "";
                textName.X = item.X - 230;

                btn.X = item.X + 15;
                btn.Y = item.Y - 140;
                // Buttons start hidden, and AddPlayer shows them for room owners.
                btn.Visible = false;
            }
        }
        protected void KickBtnsTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // IndexOf gives -1 when the touch target is not a kick button. Index 0 is skipped as
            // well, so the first slot never reports a kick.
            var index = list_kickButtons.IndexOf(touchEvent.Target as SimpleButton);
            if (index > 0)
            {
                if (GetItem(index) is GroupLobbyChampionPortraitItem item)
                {
                    OnPlayerKicked?.Invoke(item.PlayerVo);
                }
            }
        }

        protected override DisplayObject ItemCreationHandler(int itemIndex, object[] args)
        {
            // With no root, the null-conditional yields null, the comparison is false, and a
            // group-lobby portrait is created.
            bool mobaGamemode = DisplayObjectUtilities.GetRoot(this)?.GetBridge<MultiplayerBridge>().MultiplayerGameMode == Game.GameMode.MOBA;
            DisplayObject item = mobaGamemode ? new MobaLobbyChampionPortraitItem() : new GroupLobbyChampionPortraitItem() as DisplayObject;
            item.Name = "item_" + itemIndex;
            return item;
        }

        public virtual GroupLobbyChampionPortraitItem AddPlayer(PlayerVO playerVo)
        {
            GroupLobbyChampionPortraitItem result = null;
            // AddChampion returns the filled slot or -1. On -1 nothing is touched and null is
            // returned.
            var index = AddChampion(playerVo.PlayerChampionVo);
            if (index != -1)
            {
                // list_names only exists after RefreshItemsLayout has run, so ItemCount must be
                // set before players are added.
                list_names[index].Text = playerVo.PlayerName;
                result = GetItem(index) as GroupLobbyChampionPortraitItem;
                // MOBA portraits also show the player's score after a trophy icon tag.
                if (result is MobaLobbyChampionPortraitItem)
                {
                    (result as MobaLobbyChampionPortraitItem).TrophyAsset.Text = "{icon.trophy}" + playerVo.MobaScore;
                }
                result.IsReady = true;
                // KickBtnsTouchEndHandler later reads this PlayerVo to report who was kicked.
                result.PlayerVo = playerVo;
                // Slot 0 never shows a kick button, which matches the touch handler ignoring index
                // 0.
                if (index > 0)
                {
                    if(list_kickButtons != null)
                        list_kickButtons[index].Visible = IsRoomOwner;
                }                
            }
            return result;
        }
        
        public virtual void RemovePlayer(int index)
        {
            RemoveChampion(index);
            if (GetItem(index) is GroupLobbyChampionPortraitItem item)
            {
                item.PlayerVo = null;
                if (index != -1)
                {
                    list_names[index].Text = "";
                    if(list_kickButtons != null)
                        list_kickButtons[index].Visible = false;
                }
            }
        }

        public void ClearPlayers()
        {
            // Passes every index counted by Champions, which starts at five, to RemovePlayer.
            for (int i = 0; i < Champions.Count; i++)
            {
                RemovePlayer(i);
            }
        }

        /// <summary>
        /// This returns the first shown player whose FedId is missing from the given list. If no
        /// shown player is missing, it returns null.
        /// </summary>
        public PlayerVO FindWhoLeft(List<PlayerVO> players)
        {
            PlayerVO missingPlayer = null;
            for (int i = 0; i < Champions.Count; i++)
            {
                var item = GetItem(i) as GroupLobbyChampionPortraitItem;
                if (item != null && item.PlayerVo != null)
                {
                    // Find matches on FedId and gives null when this shown player is absent from
                    // the list.
                    missingPlayer = players.Find(x => x.FedId == item.PlayerVo.FedId);
                }
                if (missingPlayer==null)
                {
                    return item.PlayerVo;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the shown player whose FedId equals the given one, or null when no slot holds
        /// such a player.
        /// </summary>
        public PlayerVO FindWhoLeft(string fedId)
        {
            for (int i = 0; i < Champions.Count; i++)
            {
                var item = GetItem(i) as GroupLobbyChampionPortraitItem;
                if (item != null && item.PlayerVo != null && item.PlayerVo.FedId == fedId)
                {
                    return item.PlayerVo;
                }
            }

            return null;
        }
        #endregion
    }
}
