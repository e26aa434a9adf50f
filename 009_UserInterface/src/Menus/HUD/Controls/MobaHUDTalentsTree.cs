/*
 * Reuses the talent list as a view of talents already decided, greying out the options that were
 * not taken. Only the item-data event is wired, so touching an item reports no pick. Instead,
 * while the view is shown, any touch end on the stage hides it, and Hide invokes OnClosed.
 * RefreshData takes the talents and the names already selected. It then either updates the
 * existing items in place or resizes the list so that TalentsItemDataHandler fills them by the
 * same rules.
 */
namespace UserInterface.Menus.HUD.Controls
{
    using Game;
    using Game.KeyMapping;
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Filters;
    using Ixtarex.Engine.UI.Flash.Geom;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
using UserInterface.Components;
    using UserInterface.Managers;
    using UserInterface.Utilities;

    public class MobaHUDTalentsTree : MobaHUDTalentSelection, IFastAccess
    {
        #region Protected Member

        /// <summary>
        /// Names of talents already taken. Null means no item is marked and no icon is greyed.
        /// </summary>
        private string[] _selectedTalentNames = null;

        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        #endregion
        #region Constructor

        public MobaHUDTalentsTree(float bgWidth, float bgHeight) : base(bgWidth, bgHeight)
        {
            // Unlike the base, the background is shown and the prompt text hidden, and the list
            // sits 30 lower.
            list_talents.Y = 30;
            tf_message.Visible = false;
            mc_background.Visible = true;
        }
        #endregion

        protected override void RegisterEventListeners()
        {
            list_talents.ItemData += TalentsItemDataHandler;
        }

        protected override void UnregisterEventListeners()
        {
            list_talents.ItemData -= TalentsItemDataHandler;
        }

        #region Private Member

        /// <summary>
        /// Removing the handler before adding it keeps a single subscription even if Show runs
        /// twice.
        /// </summary>
        public override void Show()
        {
            base.Show();
            Stage.CaptureTouchEnd -= StageTouchEndHandler;
            Stage.CaptureTouchEnd += StageTouchEndHandler;
        }

        /// <summary>
        /// Stage may be null when the view is off the stage. OnClosed fires on every Hide,
        /// including the one a stage touch triggers.
        /// </summary>
        public override void Hide()
        {
            base.Hide();
            if (Stage != null)
            {
                Stage.CaptureTouchEnd -= StageTouchEndHandler;
            }
            if (OnClosed != null)
                OnClosed();
        }

        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Hide();
        }

        protected override void TalentsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            MobaHUDTalentItem mobaTalentItem = e.DisplayItem as MobaHUDTalentItem;
            mobaTalentItem.RefreshData(_talents[e.ItemIndex]);
            mobaTalentItem.RefreshDisplay(e.ItemIndex % 2 == 0);
            mobaTalentItem.IsSelected = _selectedTalentNames != null && _selectedTalentNames.Length > 0 && _selectedTalentNames.Contains(mobaTalentItem.Talent.TalentName);

            // Indices below twice the number of taken names count as decided pairs. An untaken
            // item there is desaturated unless it already carries filters, and any other item with
            // filters has them cleared. For example, with 2 names, indices 0 to 3 are decided, so
            // an untaken option at index 1 is greyed while index 5 keeps its colour.
            if (_selectedTalentNames != null && e.ItemIndex < (_selectedTalentNames.Length * 2) && !mobaTalentItem.IsSelected)
            {
                if (mobaTalentItem.AssetIconHolder.Filters == null || mobaTalentItem.AssetIconHolder.Filters.Length == 0)
                    UserInterface.Utilities.Colorize.Desaturate(mobaTalentItem.AssetIconHolder);
            }
            else if (mobaTalentItem.AssetIconHolder.Filters != null && mobaTalentItem.AssetIconHolder.Filters.Length > 0)
                mobaTalentItem.AssetIconHolder.Filters = new Filter[0];
        }

        /// <summary>
        /// If the list already holds one item per talent, each display item is updated in place,
        /// with its position used as the talent index. Otherwise the selectable limit and ItemCount
        /// are set to the talent count. This overload leaves the base callback unchanged.
        /// </summary>
        public void RefreshData(MOBATalent[] talents, string[] selectedTalentNames)
        {
            _selectedTalentNames = selectedTalentNames;
            _talents = talents;
            if (list_talents.ItemCount == _talents.Length)
            {
                DisplayObject[] items = list_talents.GetAllDisplayItems();
                for (int i = 0; i < items.Length; ++i)
                {
                    MobaHUDTalentItem talent = items[i] as MobaHUDTalentItem;
                    talent.RefreshData(_talents[i]);
                    talent.IsSelected = _selectedTalentNames != null && _selectedTalentNames.Length > 0 && _selectedTalentNames.Contains(talent.Talent.TalentName);
                    if (_selectedTalentNames != null && i < (_selectedTalentNames.Length * 2) && !talent.IsSelected)
                    {
                        if (talent.AssetIconHolder.Filters == null || talent.AssetIconHolder.Filters.Length == 0)
                            UserInterface.Utilities.Colorize.Desaturate(talent.AssetIconHolder);
                    }
                    else if (talent.AssetIconHolder.Filters != null && talent.AssetIconHolder.Filters.Length > 0)
                        talent.AssetIconHolder.Filters = new Filter[0];
                }
            }
            else
            {
                list_talents.MaxSelectableItems = _talents.Length;
                list_talents.ItemCount = _talents.Length;
            }
        }
        #endregion

        #region FastAccess
        /// <summary>
        /// The map is empty, so every key goes to bwg at level + 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int bwh(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<Ixtarex.Aspects.FastTokenKey, int>(0);
            }
            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
                token = bwg(fastTokenKey, level + 1);
            else
                token |= level << 24;
            return token;
        }


        /// <summary>
        /// This class has no tokens of its own, so level 0 is ignored here and returns null in
        /// GetFastValue.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                case 0:
                    break;
                default:
                    base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                    break;
            }
        }


        object IFastAccess.GetFastValue(int token, int level)
        {
            switch (level)
            {
                case 0:
                    return null;
                default:
                    return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
        }
        #endregion
    }
}
