using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls.List;

namespace Ixtarex.Engine.UI.Controls
{
    /// <summary>
    /// Reuses holder children by position: child i always shows data index i, and children past
    /// ItemCount are hidden rather than removed.
    /// </summary>
    public class ListView : ContainerControl, IList
    {
        public delegate DisplayObject CreateItemDelegate(int itemIndex, params object[] args);

        /// <summary>
        /// Returned by SelectedIndex when no index is selected
        /// </summary>
        public static readonly int INVALID_INDEX = Int32.MinValue;

        protected int itemCount = 0;

        /// <summary>
        /// Used by the list to create items. 
        /// If not specified, the itemType must be given to the constructor.
        /// </summary>
        public CreateItemDelegate CreateItemFunction = null;

        /// <summary>
        /// List indexes touched by the user
        /// </summary>
        public List<int> selectedIndexes = new List<int>();
        protected List<int> deselectedIndexes = new List<int>();
        /// <summary>
        /// Where displayed items will be stored
        /// </summary>
        protected Sprite holder = null;

        #region Constructor & Initializer
        public ListView(Type itemType)
        {
            this.ItemType = itemType;
            this.MaxSelectableItems = 1;
            this.Init();
        }

        protected virtual void Init()
        {
            this.holder = new Sprite();
            this.holder.Name = "holder";
            AddChild(holder);

            CreateItemFunction = new CreateItemDelegate(DefaultCreateItemFunction);
        }
        #endregion

        #region IList Methods

        public virtual DisplayObject DefaultCreateItemFunction(int itemIndex, params object[] args)
        {
            Type itemType = DefaultGetItemType(itemIndex);
            // This checks ItemType while the instance is built from DefaultGetItemType, so an
            // override of that method still returns null when ItemType is null.
            if (ItemType == null)
                return null;
            return (DisplayObject)Activator.CreateInstance(itemType, args);
        }

        public virtual Type DefaultGetItemType(int itemIndex)
        {
            return ItemType;
        }

        /// <summary>
        /// Adds item index to list using the set delegate to create the item.
        /// Used when needed to display new items.
        /// </summary>
        /// <param name="dataIndex"></param>
        protected virtual DisplayObject AddDisplayItem(int dataIndex)
        {
            // Called with only the index, so args is empty and the item type needs a parameterless
            // constructor.
            DisplayObject displayObject = CreateItemFunction(dataIndex);

            if (displayObject == null)
                return null;

            ListViewItemEventArgs eventArgs = new ListViewItemEventArgs(dataIndex);
            eventArgs.DisplayItem = displayObject;

            ItemCreated?.Invoke(this, eventArgs);

            if (displayObject is InteractiveObject)
            {
                InteractiveObject iObject = (InteractiveObject)displayObject;
                // Removing before adding keeps each handler attached once even if the delegate
                // hands back an object already wired.
                iObject.TouchEnd -= new TouchEventHandler(OnItemTouchEnd);
                iObject.TouchTap -= new TouchEventHandler(OnItemTap);
                iObject.TouchHold -= new TouchEventHandler(OnItemHold);
                iObject.TouchEnd += new TouchEventHandler(OnItemTouchEnd);
                iObject.TouchTap += new TouchEventHandler(OnItemTap);
                iObject.TouchHold += new TouchEventHandler(OnItemHold);
            }
            // Items are appended to holder, so their child index matches the data index only when
            // they are created in order.
            if (displayObject.Parent != holder)
            {
                holder.AddChild(displayObject);
            }
            return displayObject;
        }

        /// <summary>
        /// Every release on an item goes through the selection rules (unless its tap picks it), so a
        /// tap can both select and raise ItemTap.
        /// </summary>
        protected void OnItemTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            InteractiveObject iObject = (InteractiveObject)touchEvent.CurrentTarget;
            int itemIndex = GetItemIndex(iObject);

            ListViewItemEventArgs eventArgs = new ListViewItemEventArgs(itemIndex);
            eventArgs.DisplayItem = iObject;

            ItemTouchEnd?.Invoke(this, eventArgs);

            if (!SelectsOnTap)
                AddSelectedIndex(itemIndex);
        }

        /// <summary>
        /// When true, the touch's tap rather than its end picks the item (after ItemTap).
        /// </summary>
        protected virtual bool SelectsOnTap => false;

        protected void OnItemTap(object sender, TouchEventArgs touchEvent)
        {
            InteractiveObject iObject = (InteractiveObject)touchEvent.CurrentTarget;
            int itemIndex = GetItemIndex(iObject);
            ListViewItemEventArgs eventArgs = new ListViewItemEventArgs(itemIndex);
            eventArgs.DisplayItem = iObject;
   
            ItemTap?.Invoke(this, eventArgs);

            if (SelectsOnTap)
                AddSelectedIndex(itemIndex);
        }

        protected void OnItemHold(object sender, TouchEventArgs touchEvent)
        {
            InteractiveObject iObject = (InteractiveObject)touchEvent.CurrentTarget;
            ListViewItemEventArgs eventArgs = new ListViewItemEventArgs(GetItemIndex(iObject));
            eventArgs.DisplayItem = iObject;
            
            ItemHold?.Invoke(this, eventArgs);
        }

        /// <summary>Empties the list: no item is left, none selected.</summary>
        public void ClearAllItems()
        {
            SelectedIndexes = new int[0];
            ItemCount = 0;
        }

        public int ItemCount
        {
            get
            {
                return itemCount;
            }
            set
            {
                itemCount = value;
                OnItemCountSet();
            }
        }
        /// <summary>
        /// Called when "itemCount" is set. 
        /// Calls "DisplayList()" and dispatches CountSetEvent
        /// </summary>
        public event EventHandler ItemCountSet;
        protected void OnItemCountSet()
        {
            ItemCountSet?.Invoke(this, new EventArgs());
            DisplayList();
        }
        public event ItemCreatedDelegate ItemCreated;
        public event ItemDisposedDelegate ItemDisposed;
        /// <summary>
        /// Sets data to be diplayed on items
        /// </summary>
        public event ItemDataDelegate ItemData;
        /// <summary>
        /// Touch contact with items.
        /// </summary>
        public event ItemHoldDelegate ItemHold;
        public event ItemSelectDelegate ItemSelect;

        public event ItemDeselectDelegate ItemDeselect;

        /// <summary>
        /// Called when a user releases the finger from an item (doesn't make any checks for selection policies 
        /// (MaxSelectableItems=0, DeselectWhenSelected, etc.)
        /// </summary>
        public event ItemTapDelegate ItemTap;
        public event ItemTapDelegate ItemTouchEnd;

        #region Selection Indexes
        public int[] SelectedIndexes
        {
            set
            {
                SetSelectedIndexes(value);
            }
            get
            {
                int[] selectedIndexesArray = selectedIndexes.ToArray();

                return selectedIndexesArray;
            }
        }

        public int SelectedIndex
        {
            get
            {
                if (selectedIndexes.Count > 0)
                {
                    return selectedIndexes[0];
                }
                else
                    return INVALID_INDEX;
            }
            // Setting a negative index, INVALID_INDEX included, just clears the selection.
            set
            {
                SetSelectedIndexes(new int[] { value });
            }
        }

        /// <summary>
        /// Ignores selections beyond MaxSelectableItems and negative indexes.
        /// Defaults to INVALID_INDEX when calling the get method and there are no selected indexes.
        /// </summary>
        /// <param name="indexes"></param>
        protected void SetSelectedIndexes(int[] indexes)
        {
            while(selectedIndexes.Count>0)
            {
                int selectedIndex = selectedIndexes[0];
                selectedIndexes.RemoveAt(0);
                DeselectItemAt(selectedIndex);
            }

            for (int i = 0; i < indexes.Length; i++)
            {
                // The limit checks position in the input array, so with max 2 and input {-1, 4, 7}
                // only 4 is kept and 7 is dropped.
                if (i < MaxSelectableItems && indexes[i] >= 0)
                {
                    int selectableIndex = indexes[i];
                    selectedIndexes.Add(selectableIndex);
                    SelectItemAt(selectableIndex);
                }
            }
        }
        /// <summary>
        /// Max number of indexes that can be selected at any given time
        /// </summary>
        public int MaxSelectableItems { get; set; } = 1;
        /// <summary>
        /// If true will deselect the oldest selection when setting new selections that exceed the "MaxSelectableItems"
        /// </summary>
        public bool DeselectOldest { get; set; } = true;
        public bool DeselectWhenSelected { get; set; } = false;

        /// <summary>
        /// Does nothing when MaxSelectableItems is 0 or less. A second touch deselects only with
        /// DeselectWhenSelected; when full and DeselectOldest is off, the new index is ignored.
        /// </summary>
        protected void AddSelectedIndex(int index)
        {
            if (MaxSelectableItems <= 0)
                return;

            if (selectedIndexes.Contains(index) && DeselectWhenSelected)
            {
                selectedIndexes.Remove(index);
                DeselectItemAt(index);
                return;
            }

            if (!selectedIndexes.Contains(index))
            {
                if (selectedIndexes.Count < MaxSelectableItems)
                {
                    selectedIndexes.Add(index);
                    SelectItemAt(index);
                    return;
                }
                else if (DeselectOldest)
                {
                    // selectedIndexes keeps insertion order, so entry 0 is the oldest selection.
                    int oldestIndex = selectedIndexes[0];
                    selectedIndexes.Remove(oldestIndex);
                    DeselectItemAt(oldestIndex);

                    selectedIndexes.Add(index);
                    SelectItemAt(index);
                }
            }
        }

        protected void DeselectItemAt(int index)
        {
            ListViewItemEventArgs eventArgs = new ListViewItemEventArgs(index);
            eventArgs.DisplayItem = GetItemByDataIndex(index);

            ItemDeselect?.Invoke(this, eventArgs);
        }

        protected void SelectItemAt(int index)
        {
            ListViewItemEventArgs eventArgs = new ListViewItemEventArgs(index);
            eventArgs.DisplayItem = GetItemByDataIndex(index);

            ItemSelect?.Invoke(this, eventArgs);
        }
        #endregion

        public Type ItemType {get; private set;}
        #endregion

        /// <summary>
        /// Main function, displays all indexes and hides leftovers
        /// </summary>
        public virtual void DisplayList()
        {
            DisplayObject displayObject;

            for (int i = 0; i < itemCount; i++)
            {
                if (holder.NumChildren > i)
                    displayObject = holder.GetChildAt(i);
                else
                    displayObject = AddDisplayItem(i);

                if (displayObject == null)
                    break;

                ListViewItemEventArgs eventArgs = new ListViewItemEventArgs(i);
                eventArgs.DisplayItem = displayObject;

                ItemData?.Invoke(this, eventArgs);

                displayObject.Visible = true;
            }

            for (int i = itemCount; i < holder.NumChildren; i++)
            {
                displayObject = holder.GetChildAt(i);
                displayObject.Visible = false;
            }
        }
        
        /// <summary>
        /// The data index is the child position in holder, so any other child added to holder
        /// shifts the indexes.
        /// </summary>
        public virtual int GetItemIndex(DisplayObject item)
        {
            return holder.GetChildIndex(item);
        }

        public virtual DisplayObject GetItemByDataIndex(int index)
        {
            if (IsIndexOutOfRange(index))
                return null;
            else
                return holder.GetChildAt(index);
        }

        /// <summary>
        /// Valid indexes are 0 through Children.Length - 1; anything outside gives a null
        /// DisplayItem in select and deselect events.
        /// </summary>
        protected bool IsIndexOutOfRange(int index)
        {
            return index < 0 || !(index < holder.Children.Length);
        }
    }
}
