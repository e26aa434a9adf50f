/*
 * A team loadout list for champion selection that stacks its portraits in a vertical column, each
 * with a player-name text field to its left. On its first run, RefreshItemsLayout creates the
 * names holder and the name list. Each run after that clears both and rebuilds one name field per
 * item. AddPlayer fills a portrait through the base AddChampion and writes the player's name into
 * the field with the same index. RemovePlayer and ClearPlayers undo that. RefreshItemsLayout must
 * run before AddPlayer or RemovePlayer, because list_names only exists once the first layout has
 * run.
 */
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.TeamLoadoutList;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.MOBA.Controls
{
    public class MobaChampionSelectionLoadoutList : TeamLoadoutList
    {
        /// <summary>
        /// Entry i is the name field placed beside item i, so the index of a portrait and its name
        /// stay paired.
        /// </summary>
        private List<TextBase> list_names;
        private global::Ixtarex.Engine.UI.Flash.Display.Sprite mc_namesHolder;

        public List<TextBase> ListNames
        {
            get
            {
                return list_names;
            }
        }

        protected override void RefreshItemsLayout()
        {
            // A null holder means this is the first layout, so the holder and list are built once
            // and then reused.
            if (mc_namesHolder == null)
            {
                list_names = new List<TextBase>();
                mc_namesHolder = new global::Ixtarex.Engine.UI.Flash.Display.Sprite();
                mc_namesHolder.Name = "mc_namesHolder";
                AddChild(mc_namesHolder);
            }

            // Both are emptied together so the rebuilt names keep lining up with item indices.
            mc_namesHolder.RemoveAllChildren();
            list_names.Clear();

            SetFiveVsFiveLayout();
        }

        private void SetFiveVsFiveLayout()
        {
            for (int i = 0; i < ItemCount; i++)
            {
                ChampionPortraitItem item = GetItem(i);
                item.ScaleX = 0.65f;
                item.ScaleY = 0.65f;

                TextBase txtName = new TextBase();
                txtName.Name = "tf_name_" + i;
                txtName.FontName = "BebasNeue";
                txtName.FontSize = 40;
                txtName.TextColor = 0x9698F4u;
                txtName.Align = TextFormatAlign.CENTER;
                txtName.Filters = TextColors.BasicShadow;
                txtName.Width = 250;

                mc_namesHolder.AddChild(txtName);
                list_names.Add(txtName);
                // Rows are 145 apart, with the name 50 above its portrait. For example, item 2
                // sits at Y 290 with its name at Y 240 and X -330.
                item.Y = 145 * i;
                txtName.Y = item.Y - 50;
                txtName.X = -330;
            }
        }

        override protected void DrawLocks()
        {
            //We don't draw Locks, we have separate Champion Portraits
        }

        public MobaChampionPortraitItem AddPlayer(PlayerVO playerVo)
        {
            // The selected champion takes precedence over the player's own champion. The player
            // and name are set only when a Moba portrait comes back and the index is not -1.
            int index = AddChampion(playerVo.SelectedChampionVo ?? playerVo.PlayerChampionVo);
            var item = GetItem(index) as MobaChampionPortraitItem;
            if (item != null && index != -1)
            {
                item.UseMobaStat = true;
                item.PlayerVo = playerVo;
                if (list_names.Count > index)
                {
                    // The active player is shown in the lighter colour, and everyone else keeps
                    // the layout's default colour.
                    list_names[index].TextColor = (uint)(playerVo.IsActivePlayer ? 0xEAECF6 : 0x9698F4);
                    list_names[index].Text = playerVo.PlayerName;
                }
            }

            return item;
        }

        public void RemovePlayer(int index)
        {
            // After the base removal, the portrait at the same index releases its throbber and
            // drops its player, and its name is blanked.
            RemoveChampion(index);
            var item = GetItem(index) as MobaChampionPortraitItem;

            if (item != null)
            {
                item.ReleaseThrobber();
                item.PlayerVo = null;

                if (index != -1 && list_names.Count > index)
                {
                    list_names[index].Text = "";
                }
            }
        }

        public void ClearPlayers()
        {
            // Champions.Count is read on every pass, so it is taken as it stands after each
            // removal.
            for (int i = 0; i < Champions.Count; i++)
            {
                RemovePlayer(i);
            }
        }

        override protected DisplayObject ItemCreationHandler(int itemIndex, params object[] args)
        {
            // The 0.65 scale matches the one set again in SetFiveVsFiveLayout.
            MobaChampionPortraitItem item = new MobaChampionPortraitItem();
            item.ScaleX = 0.65f;
            item.ScaleY = 0.65f;
            item.Name = "item_" + itemIndex;

            return item;
        }

        /// <summary>
        /// Players are matched by FedId. The first portrait whose player is missing from players is
        /// returned; if all are present, null is returned.
        /// </summary>
        public PlayerVO FindWhoLeft(List<PlayerVO> players)
        {
            PlayerVO playerVo = null;

            for (int i = 0; i < Champions.Count; i++)
            {
                var item = this.GetItem(i) as MobaChampionPortraitItem;

                if (item != null && item.PlayerVo != null)
                {
                    playerVo = players.Find(x => x.FedId == item.PlayerVo.FedId);
                }

                if (playerVo == null)
                {
                    return item.PlayerVo;
                }
            }

            return null;
        }
    }
}
