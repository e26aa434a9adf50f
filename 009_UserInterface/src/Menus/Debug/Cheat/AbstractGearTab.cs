namespace UserInterface.Menus.Debug.Cheat
{
  using System;
  using Game;
  using Ixtarex.Aspects;
  using Ixtarex.Engine.UI.Controls;
  using Ixtarex.Engine.UI.Flash.Display;
  using Ixtarex.Engine.UI.Flash.Geom;
  using SimpleButton = UserInterface.Controls.CommonButtons.SimpleButton;

  using UserInterface.Assets;
  using UserInterface.Bridges.PlayerProfile;
  using UserInterface.Bridges.PlayerProfile.VO;
  using UserInterface.Components;
  using UserInterface.Utilities;

  /// <summary>
  /// Base debug tab with three filter lists for gear set, slot and rarity, laid out left to right.
  /// In each list, index 0 means "All" and index N maps to enum value N-1.
  /// </summary>
  public abstract class AbstractGearTab : ContainerBase
  {
    protected float _scaleFactor = 0.65f;
    protected float _posXInterval = 165;
    protected InventoryBridge _inventoryBridge;
    
    protected GearVO _targetGear;
    
    protected ScrollableListBase list_gearSet;
    protected ListBase list_gearSlot;
    protected ListBase list_gearRarity;
    readonly object list_gearSubStat;

    protected override void Init()
    {
      base.Init();
      _inventoryBridge = Root.GetBridge<InventoryBridge>();

      // The mask is in the list's unscaled space. At a scale of 0.65, its 1140 height shows about
      // 741 pixels on screen.
      var gearSetMask = new Rectangle(0, 0, 250, 1140); 
      list_gearSet = new ScrollableListBase(
        ListStrategies.HORIZONTAL,
        typeof(SimpleButton),
        gearSetMask, null,
        mouseWheelKineticsCoefficient: 1,
        touchKineticsCoefficient: 0.1f,
        easeCoefficient: 0.75f);
      list_gearSet.Name = "list_gearSet";
      list_gearSet.CreateItemFunction = GearSetCreateItemHandler;
      list_gearSet.X = 58;
      list_gearSet.Y = 262;
      list_gearSet.ScaleX = _scaleFactor;
      list_gearSet.ScaleY = _scaleFactor;
      list_gearSet.AddMask();
      AddChild(list_gearSet);

      list_gearSlot = new ListBase(typeof(SimpleButton));
      list_gearSlot.Name = "list_gearSlot";
      list_gearSlot.CreateItemFunction = GearSlotCreateItemHandler;
      // Each column sits _posXInterval to the right of the previous one: 58, 223, 388.
      list_gearSlot.X = list_gearSet.X + _posXInterval;
      list_gearSlot.Y = 262;
      list_gearSlot.ScaleX = _scaleFactor;
      list_gearSlot.ScaleY = _scaleFactor;
      base.AddChild(list_gearSlot);

      list_gearRarity = new ListBase(typeof(SimpleButton));
      list_gearRarity.Name = "list_gearRarity";
      list_gearRarity.CreateItemFunction = GearRarityCreateItemHandler;
      list_gearRarity.X = list_gearSlot.X + _posXInterval;
      list_gearRarity.Y = 262;
      list_gearRarity.ScaleX = _scaleFactor;
      list_gearRarity.ScaleY = _scaleFactor;
      base.AddChild(list_gearRarity);

      // Each count is one "All" entry plus the enum values shown. For example, 6 rarity items
      // means "All" plus Rarity.Type values 0 to 4. Keep these counts in step with the enums, or
      // the labels will show raw numbers.
      list_gearSet.ItemCount = 22;
      list_gearSlot.ItemCount = 7;
      list_gearRarity.ItemCount = 6;

      // Index 1 is the first real enum value, so every filter starts on a specific value rather
      // than "All".
      list_gearSlot.SelectedIndex = 1;
      list_gearSet.SelectedIndex = 1;
      list_gearRarity.SelectedIndex = 1;
    }

    protected override void RegisterEventListeners()
    {
      base.RegisterEventListeners();
      list_gearSet.ItemSelect += FilterItemSelectHandler;
      list_gearSet.ItemDeselect += FilterItemDeselectHandler;
      list_gearSlot.ItemSelect += FilterItemSelectHandler;
      list_gearSlot.ItemDeselect += FilterItemDeselectHandler;
      list_gearRarity.ItemSelect += FilterItemSelectHandler;
      list_gearRarity.ItemDeselect += FilterItemDeselectHandler;
    }

    protected override void UnregisterEventListeners()
    {
      base.UnregisterEventListeners();
      list_gearSet.ItemSelect -= FilterItemSelectHandler;
      list_gearSet.ItemDeselect -= FilterItemDeselectHandler;
      list_gearSlot.ItemSelect -= FilterItemSelectHandler;
      list_gearSlot.ItemDeselect -= FilterItemDeselectHandler;
      list_gearRarity.ItemSelect -= FilterItemSelectHandler;
      list_gearRarity.ItemDeselect -= FilterItemDeselectHandler;
    }

    protected virtual void FilterItemSelectHandler(object sender, ListViewItemEventArgs e)
    {
      // The selected filter is marked with a red tint. Deselect resets it to the identity
      // transform.
      Colorize.Tint(e.DisplayItem as SimpleButton, 0xff0033, 20);
    }

    protected virtual void FilterItemDeselectHandler(object sender, ListViewItemEventArgs e)
    {
      var btn = e.DisplayItem as SimpleButton;
      if (btn != null)
      {
        btn.ColorTransform = ColorTransform.Identity;
      }
    }

    //------------------ LIST GEARSET ------------------

    DisplayObject GearSetCreateItemHandler(int itemIndex, Object[] args)
    {
      const int SPACE = 5;
      var view = new SimpleButton(commonButton.btn_small);
      view.Name = "item_" + itemIndex;

      if (itemIndex == 0)
      {
        view.Label = "All";
      }
      else
      {
        // The local is named rarity, but this cast is to GearSetData.Type and uses the same offset
        // of one.
        var rarity = (GearSetData.Type)(itemIndex-1);
        view.Label = rarity.ToString();
      }
      // Items are stacked vertically even though the list strategy is HORIZONTAL. The 5-pixel gap
      // is added once, not per item, so item 2 sits at 2*height+5.
      view.Y = itemIndex * view.Height + SPACE;

      return view;
    }

    //------------------ LIST GEARSLOT ------------------

    DisplayObject GearSlotCreateItemHandler(int itemIndex, Object[] args)
    {
      const int SPACE = 5;
      var view = new SimpleButton(commonButton.btn_small);
      view.Name = "item_" + itemIndex;

      if (itemIndex == 0)
      {
        view.Label = "All";
      }
      else
      {
        // Slots have no enum, so the label uses the 1-based index directly.
        view.Label = "Slot" + itemIndex;
      }
      view.Y = itemIndex * view.Height + SPACE;

      return view;
    }

    //------------------ LIST GEARRARITY ------------------

    DisplayObject GearRarityCreateItemHandler(int itemIndex, Object[] args)
    {
      const int SPACE = 5;
      var view = new SimpleButton(commonButton.btn_small);
      view.Name = "item_" + itemIndex;

      if (itemIndex == 0)
      {
        view.Label = "All";
      }
      else
      {
        var rarity = (Rarity.Type)(itemIndex-1);
        view.Label = rarity.ToString();
      }
      view.Y = itemIndex * view.Height + SPACE;

      return view;
    }

    /// <summary>
    /// Hooks for subclasses. Both are empty by default.
    /// </summary>
    public virtual void RefreshDisplay()
    {
    }

    public virtual void RefreshData()
    {
    }
  }
}
