/*
 * Lays out a team's champion portraits with per-slot labels. A count of one gets a single enlarged
 * portrait with only a name label. Any other count gets a five-slot arrangement with a name label
 * and a hidden question mark per slot, mirrored for the player and NPC sides. RefreshItemsLayout
 * clears and rebuilds the label lists each time, so they match the items index for index.
 * AddPlayer and RemovePlayer then fill or empty a slot and its name. GetNameText and
 * GetQuestionMark give callers bounds-checked access to the labels, and DrawLocks is overridden to
 * draw nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.MOBA.Controls
{
    public class MobaTeamLoadoutList : UserInterface.Controls.TeamLoadoutList.TeamLoadoutList
    {
        #region Clases
        /// <summary>
        /// This is the parent of every label. It is created on the first layout and emptied on each
        /// layout after that.
        /// </summary>
        private Sprite mc_namesHolder;
        public List<TextBase> list_names { get; private set; }
        /// <summary>
        /// Stays empty in the one-versus-one layout, which creates no question marks.
        /// </summary>
        public List<TextBase> list_qMark { get; private set; }
        #endregion

        #region api
        protected override void RefreshItemsLayout()
        {
            if (mc_namesHolder == null)
            {
                list_names = new List<TextBase>();
                list_qMark = new List<TextBase>();
                mc_namesHolder = new Sprite { Name = "mc_namesHolder" };
                AddChild(mc_namesHolder);
            }

            // Rebuilding from scratch drops any names AddPlayer has set.
            mc_namesHolder.RemoveAllChildren();
            list_names.Clear();
            list_qMark.Clear();

            // A count of one gets the enlarged single layout, and any other count goes to the
            // five-slot layout.
            if (ItemCount == 1)
            {
                SetOneVsOneLayout();
                return;
            }

            SetFiveVsFiveLayout();
        }

        private void SetFiveVsFiveLayout()
        {
            for (int index = 0; index < ItemCount; index++)
            {
                // ItemCreationHandler only creates MobaChampionPortraitItem, so this cast matches
                // the items it built.
                var item = GetItem(index) as MobaChampionPortraitItem;
                item.ElementAsset.Visible = false;
                item.StarAsset.Visible = false;
                var tfName = new TextBase { Name = "tf_name_" + index, FontName = "BebasNeue", FontSize = 50, TextColor = 0x9698F4, Align = TextFormatAlign.Left, Width = 250 };
                mc_namesHolder.AddChild(tfName);
                list_names.Add(tfName);

                var tfQMark = new TextBase { Name = "tf_qMark"+index, FontName = "LatinTitle", FontSize = 100, TextColor = 0xE9ADF7, Align = TextFormatAlign.Centered, Width = 250 };
                tfQMark.Text = "?";
                tfQMark.Filters = TextColors.DeepPurpleShadowLarge;
                mc_namesHolder.AddChild(tfQMark);
                list_qMark.Add(tfQMark);

                // Player-side slots sit at X 50 and -200, and NPC-side slots at -50 and 200, so
                // the two teams mirror each other across X 0.
                switch (Type)
                {
                    case LoadoutTypes.PlayerTeam:
                        {
                            // Indexes 0 and 1 form a front column and 2 to 4 a back column. An
                            // index of 5 or more matches no case and keeps its current position.
                            switch (index)
                            {
                                case 0:
                                    item.X = 50f + 0f;
                                    item.Y = -95f;
                                    item.ScaleX = 1.0f;
                                    item.ScaleY = 1.0f;
                                    tfName.Text = "";
                                    break;
                                case 1:
                                    item.X = 50f + 0f;
                                    item.Y = 180f;
                                    tfName.Text = "";
                                    break;
                                case 2:
                                    item.X = -200f;
                                    item.Y = -235f;
                                    tfName.Text = "";
                                    break;
                                case 3:
                                    item.X = -200f;
                                    item.Y = 35f;
                                    tfName.Text = "";
                                    break;
                                case 4:
                                    item.X = -200;
                                    item.Y = 300;
                                    tfName.Text = "";
                                    break;
                            }
                            // Names sit 125 left of and 155 above their portrait. For example,
                            // slot 2 at (-200, -235) gets its name at (-325, -390).
                            tfName.X = item.X - 125f;
                            tfName.Y = item.Y - 155f;

                            // Player-side question marks are left unpositioned and hidden.
                            tfQMark.Visible = false;

                            item.IsReady = false;
                        }
                        break;
                    case LoadoutTypes.NPCTeam:
                        {
                            switch (index)
                            {
                                case 0:
                                    item.X = -50f + 0f;
                                    item.Y = -95f;
                                    tfName.Text = "";
                                    break;
                                case 1:
                                    item.X = -50f + 0f;
                                    item.Y = 180f;
                                    tfName.Text = "";
                                    break;
                                case 2:
                                    item.X = 200f;
                                    item.Y = -235f;
                                    tfName.Text = "";
                                    break;
                                case 3:
                                    item.X = 200f;
                                    item.Y = 35f;
                                    tfName.Text = "";
                                    break;
                                case 4:
                                    item.X = 200;
                                    item.Y = 300;
                                    tfName.Text = "";
                                    break;
                            }
                            tfName.X = item.X - 125f;
                            tfName.Y = item.Y - 155f;

                            // NPC question marks are placed 150 left of and 30 above their
                            // portrait but start hidden. Callers reach them through
                            // GetQuestionMark.
                            tfQMark.X = item.X - 150f;
                            tfQMark.Y = item.Y - 30f;
                            tfQMark.Visible = false;

                            // The null-conditional chain does nothing when the icon is missing or
                            // already detached.
                            item.AssetEmptyIcon?.Parent?.RemoveChild(item.AssetEmptyIcon);
                            // The throbber background in NPC slots is made fully transparent.
                            item.AssetThrobber.AsssetBackground.Alpha = 0;

                            item.IsReady = false;
                        }
                        break;
                }
            }
        }

        private void SetOneVsOneLayout()
        {
            var item = GetItem(0);
            item.X = 0;
            item.Y = 0;
            // The lone portrait is drawn at 1.25 scale. Its name offsets (155, 185) are the
            // five-slot offsets (125, 155) plus 30.
            item.ScaleX = 1.25f;
            item.ScaleY = 1.25f;
            var tfName = new TextBase { Name = "tf_name_0", FontName = "BebasNeue", FontSize = 50, TextColor = 0x9698F4, Align = TextFormatAlign.Left, Width = 250 };
            mc_namesHolder.AddChild(tfName);
            list_names.Add(tfName);

            tfName.X = item.X - 155f;
            tfName.Y = item.Y - 185f;
        }

        /// <summary>
        /// Left empty so this list draws no lock overlays.
        /// </summary>
        protected override void DrawLocks()
        {
        }

        public MobaChampionPortraitItem AddPlayer(PlayerVO playerVo, bool isOpponent)
        {
            // Returns null for a null player or while the list is off stage, before any slot is
            // filled.
            if (playerVo == null || Stage == null)
                return null;

            // AddChampion gives the filled slot or -1, and that value goes straight to GetItem. A
            // null result skips every label update.
            var index = AddChampion(playerVo.PlayerChampionVo);
            var result = GetItem(index) as MobaChampionPortraitItem;
            if (result != null)
            {
                result.PlayerVo = playerVo;
                if (index != -1)
                {
                    // This bound check protects only the name text. The name visibility line
                    // further down indexes list_names without any check.
                    if (index < list_names.Count) // has list_names been initialized
                    {
                        list_names[index].Text = playerVo.PlayerName;
                        // The active player's name gets 0xEAECF6 instead of the layout's 0x9698F4.
                        list_names[index].TextColor = playerVo.IsActivePlayer ? 0xEAECF6u : 0x9698F4u;
                    }
                }

                // Opponents get an empty-looking portrait and a hidden name even though PlayerVo
                // is set.
                if (isOpponent)
                {
                    result.IsEmpty = true;
                }

                list_names[index].Visible = !isOpponent;
                // A filled slot hides its question mark. The bound check covers the one-versus-one
                // layout, where list_qMark is empty.
                if (index < list_qMark.Count) list_qMark[index].Visible = false;
            }

            return result;
        }
        
        public void RemovePlayer(int index)
        {
            var item = GetItem(index) as MobaChampionPortraitItem;
            if (item != null)
            {
                item.PlayerVo = null;
                if (index != -1)
                {
                    list_names[index].Text = "";
                }
            }
            item.IsReady = false;

            item.ReleaseThrobber();
            // The champion entry is removed last, after the portrait, name and throbber have been
            // reset.
            RemoveChampion(index);
        }

        public void ClearPlayers()
        {
            // Passes each index counted by Champions to RemovePlayer, which resets that slot's
            // portrait and name.
            for (int i = 0; i < Champions.Count; i++)
            {
                RemovePlayer(i);
            }
        }

        protected override DisplayObject ItemCreationHandler(int itemIndex, object[] args)
        {
            var item = new MobaChampionPortraitItem();
            item.Name = "item_" + itemIndex;
            return item;
        }

        public TextBase GetNameText(int index)
        {
            // ElementAtOrDefault returns null for an out-of-range index instead of throwing, for
            // example index 3 in the one-versus-one layout.
            return list_names.ElementAtOrDefault(index);
        }

        public TextBase GetQuestionMark(int index)
        {
            // Returns null for every index in the one-versus-one layout, which builds no question
            // marks.
            return list_qMark.ElementAtOrDefault(index);
        }
        #endregion
    }
}
