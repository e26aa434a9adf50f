/*
 * Lists the game definition's level files as buttons and loads the tapped one into the game world.
 * Init builds a map from each level's bare file name to its full path, creates a horizontal list
 * of blue buttons with one item per map entry, and labels the buttons while the item count is set.
 * A tap takes the path at the tapped index and passes it to World.LoadLevelFromFile. The
 * fast-access members read and write the two fields by numeric token.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Debug.Cheat.Controls
{
    public class LevelDesingerTab : ContainerBase, IFastAccess
    {
        #region Variables

        /// <summary>
        /// Keys are file names without folder or extension, values the full paths from the levels
        /// component; button i uses the i-th key as its label and the i-th value when loading.
        /// </summary>
        Dictionary<string, string> LevelPaths;

        ScrollableListBase list_levels;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        #endregion

        #region Constructor

        public LevelDesingerTab() 
        {
            Name = "mc_levelTab";
        }

        #endregion

        #region Initialization and Destructor

        protected override void Init()
        {
            base.Init();

            // For "levels/a/forest.lvl" the key is "forest": the text after the last '/', cut
            // before the last '.'. A path with no '.' makes Substring throw, and two paths with
            // the same file name make ToDictionary throw ArgumentException.
            LevelPaths = GameApplication.Instance.GameDefinition.GetComponent<Ixtarex.Engine.LevelsComponent>().Levels.ToDictionary(x =>
            {
                string fileName = x.Substring(x.LastIndexOf('/') + 1);
                return fileName.Substring(0, fileName.LastIndexOf('.'));
            }, x => x);

            // Height is Global.Master.Bottom minus 290; the same rectangle serves as both mask and
            // virtual bounds.
            Rectangle listMasterMaskSmall = new Rectangle(0, 0, 1350, Global.Master.Bottom - 280f - 10f);

            list_levels = new ScrollableListBase(
                ListStrategies.Horizontal,
                typeof(SimpleButton),
                listMasterMaskSmall,
                listMasterMaskSmall,
                0.8f,
                8,
                25f,
                25f);

            list_levels.Name = "list_levels";
            list_levels.X = 40f;
            list_levels.Y = 260f;
            list_levels.AddMask();

            // At most one button is selected at a time; a new selection drops the oldest.
            list_levels.MaxSelectableItems = 1;
            list_levels.DeselectOldest = true;
            list_levels.DeselectWhenSelected = true;

            AddChild(list_levels);

            list_levels.CreateItemFunction = LevelItemCreateHandler;
            
            // The data handler is attached only while ItemCount is set, so labels and names come
            // only from data events raised during that assignment; later data events are not
            // handled.
            list_levels.ItemData += LevelItemDataHandler;
            list_levels.ItemCount = LevelPaths.Count;
            list_levels.ItemData -= LevelItemDataHandler;

        }

        /// <summary>
        /// Empties mc_content before the base teardown runs.
        /// </summary>
        protected override void Destroy()
        {
            mc_content.RemoveAllChildren();
            base.Destroy();
        }
        #endregion

        #region Event Listeners
        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            list_levels.ItemTap += LevelItemTapHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            list_levels.ItemTap -= LevelItemTapHandler;
        }

        #endregion

        #region Handlers

        #region LeveItem (list_levels)
        /// <summary>
        /// Starts from the list's default button and adds the large blue background; the label is
        /// applied later by the data handler.
        /// </summary>
        private DisplayObject LevelItemCreateHandler(int itemIndex, object[] args)
        {
            var btn = list_levels.DefaultCreateItemFunction(itemIndex, args) as SimpleButton;
            btn.AddBackground(Assets.commonButton.btn_large_blue);
            return btn;
        }


        /// <summary>
        /// Values is read in the dictionary's order, which matches the order of Keys, so the loaded
        /// path belongs to the same entry as the tapped button's label.
        /// </summary>
        private void LevelItemTapHandler(object sender, ListViewItemEventArgs e)
        {
         
                GameApplication.Instance.World.LoadLevelFromFile(LevelPaths.Values.ToArray()[e.ItemIndex]);
        }

        /// <summary>
        /// Labels the button with the level name and names it "btn_" plus that name, for example
        /// "btn_forest".
        /// </summary>
        private void LevelItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var surpriseEggItem = e.DisplayItem as SimpleButton;

            if (surpriseEggItem != null)
            {
                surpriseEggItem.Label = LevelPaths.Keys.ToArray()[e.ItemIndex];
                surpriseEggItem.Name = "btn_" + surpriseEggItem.Label;
            }
        }
        #endregion

        #endregion

        #region Fast Access
        /// <summary>
        /// Token 1 is LevelPaths and token 2 is list_levels; a non-zero level is passed on reduced
        /// by one, and any other token throws FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
                __FastAccess_SetValue(token, level - 1, value);
            else
            {
                switch (token)
                {
                    case 1: LevelPaths = (Dictionary<string, string>)value; break;
                    case 2: list_levels = (ScrollableListBase)value; break;
                    default: throw new FastAccessException(token);
                }
            }
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
                return __FastAccess_GetValue(token, level - 1);
            switch (token)
            {
                case 1: return LevelPaths;
                case 2: return list_levels;
                default: throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Synchronized locks on the type, so the map is built once. A known key returns its number
        /// with the level from bit 24 up, e.g. list_levels (2) at level 2 gives 2 | (2 &lt;&lt; 24)
        /// = 33554434; unknown keys go to ContainerBase with level + 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected new static int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>
                {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.Controls.LevelDesingerTab","LevelPaths"),1},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.Controls.LevelDesingerTab","list_levels"),2},
                };
            }
            int token;
            if (__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = token | (level << 24);
            }
            else
            {
                token = ContainerBase.GetFastToken(fastTokenKey, level + 1);
            }
            return token;
        }
        #endregion
    }
}
