/*
 * A three-step debug menu where the player picks team champions, then enemy champions, then a
 * level, after which the Next button starts a sandbox level with both loadouts and the chosen
 * path. Setting CurrentStep runs SwitchStep, which toggles which lists are visible, reloads the
 * visible one and rewrites the instruction text and button label. The champion list is filled from
 * the inventory bridge, filtered by the selected element and awaken tab indexes, and the level
 * list is filled from the gameplay bridge. Selection handlers add or remove hero IDs in the
 * loadout of the current step, while _isSwitching stops programmatic list resets from removing
 * IDs. Controls are built in Init, event handlers are attached only while the menu is focused, and
 * the first focus-in sets up the tabs and enters the Champions step.
 */
using System;
using Game;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Events;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Debug.Sandbox.Controls;
using UserInterface.Utilities;
using UserInterface.Config;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;

namespace UserInterface.Menus.Debug.Sandbox
{
    public class Sandbox : MenuBase
    {
        /// <summary>
        /// Declaration order is the progression, because NextTouchEnd advances with CurrentStep++
        /// from Champions to Enemies to Level.
        /// </summary>
        public enum Step { Champions, Enemies, Level }

        // Variables
        private InventoryBridge _inventoryBridge;
        private GameplayBridge _gameplayBridge;
        private MissionBridge _missionBridge;
        private List<string> _championLoadout;
        private List<string> _enemyLoadout;
        private string _levelPath;
        /// <summary>
        /// True while a step switch or filter change resets a list, so the deselect events that
        /// reset raises leave the loadouts untouched.
        /// </summary>
        private bool _isSwitching;
        private Step _currentStep;
        /// <summary>
        /// The setter calls SwitchStep on every assignment, even when the value is unchanged, so
        /// assigning refreshes the whole view.
        /// </summary>
        public Step CurrentStep
        {
            get { return _currentStep; }
            set
            {
                _currentStep = value;
                SwitchStep();
            }
        }

        // Components
        private TextBase tf_instruction;
        private Sprite mc_backgroundOfTop;
        private ScrollableListBase list_champions;
        private ScrollableListBase list_levels;
        private ListBase list_element;
        private ListBase list_awaken;
        private SimpleButton btn_next;

        // Public
        public Sandbox()
        {
            TitleStrId = "Sandbox";

            Name = "menu_sandbox";
        }

        // Overriden
        protected override void Init()
        {
            base.Init();

            _inventoryBridge = Root.GetBridge<InventoryBridge>();
            _missionBridge = Root.GetBridge<MissionBridge>();
            _gameplayBridge = Root.GetBridge<GameplayBridge>();

            mc_backgroundOfTop = new BitmapBase(commonMisc.bottom_frame);
            mc_backgroundOfTop.Name = "mc_backgroundOfTop";
            mc_backgroundOfTop.Y = 112;
            AddChild(mc_backgroundOfTop);

            tf_instruction = new TextBase();
            tf_instruction.Name = "tf_instruction";
            tf_instruction.X = 50;
            tf_instruction.Y = 162;
            tf_instruction.Width = 1948f;
            tf_instruction.FontName = "Roboto";
            tf_instruction.FontSize = 50;
            tf_instruction.TextColor = 0xEAECF6u;
            tf_instruction.Align = TextFormatAlign.Left;
            AddChild(tf_instruction);

            var itemWidth = 1952f;
            var itemHeight = 800;
            var listBounds = new Rectangle(0, 0, itemWidth, itemHeight);
            // Pick a level
            list_levels = new ScrollableListBase(0, typeof(SandboxLevelItem), listBounds, listBounds);
            list_levels.Name = "list_levels";
            list_levels.X = 48;
            list_levels.Y = 260;
            list_levels.MaxSelectableItems = 1;
            list_levels.DeselectWhenSelected = true;
            list_levels.DeselectOldest = true;
            AddChild(list_levels);
            // Pick champions
            list_champions = new ScrollableListBase(0, typeof(ChampionPortraitItem), listBounds, listBounds);
            list_champions.Name = "list_allChampions";
            list_champions.X = 48;
            list_champions.Y = 260;
            list_champions.MaxSelectableItems = 12;
            list_champions.DeselectWhenSelected = true;
            list_champions.DeselectOldest = false;
            AddChild(list_champions);

            const float buttonScale = 0.65f;
            // Tab items
            list_element = new ListBase(typeof(SimpleButton));
            list_element.Name = "list_element";
            list_element.CreateItemFunction = ElementCreateItemHandler;
            list_element.X = 58;
            list_element.Y = Global.Master.Bottom - 70f;
            list_element.ScaleX = buttonScale;
            list_element.ScaleY = buttonScale;
            AddChild(list_element);
            // Filter items
            list_awaken = new ListBase(typeof(SimpleButton));
            list_awaken.Name = "list_awaken";
            list_awaken.CreateItemFunction = AwakenCreateItemHandler;
            list_awaken.X = 1200;
            list_awaken.Y = Global.Master.Bottom - 70f;
            list_awaken.ScaleX = buttonScale;
            list_awaken.ScaleY = buttonScale;
            AddChild(list_awaken);
            // Next button
            btn_next = new SimpleButton(commonButton.btn_large_blue);
            btn_next.Name = "btn_next";
            btn_next.X = 1700;
            btn_next.Y = 1042;
            btn_next.ScaleX = btn_next.ScaleY = 0.9f;
            AddChild(btn_next);
            
            // Only the select and deselect handlers change these lists, so picks persist across
            // step switches and filter changes.
            _championLoadout = new List<string>();
            _enemyLoadout = new List<string>();
        }

        protected override void Destroy()
        {
            base.Destroy();

            // Only the bridge references are released here. The loadouts and child controls are
            // left as they are.
            _missionBridge = null;
            _gameplayBridge = null;
            _inventoryBridge = null;
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // Each handler attached here is detached in UnregisterFocusedListeners, so events are
            // handled only while the menu has focus.
            list_champions.ItemData += AllChampionsItemDataHandler;
            list_champions.ItemSelect += AllChampionsItemSelectHandler;
            list_champions.ItemDeselect += AllChampionsItemDeselectHandler;

            list_levels.ItemData += LevelsItemDataHandler;
            list_levels.ItemSelect += LevelsItemSelect;
            list_levels.ItemDeselect += LevelsItemDeselect;

            list_element.ItemSelect += FilterItemSelectHandler;
            list_element.ItemDeselect += FilterItemDeselectHandler;
            list_awaken.ItemSelect += FilterItemSelectHandler;
            list_awaken.ItemDeselect += FilterItemDeselectHandler;

            btn_next.TouchEnd += NextTouchEnd;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            list_champions.ItemData -= AllChampionsItemDataHandler;
            list_champions.ItemSelect -= AllChampionsItemSelectHandler;
            list_champions.ItemDeselect -= AllChampionsItemDeselectHandler;

            list_levels.ItemData -= LevelsItemDataHandler;
            list_levels.ItemSelect -= LevelsItemSelect;
            list_levels.ItemDeselect -= LevelsItemDeselect;

            list_element.ItemSelect -= FilterItemSelectHandler;
            list_element.ItemDeselect -= FilterItemDeselectHandler;
            list_awaken.ItemSelect -= FilterItemSelectHandler;
            list_awaken.ItemDeselect -= FilterItemDeselectHandler;

            btn_next.TouchEnd -= NextTouchEnd;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // Setup runs only while IsDataUpToDate is false. Seven element tabs are "All" plus six
            // Element values, and three awaken tabs cover All, Awaken and UnAwaken. Index 0
            // selects "All" in both lists.
            if (IsDataUpToDate == false)
            {
                list_element.ItemCount = 7;
                list_element.SelectedIndex = 0;

                list_awaken.ItemCount = 3;
                list_awaken.SelectedIndex = 0;

                // Assigning through the property runs SwitchStep, which fills the champion list
                // and the instruction text.
                CurrentStep = Step.Champions;
                IsDataUpToDate = true;
            }
        }

        // Tab and filter handlers
        private DisplayObject ElementCreateItemHandler(int itemIndex, params object[] args)
        {
            var item = new SimpleButton(commonButton.btn_small);
            var spacing = 5;
            item.Name = "item_" + itemIndex;

            if (itemIndex == 0)
            {
                item.Label = "All";
            }
            else
            {
                // Tab k shows the Element whose underlying value is k - 1, so tab 1 maps to value
                // 0 and the label is the enum name.
                var stringValue = (Element)(itemIndex - 1);
                item.Label = stringValue.ToString();
            }

            // The spacing is added once rather than per item. With a width of 200, item 2 sits at
            // X = 405.
            item.X = itemIndex * item.Width + spacing;

            return item;
        }

        private DisplayObject AwakenCreateItemHandler(int itemIndex, object[] args)
        {
            var item = new SimpleButton(commonButton.btn_small);
            var spacing = 5;
            item.Name = "item_" + itemIndex;

            // Only indexes 0 to 2 get a label, which matches the ItemCount of 3 set in OnFocusIn.
            switch (itemIndex)
            {
                case 0:
                    item.Label = "All";
                    break;
                case 1:
                    item.Label = "Awaken";
                    break;
                case 2:
                    item.Label = "UnAwaken";
                    break;
            }

            item.X = itemIndex * item.Width + spacing;

            return item;
        }

        /// <summary>
        /// Both tab lists share this handler, so changing either the element filter or the awaken
        /// filter tints the tab and reloads the visible list.
        /// </summary>
        private void FilterItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as SimpleButton).Tint(0xff0033, 20);
            RefreshData();
        }

        /// <summary>
        /// Resets the tint applied by FilterItemSelectHandler.
        /// </summary>
        private void FilterItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as SimpleButton).ColorTransform = ColorTransform.Identity;
        }

        private void AllChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // The raw tab indexes are passed as filters, where 0 means "All" in both lists.
            var championVo = _inventoryBridge.DebugGetChampionFromAllList(e.ItemIndex, list_element.SelectedIndex, list_awaken.SelectedIndex);

            var item = (ChampionPortraitItem)e.DisplayItem;
            item.ChampionVO = championVo;
            item.IsEmpty = false;
            item.IsHoldDisabled = true;

            // The highlight is rebuilt from the list's own selected indexes each time item data is
            // supplied.
            item.IsSelected = list_champions.SelectedIndexes.Contains(e.ItemIndex);
            // In the Enemies step the selected icon is inverted, so enemy picks look different
            // from team picks.
            item.IsSelectedIconInverted = CurrentStep == Step.Enemies;
        }

        private void AllChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var championPortraitItem = (ChampionPortraitItem)e.DisplayItem;
            if (championPortraitItem != null) championPortraitItem.IsSelected = true;

            // Any step other than Champions adds to the enemy loadout. Only the Champions and
            // Enemies steps show this list.
            if (CurrentStep == Step.Champions)
            {
                _championLoadout.Add(championPortraitItem.ChampionVO.HeroID);
            }
            else
            {
                _enemyLoadout.Add(championPortraitItem.ChampionVO.HeroID);
            }

            // One pick is enough to allow advancing.
            btn_next.MouseEnabled = true;
            RefreshInstructions();
        }

        private void AllChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var championPortraitItem = (ChampionPortraitItem)e.DisplayItem;
            if (championPortraitItem != null) championPortraitItem.IsSelected = false;
            // The highlight is cleared first, then the method returns before any loadout edit
            // during resets. For example, picking 3 champions and moving to Enemies clears their
            // highlights but leaves _championLoadout at 3.
            if (_isSwitching) return;

            if (CurrentStep == Step.Champions)
            {
                _championLoadout.Remove(championPortraitItem.ChampionVO.HeroID);
                // Next stays enabled only while the current step's loadout holds at least one hero
                // ID.
                btn_next.MouseEnabled = _championLoadout.Count > 0;
            }
            else
            {
                _enemyLoadout.Remove(championPortraitItem.ChampionVO.HeroID);
                btn_next.MouseEnabled = _enemyLoadout.Count > 0;
            }

            RefreshInstructions();
        }

        /// <summary>
        /// Binds each level entry to the bridge's path for that index, which SetLevelPath
        /// normalises and labels.
        /// </summary>
        private void LevelsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as SandboxLevelItem).SetLevelPath(_gameplayBridge.DebugGetLevelPath(e.ItemIndex));
        }

        private void LevelsItemSelect(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as SandboxLevelItem;
            // A dimmed alpha marks the selected level. _levelPath then holds the most recently
            // selected normalised path.
            item.Content.Alpha = 0.4f;
            _levelPath = item.LevelPath;

            btn_next.MouseEnabled = true;
            RefreshInstructions();
        }

        private void LevelsItemDeselect(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as PlaceholderButton).Content.Alpha = 1f;

            // _levelPath keeps its last value, and only the button is disabled.
            btn_next.MouseEnabled = false;
        }

        private void NextTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // In the Level step, Next hands both loadouts and the path to the gameplay bridge. In
            // the other steps it advances.
            if (CurrentStep == Step.Level)
            {
                // Start level
                var gameplayBridge = Root.GetBridge<GameplayBridge>();
                gameplayBridge.StartSandboxLevel(_levelPath, _championLoadout, _enemyLoadout);
            }
            else
            {
                // The increment goes through the setter, so SwitchStep runs. It is only reached
                // from Champions or Enemies, so it never passes Level.
                CurrentStep++;
            }
        }

        private void RefreshData()
        {
            // Visibility decides which list to reload, so SwitchStep sets visibility before
            // calling this method.
            if (list_champions.Visible)
            {
                // The previous flag is saved and restored. A call from SwitchStep therefore stays
                // inside its switch, while a filter change raises the flag only for this reset.
                var wasSwitching = _isSwitching;
                _isSwitching = true;
                list_champions.ItemCount = _inventoryBridge.DebugGetAllChampionCount(list_element.SelectedIndex,
                    list_awaken.SelectedIndex);
                // An index of -1 clears the visible selection, and the deselect handler then skips
                // loadout edits because _isSwitching is set.
                list_champions.SelectedIndex = -1;
                _isSwitching = wasSwitching;
            }
            else
            {
                list_levels.ItemCount = _gameplayBridge.DebugGetAllLevelCount();
                // The first level entry is preselected.
                list_levels.SelectedIndex = 0;
            }
        }

        private void SwitchStep()
        {
            _isSwitching = true;
            // Next starts disabled in Champions until a pick is made. It is enabled in Enemies,
            // where an empty list means the default loadout, and in Level.
            btn_next.MouseEnabled = CurrentStep != Step.Champions;
            list_champions.Visible = (CurrentStep != Step.Level);
            list_element.Visible = (CurrentStep != Step.Level);
            list_awaken.Visible = (CurrentStep != Step.Level);

            list_levels.Visible = CurrentStep == Step.Level;

            RefreshData();
            RefreshInstructions();
            // The flag is cleared only after the reloads, so the deselect events they raise are
            // ignored.
            _isSwitching = false;
        }

        private void RefreshInstructions()
        {
            switch (CurrentStep)
            {
                case Step.Champions:
                    tf_instruction.Text = string.Format("Choose up to 12 champions for your team ({0}/12)", _championLoadout.Count.ToString());
                    btn_next.Label = "Pick Champions";
                    break;
                case Step.Enemies:
                    tf_instruction.Text = string.Format("Choose up to 12 enemy champions ({0}/12)", _enemyLoadout.Count.ToString());
                    // With no enemies picked, the button reads "Default loadout", and an empty
                    // enemy list is what gets passed on.
                    if (_enemyLoadout.Count == 0)
                    {
                        btn_next.Label = "Default loadout";
                    }
                    else
                    {
                        btn_next.Label = "Pick enemies";
                    }
                    break;
                case Step.Level:
                    // The "/" placeholder makes LastIndexOf return 0, so levelName is the empty
                    // string until a level is chosen.
                    if (_levelPath == null)
                    {
                        _levelPath = "/";
                    }
                    // The same trimming as SandboxLevelItem uses: "Levels/cave.level" gives
                    // "cave".
                    var levelName = _levelPath.Substring(_levelPath.LastIndexOf("/") + 1).Replace(".level", "");
                    tf_instruction.Text = "Choose a level - " + levelName + " (some level won't support custom enemy loadout)";
                    btn_next.Label = levelName;
                    break;
            }
        }
    }
}
