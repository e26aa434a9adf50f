/*
 * Shows a team loadout as a row or column of champion portraits, backed by the Champions list in
 * which each index is a slot and null means empty. Add, remove and load calls write a champion
 * into Champions and into the portrait at the same index, then invoke ItemDataMethod so an outside
 * callback can restyle that portrait. Type chooses fixed positions and scales for the first
 * portraits. For player teams, lock images are drawn over slots at indexes 1 to 3 that lie beyond
 * ItemCount, and tapping one raises EmptyItemTap. The list's ItemData event is handled only while
 * the control is on stage.
 */
namespace UserInterface.Controls.TeamLoadoutList
{
    using System;
    using System.Collections.Generic;
    using Bridges.PlayerProfile.VO;
    using CommonMisc;
    using Components;
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Controls.List;
    using static Ixtarex.Engine.UI.Controls.ListView;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Util;
    using Menus.TeamSelection.Controls;
    using ChampionPortraitItem = UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem;
    using MovieClip = Ixtarex.Engine.UI.Flash.Display.MovieClip;
    using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;

    public class TeamLoadoutList : DragDropList
    {
        /// <summary>
        /// Read in three places: RefreshItemsLayout picks the layout from it, DrawLocks draws locks
        /// only for PlayerTeam, and ItemDataHandler hides the Moba icon for NPCTeam.
        /// </summary>
        protected LoadoutTypes _type;
        
        public event ItemTapDelegate EmptyItemTap;

        /// <summary>
        /// Hides the base property. The setter changes the base count first, so the new portraits
        /// exist before they are positioned and before locks are measured against them.
        /// </summary>
        public int ItemCount
        {
            get { return base.ItemCount;}
            set
            {
                base.ItemCount = value;
                RefreshItemsLayout();
                DrawLocks();
            }
        }

        /// <summary>
        /// Only the layout is refreshed here; locks are redrawn only when ItemCount is set.
        /// </summary>
        public LoadoutTypes Type
        {
            get { return _type; }
            set
            {
                _type = value;
                RefreshItemsLayout();
            }
        }

        private int _teamBattleRating;
        /// <summary>
        /// The getter recomputes the total from Champions on every read, so any value given to the
        /// setter lasts only until the next read. For example, ratings 100, empty, 250 read back as
        /// 350.
        /// </summary>
        public int TeamBattleRating
        {
            get
            {
                RecountTeamBattleRating();
                return _teamBattleRating;
            }
            set { _teamBattleRating = value; }
        }

        /// <summary>
        /// Slot-aligned: Champions[i] belongs to portrait i. After SetLoadout this is the caller's
        /// own list object, so later adds, removes and padding change the caller's list as well.
        /// </summary>
        public List<ChampionVO> Champions { get; protected set; }

        public bool ShowDebugName { get; set; }


        /// <summary>
        /// Called after each slot update. It runs with the list's original sender when the ItemData
        /// event fires, and with this control as sender from SetLoadout, AddChampionAt and
        /// RemoveChampion.
        /// </summary>
        public ItemDataDelegate ItemDataMethod {get; set;}

        //----------------------------------
        
        #region Lifecycle Methods

        public TeamLoadoutList() : this(null) {}

        /// <summary>
        /// A null itemType makes ItemCreationHandler build plain ChampionPortraitItem instances.
        /// </summary>
        public TeamLoadoutList(Type itemType) : base(itemType)
        {
            InitMembers();
        }
        
        /// <summary>
        /// The order matters. CreateItemFunction and the Champions list must exist before ItemCount
        /// = 5 creates portraits, and mc_locks must exist because that setter runs DrawLocks, which
        /// adds lock images to it.
        /// </summary>
        protected virtual void InitMembers()
        {
            CreateItemFunction = ItemCreationHandler;

            AddedToStage += AddedToStageHandler;
            
            ResetChampionList();
            mc_locks = new Sprite { Name = "mc_locks" };
            // Inserted at child index 0, so it sits beneath children added later.
            AddChildAt(mc_locks, 0);

            ItemCount = 5;
            
            // Portrait 0 is enlarged, then the layout runs again. The Guildwar layouts later
            // overwrite this scale.
            DisplayObject item = GetItem(0);
            item.ScaleX = item.ScaleY = 1.25f;
            RefreshItemsLayout();
        }

        /// <summary>
        /// Clear empties whatever list was held before it is replaced, including a list handed in
        /// through SetLoadout. The new list has five empty slots.
        /// </summary>
        public virtual void ResetChampionList()
        {
            if(Champions != null) Champions.Clear();
            
            Champions = new List<ChampionVO>
            {
                null,
                null,
                null,
                null,
                null
            };
        }
        
        protected virtual void AddedToStageHandler(object sender, EventArgs e)
        {
            // Runs once per addition. ItemData is subscribed only while the control is on stage.
            AddedToStage -= AddedToStageHandler;

            RemovedFromStage += RemovedFromStageHandler;
            ItemData += ItemDataHandler;
        }

        /// <summary>
        /// Mirrors AddedToStageHandler: it drops the ItemData subscription and re-arms the add
        /// handler. Between them, each stage entry adds ItemDataHandler once and each exit removes
        /// it.
        /// </summary>
        protected virtual void RemovedFromStageHandler(object sender, EventArgs e)
        {
            RemovedFromStage -= RemovedFromStageHandler;
            
            ItemData -= ItemDataHandler;
            AddedToStage += AddedToStageHandler;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// ClearChampions first empties every slot of the previous list and its portraits. The
        /// given list is then padded with nulls up to capacity; for example, three champions with
        /// capacity 5 become Count 5 with slots 3 and 4 empty. A list longer than capacity is kept
        /// as it is. Only non-null entries are pushed to portraits, because the empty ones were
        /// already blanked.
        /// </summary>
        public virtual void SetLoadout(List<ChampionVO> loadout, int capacity = 5)
        {
            ClearChampions();
            TeamBattleRating = 0;
            
            Champions = loadout;
            for (int i = Champions.Count; i < capacity; i++)
            {
                Champions.Add(null);
            }
            
            for (int i = 0; i < Champions.Count; i++)
            {
                if (Champions[i] != null)
                {
                    ChampionPortraitItem slot = GetItem(i);
                    if (slot != null) // in certain rendering order could be nulls
                    {
                        slot.ChampionVO = Champions[i];

                        ListViewItemEventArgs args = new ListViewItemEventArgs(i);
                        args.DisplayItem = slot;
                        ItemDataMethod?.Invoke(this, args);

                    }
                }
            }
            
        }

        #endregion
        
        #region Manipulations

        /// <summary>
        /// Fills first empty slot first.
        /// No overflow checks!
        /// </summary>
        /// <returns>Index of added item</returns>
        public int AddChampion(ChampionVO champion)
        {
            // Returns the first empty index, or -1 when no slot is null. It can also return -1
            // when AddChampionAt cannot find a portrait for that slot.
            for (int i = 0; i < Champions.Count; i++)
            {
                if (Champions[i] == null)
                {
                    return AddChampionAt(champion,i);
                }
            }

            return -1;
        }

        /// <summary>
        /// The list entry is written before the portrait is looked up. If GetItem returns null,
        /// Champions still holds the champion but -1 is returned and no callback runs.
        /// </summary>
        public int AddChampionAt(ChampionVO champion,int index)
        {
            if (Champions.Count <= index) return -1;
            Champions[index] = champion;
            ChampionPortraitItem slot = GetItem(index);
            if (slot == null) return -1;
            slot.ChampionVO = champion;
            
            ListViewItemEventArgs args = new ListViewItemEventArgs(index);
            args.DisplayItem = slot;
            ItemDataMethod?.Invoke(this, args);

            return index;
        }

        /// <summary>
        /// Returns the champion that was in the slot, which is null for an already empty slot. It
        /// also returns null when the index is out of range or the portrait is missing, and in
        /// those cases Champions is left unchanged.
        /// </summary>
        public ChampionVO RemoveChampion(int index)
        {
            if(index <0 || index >= Champions.Count) return null;
            
            var championVO = Champions[index];
            
            ChampionPortraitItem grid = GetItem(index);
            if (grid == null) return null;
            grid.ChampionVO = null;
            Champions[index] = null;
            
            ListViewItemEventArgs args = new ListViewItemEventArgs(index);
            args.DisplayItem = grid;
            ItemDataMethod?.Invoke(this, args);
            
            return championVO;
        }

        /// <summary>
        /// Matches by UniqueID, so an equal champion from another instance is found too. When
        /// nothing matches, the index is -1, the inner call does nothing, and -1 is returned.
        /// </summary>
        public int RemoveChampion(ChampionVO champion)
        {
            var index = Champions.FindIndex(cell => cell != null && cell.UniqueID == champion.UniqueID);
            RemoveChampion(index);
            return index;
        }

        /// <summary>
        /// Keeps Count unchanged; each slot is set to null and its portrait is notified through
        /// ItemDataMethod.
        /// </summary>
        public void ClearChampions()
        {
            for (int i = 0; i < Champions.Count; i++)
            {
                RemoveChampion(i);
            }
        }
        
        /// <summary>
        /// Converts a slot index into a position among filled slots by subtracting the empty slots
        /// before it. Example: with [A, null, B, null, C], index 4 gives 4 - 2 = 2. Out-of-range
        /// input gives -1.
        /// </summary>
        public int GetActiveIndex(int index)
        {
            if (index < 0 || index >= Champions.Count)  return  -1;
            var activeID = index;
            for (int i = 0; i < index; i++)
            {
                if (Champions[i] == null)
                {
                    activeID--;
                }
            }
            
            return activeID;
        }

        /// <summary>
        /// Has ItemCount entries in display order; an entry is null wherever GetItem returns null.
        /// </summary>
        public List<ChampionPortraitItem> GetAllItems()
        {
            List<ChampionPortraitItem> items = new List<ChampionPortraitItem>();
            
            for (int i = 0; i < ItemCount; i++)
            {
                ChampionPortraitItem portrait = GetItem(i);
                items.Add(portrait);
            }

            return items;
        }

        /// <summary>
        /// Team selection portraits get the IsLeader flag and other portraits show the leader skill
        /// icon; every other slot is cleared. An index outside 0..ItemCount-1 clears all of them.
        /// </summary>
        public void SetLeader(int index)
        {
            for (int i = 0; i < ItemCount; i++)
            {
                ChampionPortraitItem portrait = GetItem(i);
                if(portrait != null)
                    if (portrait is TeamSelectionChampionPortrait)
                        (portrait as TeamSelectionChampionPortrait).IsLeader = i == index;
                    else
                        portrait.ShowLeaderSkillIcon = i == index;
            }
        }
        #endregion

        #region Supporting methods and handlers

        /// <summary>
        /// The `as` cast yields null if ItemType does not derive from ChampionPortraitItem. The
        /// name "item_" plus the index lets each portrait be found by position.
        /// </summary>
        protected virtual DisplayObject ItemCreationHandler(int itemIndex, params object[] args)
        {
            ChampionPortraitItem item;
            if (ItemType != null)
                item = SuperActivator.CreateInstance(ItemType) as ChampionPortraitItem;
            else
                item = new ChampionPortraitItem(); 
            
            item.Name = "item_" + itemIndex;
            return item;
        }

        /// <summary>
        /// Refills a portrait when the list asks for its data. Indexes at or past Champions.Count
        /// show empty. The event is then forwarded unchanged to ItemDataMethod.
        /// </summary>
        private void ItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ChampionPortraitItem item = e.DisplayItem as ChampionPortraitItem;
            
            item.ChampionVO = e.ItemIndex < Champions.Count
                ? Champions[e.ItemIndex]
                : null;

            item.SfxTouchEnd = "";
            
            if (_type == LoadoutTypes.NPCTeam)
            {
                item.MobaIconVisible = false;
            }
            
            item.ShowDebugName = ShowDebugName;
            
            ItemDataMethod?.Invoke(sender, e);
        }
        
        #endregion

        #region Locks Drawing

        /// <summary>
        /// Container for the lock images; it is shown only in the PlayerTeam layout.
        /// </summary>
        protected Sprite mc_locks;

        /// <summary>
        /// Holds the locks currently drawn, so a redraw can unhook their tap handlers and remove
        /// them first.
        /// </summary>
        private readonly List<LockedSlot> _locks = new List<LockedSlot>();

        /// <summary>
        /// Locks cover slots 1 to 3 that are not in use; slots 0 and 4 are never locked. Example:
        /// itemCount 3 draws a lock only at index 3, while itemCount 1 draws locks at indexes 1, 2
        /// and 3.
        /// </summary>
        protected virtual void DrawLocks()
        {
            if(_type != LoadoutTypes.PlayerTeam) return;

            foreach (LockedSlot old in _locks)
            {
                old.TouchTap -= OnEmptyItemTap;
                mc_locks.RemoveChild(old);
            }
            _locks.Clear();
            
            if (itemCount < 2)
            {
                DrawLock(1);
            }

            if (itemCount < 3)
            {
                DrawLock(2);
            }
            
            if (itemCount < 4)
            {
                DrawLock(3);
            }
        }

        /// <summary>
        /// Centers a lock image at 0.75 scale over the portrait, using the portrait's bounds
        /// measured in this control's coordinates. Example: a bounds center of (60, 110) with a
        /// lock 90 wide and 80 high puts the lock at (15, 70). Nothing is drawn when the portrait
        /// is missing.
        /// </summary>
        protected void DrawLock(int itemIndex)
        {
            DisplayObject grid = GetItem(itemIndex);
            if(grid == null) return;

            LockedSlot locked = new LockedSlot(UserInterface.Assets.uiHeroPortrait.portrait_locked);
            locked.ScaleX = 0.75f;
            locked.ScaleY = 0.75f;
            mc_locks.AddChild(locked);
            _locks.Add(locked);
            var gridBounds = grid.GetBounds(this);
            
            locked.X = gridBounds.Center.X - locked.Width * 0.5f;
            locked.Y = gridBounds.Center.Y - locked.Height * 0.5f;
            
            locked.ItemIndex = itemIndex;
            
            locked.TouchTap += OnEmptyItemTap;
        }

        /// <summary>
        /// CurrentTarget is the LockedSlot that carries the handler. The slot's index is passed on,
        /// with the lock image itself as DisplayItem rather than a portrait.
        /// </summary>
        private void OnEmptyItemTap(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            LockedSlot lockedSlot = touchEvent.CurrentTarget as LockedSlot;

            ListViewItemEventArgs e = new ListViewItemEventArgs(lockedSlot.ItemIndex);
            e.DisplayItem = lockedSlot;
            EmptyItemTap?.Invoke(this, e);
        }

        /// <summary>
        /// A lock image that remembers which slot it covers.
        /// </summary>
        private class LockedSlot : BitmapBase
        {
            public int ItemIndex;
            public LockedSlot(string img) : base (img){}
        }            
        #endregion

        #region Specific Layout Stuff

        /// <summary>
        /// Positions and scales are fixed per type, and only the first three to five portraits are
        /// placed. mc_locks is visible only for PlayerTeam.
        /// </summary>
        protected virtual void RefreshItemsLayout()
        {
            switch (_type)
            {
                // The leader sits at (260, 230), to the right of a column at x 0. With five items
                // the column steps 220 in y from -100 to 560; otherwise slots 1 to 3 step 225 from
                // 0.
                case LoadoutTypes.PlayerTeam:
                    ChampionPortraitItem item = GetItem(0);
                    item.X = 260;
                    item.Y = 230;
                    item.IsMainSelected = true;

                    if (ItemCount == 5)
                    {
                        DisplayObject item2 = GetItem(1);
                        item2.X = 0;
                        item2.Y = -100;
                        DisplayObject item3 = GetItem(2);
                        item3.X = 0;
                        item3.Y = 120;
                        DisplayObject item4 = GetItem(3);
                        item4.X = 0;
                        item4.Y = 340;
                        DisplayObject item5 = GetItem(4);
                        item5.X = 0;
                        item5.Y = 560;
                    }
                    else
                    {
                        DisplayObject item2 = GetItem(1);
                        item2.X = 0;
                        item2.Y = 0;
                        DisplayObject item3 = GetItem(2);
                        item3.X = 0;
                        item3.Y = 225;
                        DisplayObject item4 = GetItem(3);
                        item4.X = 0;
                        item4.Y = 450;                   
                    }
                    
                    if (mc_locks != null) mc_locks.Visible = true;
                    break;

                // A mirror of the player layout: the leader is on the left at x 0 and the column
                // is at x 245.
                case LoadoutTypes.NPCTeam:
                    ChampionPortraitItem item_npc1 = GetItem(0);
                    item_npc1.X = 0;
                    item_npc1.Y = 230;
                    item_npc1.IsMainSelected = true;
                    
                    DisplayObject item2_npc = GetItem(1);
                    item2_npc.X = 245;
                    item2_npc.Y = 0;
                    DisplayObject item3_npc = GetItem(2);
                    item3_npc.X = 245;
                    item3_npc.Y = 225;
                    DisplayObject item4_npc = GetItem(3);
                    item4_npc.X = 245;
                    item4_npc.Y = 450;   
                    
                    if (mc_locks != null) mc_locks.Visible = false;
                    break;
                 
                // A single row at 0.8 scale, spaced 200 apart; this is the only Guildwar layout
                // that marks portrait 0 as main.
                case LoadoutTypes.GuildwarDefense:
                    ChampionPortraitItem item_gw = GetItem(0);
                    item_gw.X = 0;
                    item_gw.Y = 0;
                    item_gw.ScaleX = item_gw.ScaleY = 0.8f;
                    item_gw.IsMainSelected = true;
                    
                    DisplayObject item2_gw = GetItem(1);
                    item2_gw.X = 200;
                    item2_gw.Y =0;
                    item2_gw.ScaleX = item2_gw.ScaleY = 0.8f;
                    DisplayObject item3_gw = GetItem(2);
                    item3_gw.X = 400;
                    item3_gw.Y = 0;
                    item3_gw.ScaleX = item3_gw.ScaleY = 0.8f;
                    
                    if (mc_locks != null) mc_locks.Visible = false;
                    break;  
                 
                // A row at 0.85 scale spaced 175 apart, with no main portrait.
                case LoadoutTypes.GuildwarAttack:
                    ChampionPortraitItem item_gw_a1 = GetItem(0);
                    item_gw_a1.X = 0;
                    item_gw_a1.Y = 0;
                    item_gw_a1.ScaleX = item_gw_a1.ScaleY = 0.85f;
                    item_gw_a1.IsMainSelected = false;
                    
                    DisplayObject item2_gw_a = GetItem(1);
                    item2_gw_a.X = 175;
                    item2_gw_a.Y =0;
                    item2_gw_a.ScaleX = item2_gw_a.ScaleY = 0.85f;
                    DisplayObject item3_gw_a = GetItem(2);
                    item3_gw_a.X = 350;
                    item3_gw_a.Y = 0;
                    item3_gw_a.ScaleX = item3_gw_a.ScaleY = 0.85f;
                    
                    if (mc_locks != null) mc_locks.Visible = false;
                    break;

                case LoadoutTypes.GuildwarResult:
                    ChampionPortraitItem item_gw_r = GetItem(0);
                    item_gw_r.X = 0;
                    item_gw_r.Y = 0;
                    item_gw_r.ScaleX = item_gw_r.ScaleY = 0.8f;
                    item_gw_r.IsMainSelected = false;
                    
                    DisplayObject item2_gw_r = GetItem(1);
                    item2_gw_r.X = 175;
                    item2_gw_r.Y =0;
                    item2_gw_r.ScaleX = item2_gw_r.ScaleY = 0.8f;
                    DisplayObject item3_gw_r = GetItem(2);
                    item3_gw_r.X = 350;
                    item3_gw_r.Y = 0;
                    item3_gw_r.ScaleX = item3_gw_r.ScaleY = 0.8f;
                         
                    if (mc_locks != null) mc_locks.Visible = false;
                    break;

                // Slot 0 at the top, slots 1 and 2 to its left and right at x -230 and x 230, and
                // slot 3 below.
                default:
                    ChampionPortraitItem item1_dummie = GetItem(0);
                    item1_dummie.X = 9;
                    item1_dummie.Y = -98;
                    item1_dummie.IsMainSelected = false;
                 
                    DisplayObject item2_dummie = GetItem(1);
                    item2_dummie.X = -230;
                    item2_dummie.Y = 0;
                    DisplayObject item3_dummie = GetItem(2);
                    item3_dummie.X = 230;
                    item3_dummie.Y = 0; 
                    DisplayObject item4_dummie = GetItem(3);
                    item4_dummie.X = 0;
                    item4_dummie.Y = 140;   
                         
                    if (mc_locks != null) mc_locks.Visible = false;
                    break;
            }
        }

        /// Returns ChampionPortraitItem by [index].
        /// [index] - portrait index placed by|in container.
        public ChampionPortraitItem GetItem(int index)
        {
            // The index is a position among the holder's children, so display order decides which
            // portrait is returned. The result is null when the index is out of range or the child
            // is not a ChampionPortraitItem.
            if (IsIndexOutOfRange(index)) return null;

            return holder.GetChildAt(index) as ChampionPortraitItem;
        }
        #endregion

        #region Team Stats

        /// <summary>
        /// Sums BattleRating over the non-empty slots; with no champions the total is 0.
        /// </summary>
        private void RecountTeamBattleRating()
        {
            _teamBattleRating = 0;
            for (int i = 0; i < Champions.Count; i++)
            {
                if (Champions[i] != null)
                {
                    _teamBattleRating += Champions[i].BattleRating;
                }
            }
        }

        /// <summary>
        /// Runs the same scan as AddChampion without adding anything; it returns -1 when every slot
        /// is filled.
        /// </summary>
        public int GetFirstEmptySlot()
        {
            for (int i = 0; i < Champions.Count; i++)
            {
                if (Champions[i] == null)
                {
                    return i;
                }
            }

            return -1;
        }
        #endregion
    }
}
