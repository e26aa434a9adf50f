/*
 * Builds a debug pop-up for a resource tower on the multiplayer map, and lets the player recall or
 * close it. The constructor lays out a fixed 1500 by 800 panel with placeholder texts, a four-slot
 * team list, a recall button and a close button. The caller sets Data and Root and then calls
 * Init, which rewrites the title and resource texts from the tower's type and level, caches the
 * inventory bridge, wires both buttons and fills the team list. Recall asks for confirmation
 * through GenericAlert, and only a Confirm answer raises Recall. Both Confirm and Close detach the
 * handlers, drop the bridge and remove the pop-up from its parent.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Debug.Menus.MultiplayerMap.Controls;
using UserInterface.Debug.Menus.MultiplayerMap.Controls.VO;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Debug.Menus.MultiplayerMap.Controls
{
    [FastAccess]
    internal class MultiplayerMapTowerRecallPopUp : Sprite
    {
        public MultiplayerMapTowerRecallPopUp()
        {
            // The panel is 1500 wide so the title below, at X=10 with width 1480, leaves a 10 px
            // margin on each side (10 + 1480 + 10 = 1500).
            this._background = Draw.DrawRectangle(1500f, 800f, 0u, null);
            this._background.Name = "background";
            this.AddChild(this._background);
            this._titleText = new TextBase();
            this._titleText.Name = "titleText";
            this._titleText.X = 10f;
            this._titleText.Y = 10f;
            this._titleText.Width = 1480f;
            this._titleText.Height = 200f;
            this._titleText.FontSize = 60;
            this._titleText.Align = TextFormatAlign.CENTER;
            this._titleText.VAlign = TextFormatVAlign.CENTER;
            // Value lines use 16777215 and their label lines use 13421772, so each label and the
            // value under it differ in colour.
            this._titleText.TextColor = 16777215u;
            // Init replaces this title. The suggested type and time texts keep their constructor
            // values, because no code here changes them.
            this._titleText.Text = "GOLD TOWER LVL 1";
            this.AddChild(this._titleText);
            this._bestResultText = new TextBase();
            this._bestResultText.Name = "bestResultText";
            // The right column starts at X=850 and is 573 wide, so it ends at 1423, just left of
            // the close button at 1425. Each label has its value 50 px below it (130/180, 240/290,
            // 350/400).
            this._bestResultText.X = 850f;
            this._bestResultText.Y = 130f;
            this._bestResultText.Width = 573f;
            this._bestResultText.Height = 200f;
            this._bestResultText.FontSize = 35;
            this._bestResultText.Align = TextFormatAlign.CENTER;
            this._bestResultText.VAlign = TextFormatVAlign.CENTER;
            this._bestResultText.TextColor = 13421772u;
            this._bestResultText.Text = "Best Result";
            this.AddChild(this._bestResultText);
            this._suggestedTypeText = new TextBase();
            this._suggestedTypeText.Name = "suggestedTypeText";
            this._suggestedTypeText.X = 850f;
            this._suggestedTypeText.Y = 180f;
            this._suggestedTypeText.Width = 573f;
            this._suggestedTypeText.Height = 200f;
            this._suggestedTypeText.FontSize = 40;
            this._suggestedTypeText.Align = TextFormatAlign.CENTER;
            this._suggestedTypeText.VAlign = TextFormatVAlign.CENTER;
            this._suggestedTypeText.TextColor = 16777215u;
            this._suggestedTypeText.Text = "Fire / Assassin";
            this.AddChild(this._suggestedTypeText);
            this._collectionTimeText = new TextBase();
            this._collectionTimeText.Name = "collectionTimeText";
            this._collectionTimeText.X = 850f;
            this._collectionTimeText.Y = 240f;
            this._collectionTimeText.Width = 573f;
            this._collectionTimeText.Height = 200f;
            this._collectionTimeText.FontSize = 35;
            this._collectionTimeText.Align = TextFormatAlign.CENTER;
            this._collectionTimeText.VAlign = TextFormatVAlign.CENTER;
            this._collectionTimeText.TextColor = 13421772u;
            this._collectionTimeText.Text = "Collection Time Left";
            this.AddChild(this._collectionTimeText);
            this._amountTimeText = new TextBase();
            this._amountTimeText.Name = "amountTimeText";
            this._amountTimeText.X = 850f;
            this._amountTimeText.Y = 290f;
            this._amountTimeText.Width = 573f;
            this._amountTimeText.Height = 200f;
            this._amountTimeText.FontSize = 40;
            this._amountTimeText.Align = TextFormatAlign.CENTER;
            this._amountTimeText.VAlign = TextFormatVAlign.CENTER;
            this._amountTimeText.TextColor = 16777215u;
            this._amountTimeText.Text = "8h 30m";
            this.AddChild(this._amountTimeText);
            this._resourceCollectedText = new TextBase();
            this._resourceCollectedText.Name = "resourceCollectedText";
            this._resourceCollectedText.X = 850f;
            this._resourceCollectedText.Y = 350f;
            this._resourceCollectedText.Width = 573f;
            this._resourceCollectedText.Height = 200f;
            this._resourceCollectedText.FontSize = 35;
            this._resourceCollectedText.Align = TextFormatAlign.CENTER;
            this._resourceCollectedText.VAlign = TextFormatVAlign.CENTER;
            this._resourceCollectedText.TextColor = 13421772u;
            this._resourceCollectedText.Text = "Resource Collected";
            this.AddChild(this._resourceCollectedText);
            this._amountResourceText = new TextBase();
            this._amountResourceText.Name = "amountResourceText";
            this._amountResourceText.X = 850f;
            this._amountResourceText.Y = 400f;
            this._amountResourceText.Width = 573f;
            this._amountResourceText.Height = 200f;
            this._amountResourceText.FontSize = 40;
            this._amountResourceText.Align = TextFormatAlign.CENTER;
            this._amountResourceText.VAlign = TextFormatVAlign.CENTER;
            this._amountResourceText.TextColor = 16777215u;
            this._amountResourceText.Text = "12000 Experience";
            this.AddChild(this._amountResourceText);
            this._yourTeamText = new TextBase();
            this._yourTeamText.Name = "yourTeamText";
            // X=166 with width 500 puts this heading over the team list's area on the left half of
            // the panel.
            this._yourTeamText.X = 166f;
            this._yourTeamText.Y = 120f;
            this._yourTeamText.Width = 500f;
            this._yourTeamText.Height = 200f;
            this._yourTeamText.FontSize = 45;
            this._yourTeamText.Align = TextFormatAlign.CENTER;
            this._yourTeamText.VAlign = TextFormatVAlign.CENTER;
            this._yourTeamText.TextColor = 16777215u;
            this._yourTeamText.Text = "YOUR TEAM";
            this.AddChild(this._yourTeamText);
            this._selectedTeam = new TeamLoadoutList();
            this._selectedTeam.Name = "selectedTeam";
            this._selectedTeam.X = 420f;
            this._selectedTeam.Y = 484f;
            // The inner assignment sets ScaleY and yields 1.10, so both axes get the same scale.
            this._selectedTeam.ScaleX = (this._selectedTeam.ScaleY = 1.10f);
            this.AddChild(this._selectedTeam);

            // The button takes the right column's 573 width and sits below the last value line at
            // 400.
            this._recallButton = new PlaceholderButton(573f, 200f, 0xD36300u, 52, false);
            this._recallButton.Name = "recallButton";
            this._recallButton.X = 850f;
            this._recallButton.Y = 530f;
            this._recallButton.Label = "Recall";
            this.AddChild(this._recallButton);

            this._closeButton = new CloseButton();
            this._closeButton.Name = "closeButton";
            this._closeButton.X = 1425f;
            this._closeButton.Y = 70f;
            this.AddChild(this._closeButton);
        }

        /// <summary>
        /// Raised only after the player confirms in the alert. The sender is this pop-up and the
        /// arguments are a built tap, not the player's real touch.
        /// </summary>
        public event MultiplayerMapTowerRecallPopUp.MultiplayerMapRecallTroups Recall;

        /// <summary>
        /// Must be set before Init, which reads type, level and ChampionIdList from it. A null
        /// value makes Init throw a NullReferenceException.
        /// </summary>
        public MultiplayerMapResourceTowerVO Data
        {
            get
            {
                return this._data;
            }
            set
            {
                this._data = value;
            }
        }

        /// <summary>
        /// Must be set before Init and before the recall button is touched, since both resolve
        /// services through it.
        /// </summary>
        public RootManager Root
        {
            get
            {
                return this._root;
            }
            set
            {
                this._root = value;
            }
        }

        /// <summary>
        /// The type comparison is exact and case-sensitive. Any type other than "gem" or "gold",
        /// including null, falls to the experience branch. For example, type "gold" at level 3
        /// gives "GOLD TOWER LVL 3" and "1200 gold". The amounts are fixed strings, not taken from
        /// Data.
        /// </summary>
        public void Init()
        {
            if (this.Data.type == "gem")
            {
                this._titleText.Text = "GEM TOWER LVL " + this.Data.level.ToString();
                this._amountResourceText.Text = "30 gems";
            }
            else if (this.Data.type == "gold")
            {
                this._titleText.Text = "GOLD TOWER LVL " + this.Data.level.ToString();
                this._amountResourceText.Text = "1200 gold";
            }
            else
            {
                this._titleText.Text = "EXPERIENCE TOWER LVL " + this.Data.level.ToString();
                this._amountResourceText.Text = "12000 Exp points";
            }
            // Cached for the champion lookups here and in TeamItemDataHandler. Both teardown paths
            // set it back to null.
            this._inventoryBridge = this._root.GetBridge<InventoryBridge>();
            this._recallButton.TouchEnd += OnRecallTouched;
            // Sets the list to four slots before any champion is added, which matches the four
            // index checks below.
            this._selectedTeam.ItemCount = 4;
            this._closeButton.TouchEnd += OnCloseTouched;
            // ChampionIdList may hold fewer than four ids; only the ids present are added. Ids
            // beyond the fourth are never shown.
            if (this._data.ChampionIdList.Count > 0)
                this._selectedTeam.AddChampion(this._inventoryBridge.GetChampionFromUniqueID(this._data.ChampionIdList[0]));
            if (this._data.ChampionIdList.Count > 1)
                this._selectedTeam.AddChampion(this._inventoryBridge.GetChampionFromUniqueID(this._data.ChampionIdList[1]));
            if (this._data.ChampionIdList.Count > 2)
                this._selectedTeam.AddChampion(this._inventoryBridge.GetChampionFromUniqueID(this._data.ChampionIdList[2]));
            if (this._data.ChampionIdList.Count > 3)
                this._selectedTeam.AddChampion(this._inventoryBridge.GetChampionFromUniqueID(this._data.ChampionIdList[3]));
        }

        /// <summary>
        /// The pop-up stays open and wired while the alert is shown. The answer arrives in
        /// RecallConfirmationHandler.
        /// </summary>
        private void OnRecallTouched(object sender, TouchEventArgs touchEvent)
        {
            _root.GetControl<GenericAlert>().Alert("Are you sure you want to recall your team?", string.Empty, "Yes", "No", RecallConfirmationHandler, true, false, null, null, true);
        }

        private void RecallConfirmationHandler(object sender, PopUpAnswer args)
        {
            // Any answer other than Confirm leaves everything as it is, so the player can press
            // Recall again.
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                // Both handlers are detached first, so no further touch on either button reaches
                // this pop-up while it is torn down.
                this._closeButton.TouchEnd -= OnCloseTouched;
                this._recallButton.TouchEnd -= OnRecallTouched;
                this._inventoryBridge = null;
                // Copying the event to a local before the null check means the invocation uses the
                // same subscriber list that was tested.
                MultiplayerMapRecallTroups recall = this.Recall;
                if (recall != null)
                {
                    // Subscribers get a tap event with both vectors at their default of zero.
                    recall(this, new TouchEventArgs(TouchEventArgs.TouchType.TOUCH_TAP, true, true, 0, false, default(Vector2), default(Vector2)));
                }
                // Removal comes last, after subscribers have run. Parent must still be set here,
                // or this line throws.
                this.Parent.RemoveChild(this);
            }
        }

        /// <summary>
        /// Fills one list slot by index. A slot at or past the id count is marked empty, and any
        /// other slot gets the champion looked up by its id. For example, with two ids and four
        /// slots, indices 0 and 1 show champions and 2 and 3 are empty. It needs _inventoryBridge,
        /// which is non-null only between Init and teardown.
        /// </summary>
        private void TeamItemDataHandler(object sender, ListViewItemEventArgs listEvent)
        {
            // The cast throws InvalidCastException if the list's display item is not a
            // ChampionPortraitItem.
            ChampionPortraitItem championPortraitItem = (ChampionPortraitItem)listEvent.DisplayItem;
            if (listEvent.ItemIndex >= this._data.ChampionIdList.Count)
            {
                championPortraitItem.IsEmpty = true;
                return;
            }
            championPortraitItem.IsEmpty = false;
            championPortraitItem.ChampionVO = this._inventoryBridge.GetChampionFromUniqueID(this._data.ChampionIdList[listEvent.ItemIndex]);
        }

        /// <summary>
        /// Does the same teardown as a confirmed recall but does not raise Recall, so closing never
        /// recalls the team.
        /// </summary>
        private void OnCloseTouched(object sender, TouchEventArgs touchEvent)
        {
            this._closeButton.TouchEnd -= OnCloseTouched;
            this._recallButton.TouchEnd -= OnRecallTouched;
            this._inventoryBridge = null;
            this.Parent.RemoveChild(this);
        }

        private TextBase _amountTimeText;

        private Sprite _background;

        private TextBase _bestResultText;

        private CloseButton _closeButton;

        private TextBase _collectionTimeText;

        private TeamLoadoutList _selectedTeam;

        private PlaceholderButton _recallButton;

        private TextBase _suggestedTypeText;

        private TextBase _titleText;

        /// <summary>
        /// Read both directly and through Data. Both names refer to this same field.
        /// </summary>
        private MultiplayerMapResourceTowerVO _data;

        private RootManager _root;

        /// <summary>
        /// Null before Init and after either teardown path.
        /// </summary>
        private InventoryBridge _inventoryBridge;

        private TextBase _resourceCollectedText;

        private TextBase _amountResourceText;

        private TextBase _yourTeamText;

        /// <summary>
        /// Matches the (sender, TouchEventArgs) shape of the button handlers, so a touch-style
        /// argument can be passed straight through.
        /// </summary>
        public delegate void MultiplayerMapRecallTroups(object sender, TouchEventArgs recallEvent);
    }
}
