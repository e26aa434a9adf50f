/*
 * Builds a debug panel that adds gear to the inventory, extending the shared gear filter tab with
 * lists for star tier, level, main stat and sub stats, plus a gear preview body. A select or
 * deselect in any filter list regenerates a fake gear through the inventory bridge and shows it in
 * the preview. The preview's relabelled remove button then sends that previewed gear's fields to
 * the bridge as a custom add, and another button requests ten random gears. Each bridge request
 * opens a named throbber transaction that its callback closes by the same name. The IFastAccess
 * members map numeric tokens to this class's fields and hand deeper levels to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Components;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Menus.Shop.Controls;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Debug.Cheat
{
	public class GearAddTab : AbstractGearTab, IFastAccess
	{
		/// <summary>
		/// The star list gets one item more than this count: index 0 is "All" and indexes 1 to 6
		/// are "Tier 1" to "Tier 6".
		/// </summary>
		const int GEAR_FILTER_TIERS = 6;
		/// <summary>
		/// Six level entries, each standing for its index times 3, so levels 0, 3, 6, 9, 12 and 15.
		/// </summary>
		const int GEAR_FILTER_LEVELS = 6;

		protected SimpleButton btn_addGearTen;
		/// <summary>
		/// Preview body whose GearVO is both the output of each filter change and the source that
		/// TakeBtnTouchEndHandler submits.
		/// </summary>
		ShopGearDetailBody mc_gearDetail;
		ListBase list_gearLevel;
		ListBase list_gearStar;
		ScrollableListBase list_gearMainStat;
		ScrollableListBase list_gearSubStat;
		SimpleButton btn_gearMainStatRandom;
		SimpleButton btn_gearSubStatRandom;

		public GearAddTab()
		{
			Name = "mc_gearAddTab";
		}

		/// <summary>
		/// Each list's X is read from the list created before it, so creation order matters;
		/// list_gearStar reads list_gearRarity, which must already exist, so base.Init runs first.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			btn_addGearTen = new SimpleButton(commonButton.btn_large_blue);
			btn_addGearTen.Name = "btn_addGearTen";
			btn_addGearTen.Label = "Give 10 Gear";
			btn_addGearTen.ScaleX = 0.75f;
			btn_addGearTen.ScaleY = 0.75f;
			btn_addGearTen.X = 50;
			btn_addGearTen.Y = 1050;
			AddChild(btn_addGearTen);

			mc_gearDetail = new ShopGearDetailBody();
			mc_gearDetail.Name = "mc_gearDetail";
			// Places the preview 90 units in from the master's right edge, centred vertically and
			// then raised by 60.
			mc_gearDetail.X = Config.Global.Master.Right - mc_gearDetail.Width - 90;
			mc_gearDetail.Y = Config.Global.Master.Height * 0.5f - mc_gearDetail.Height * 0.5f - 60;
			mc_gearDetail.ScaleX = 1;
			mc_gearDetail.ScaleY = 1;
			// The shop's own buttons are hidden; only the remove button stays, relabelled as the
			// take action.
			mc_gearDetail.ButtonClose.Visible = false;
			mc_gearDetail.ButtonEquip.Visible = false;
			mc_gearDetail.ButtonPowerUp.Visible = false;
			mc_gearDetail.ButtonSell.Visible = false;
			mc_gearDetail.ButtonRemove.Label = "Take it!";
			AddChild(mc_gearDetail);
		
			list_gearStar = new ListBase(typeof(SimpleButton));
			list_gearStar.Name = "list_gearStar";
			list_gearStar.CreateItemFunction = GearStarCreateItemHandler;
			list_gearStar.X = list_gearRarity.X + _posXInterval;
			list_gearStar.Y = 262;
			list_gearStar.ScaleX = _scaleFactor;
			list_gearStar.ScaleY = _scaleFactor;
			AddChild(list_gearStar);

			list_gearLevel = new ListBase(typeof(SimpleButton));
			list_gearLevel.Name = "list_gearLevel";
			list_gearLevel.CreateItemFunction = GearLevelCreateItemHandler;
			list_gearLevel.X = list_gearStar.X + _posXInterval;
			list_gearLevel.Y = 318;
			list_gearLevel.ScaleX = _scaleFactor;
			list_gearLevel.ScaleY = _scaleFactor;
			list_gearLevel.DeselectWhenSelected = true;
			AddChild(list_gearLevel);

			// One 250 by 1250 viewport is shared by both scrollable stat lists.
			Rectangle gearFilteringViewPort = new Rectangle(0, 0, 250, 1250);

			list_gearMainStat = new ScrollableListBase(ListStrategies.VERTICAL, typeof(SimpleButton), gearFilteringViewPort); 
			list_gearMainStat.Name = "list_gearMainStat";
			list_gearMainStat.CreateItemFunction = GearStatCreateItemHandler;
			list_gearMainStat.X = list_gearLevel.X + _posXInterval;
			list_gearMainStat.Y = 318;
			list_gearMainStat.ScaleX = _scaleFactor * 0.9f;
			list_gearMainStat.ScaleY = _scaleFactor * 0.9f;
			list_gearMainStat.DeselectWhenSelected = true;
			list_gearMainStat.AddMask();
			AddChild(list_gearMainStat);

			list_gearSubStat = new ScrollableListBase(ListStrategies.VERTICAL, typeof(SimpleButton), gearFilteringViewPort);
			list_gearSubStat.Name = "list_gearSubStat";
			list_gearSubStat.CreateItemFunction = GearStatCreateItemHandler;
			list_gearSubStat.X = list_gearMainStat.X + _posXInterval;
			list_gearSubStat.Y = 318;
			list_gearSubStat.ScaleX = _scaleFactor * 0.9f;
			list_gearSubStat.ScaleY = _scaleFactor * 0.9f;
			list_gearSubStat.MaxSelectableItems = 5;
			list_gearSubStat.DeselectWhenSelected = true;
			list_gearSubStat.AddMask();
			AddChild(list_gearSubStat);

			btn_gearMainStatRandom = new SimpleButton(commonButton.btn_small);
			btn_gearMainStatRandom.Name = "btn_gearMainStatRandom";
			btn_gearMainStatRandom.ScaleX = _scaleFactor * 0.9f;
			btn_gearMainStatRandom.ScaleY = _scaleFactor * 0.9f;
			// Each Random button takes the same X as the stat list it resets and sits above it at
			// Y 262.
			btn_gearMainStatRandom.X = list_gearLevel.X + _posXInterval;
			btn_gearMainStatRandom.Y = 262;
			btn_gearMainStatRandom.Label = "Random";
			AddChild(btn_gearMainStatRandom);

			btn_gearSubStatRandom = new SimpleButton(commonButton.btn_small);
			btn_gearSubStatRandom.Name = "btn_gearSubStatRandom";
			btn_gearSubStatRandom.ScaleX = _scaleFactor * 0.9f;
			btn_gearSubStatRandom.ScaleY = _scaleFactor * 0.9f;
			btn_gearSubStatRandom.X = list_gearMainStat.X + _posXInterval;
			btn_gearSubStatRandom.Y = 262;
			btn_gearSubStatRandom.Label = "Random";
			AddChild(btn_gearSubStatRandom);

			// Item counts are set after CreateItemFunction is assigned, so the handlers exist when
			// items are built. The 25 stat items are GearStatsType values 0 to 24 by index.
			list_gearStar.ItemCount = GEAR_FILTER_TIERS + 1;
			list_gearLevel.ItemCount = GEAR_FILTER_LEVELS;
			list_gearMainStat.ItemCount = 25;
			list_gearSubStat.ItemCount = 25;

			// Defaults are level index 0 (level 0) and star index 1 (Tier 1), so "All" is not
			// picked at start.
			list_gearLevel.SelectedIndex = 0;
			list_gearStar.SelectedIndex = 1;
		}

		protected override void Destroy()
		{
			mc_content.RemoveAllChildren();
			base.Destroy();
		}

		/// <summary>
		/// All four filter lists share one select and one deselect handler, so any change in them
		/// reaches FilterItemSelectHandler or FilterItemDeselectHandler; UnregisterEventListeners
		/// must mirror this list exactly.
		/// </summary>
		protected override void RegisterEventListeners()
		{
			base.RegisterEventListeners();

			btn_addGearTen.TouchEnd += AddGearTenTouchEndHandler;
			mc_gearDetail.ButtonRemove.TouchEnd += TakeBtnTouchEndHandler;

			list_gearLevel.ItemSelect += FilterItemSelectHandler;
			list_gearLevel.ItemDeselect += FilterItemDeselectHandler;
			list_gearMainStat.ItemSelect += FilterItemSelectHandler;
			list_gearMainStat.ItemDeselect += FilterItemDeselectHandler;
			list_gearSubStat.ItemSelect += FilterItemSelectHandler;
			list_gearSubStat.ItemDeselect += FilterItemDeselectHandler;
			list_gearStar.ItemSelect += FilterItemSelectHandler;
			list_gearStar.ItemDeselect += FilterItemDeselectHandler;

			btn_gearMainStatRandom.TouchEnd += GearMainStatRandomTouchEndHandler;
			btn_gearSubStatRandom.TouchEnd += GearSubStatRandomTouchEndHandler;
		}

		protected override void UnregisterEventListeners()
		{
			base.UnregisterEventListeners();

			btn_addGearTen.TouchEnd -= AddGearTenTouchEndHandler;
			mc_gearDetail.ButtonRemove.TouchEnd -= TakeBtnTouchEndHandler;

			list_gearLevel.ItemSelect -= FilterItemSelectHandler;
			list_gearLevel.ItemDeselect -= FilterItemDeselectHandler;
			list_gearMainStat.ItemSelect -= FilterItemSelectHandler;
			list_gearMainStat.ItemDeselect -= FilterItemDeselectHandler;
			list_gearSubStat.ItemSelect -= FilterItemSelectHandler;
			list_gearSubStat.ItemDeselect -= FilterItemDeselectHandler;
			list_gearStar.ItemSelect -= FilterItemSelectHandler;
			list_gearStar.ItemDeselect -= FilterItemDeselectHandler;

			btn_gearMainStatRandom.TouchEnd -= GearMainStatRandomTouchEndHandler;
			btn_gearSubStatRandom.TouchEnd -= GearSubStatRandomTouchEndHandler;
		}

		/// <summary>
		/// The spacing is added once rather than per row: with a 40-unit button, index 2 lands at 2
		/// * 40 + 5 = 85, so the items sit edge to edge after a 5-unit offset.
		/// </summary>
		DisplayObject GearStarCreateItemHandler(int itemIndex, object[] args)
		{
			SimpleButton item = new SimpleButton(commonButton.btn_small);
			uint itemSpacing = 5;
			item.Name = "item_" + itemIndex;

			if (itemIndex == 0)
			{
				item.Label = "All";
			}
			else
			{
				item.Label = "Tier " + itemIndex;
			}

			item.Y = itemIndex * item.Height + itemSpacing;

			return item;
		}

		void GearMainStatRandomTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			list_gearMainStat.SelectedIndex = -1; // use to indicate random
		}

		void GearSubStatRandomTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			list_gearSubStat.SelectedIndex = -1;
		}

		/// <summary>
		/// Index 0 is labelled "Level0" with no space; other indexes show index times 3, so index 5
		/// reads "Level 15".
		/// </summary>
		DisplayObject GearLevelCreateItemHandler(int itemIndex, object[] args)
		{
			SimpleButton item = new SimpleButton(commonButton.btn_small);
			uint itemSpacing = 5;
			item.Name = "item_" + itemIndex;

			if (itemIndex == 0)
			{
				item.Label = "Level" + 0;
			}
			else
			{
				item.Label = "Level " + (itemIndex*3);
			}

			item.Y = itemIndex * item.Height + itemSpacing;

			return item;
		}

		void AddGearTenTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The transaction name must match the one ended in OnTenGearsAdded, or the throbber
			// stays open.
			Root.GetControl<Throbber>().TransactionBegin("CheatAddTenGearsTransaction", null, true);
			_inventoryBridge.DebugAddRandomGears(10, OnTenGearsAdded);
		}

		/// <summary>
		/// Only closes the throbber; the response is not read.
		/// </summary>
		private void OnTenGearsAdded(UserInterfaceRequestResponse obj)
		{
			Root.GetControl<Throbber>().TransactionEnd("CheatAddTenGearsTransaction");
		}

		/// <summary>
		/// Submits the previewed gear as it is, so whatever set, slot, rarity, star and stats were
		/// last generated are what is requested.
		/// </summary>
		void TakeBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			var vo = mc_gearDetail.GearVO;

			int? filterLevel;
			// DeselectWhenSelected lets the level list end with no selection; then null is sent,
			// otherwise SelectedIndex times 3, so index 4 sends 12.
			if (list_gearLevel.SelectedIndexes.Length != 0)
				filterLevel = (list_gearLevel.SelectedIndex) * 3;
			else
				filterLevel = null;

			Root.GetControl<Throbber>().
				TransactionBegin("CheatAddGearTransaction", null, true);

			_inventoryBridge.DebugAddCustomGear(vo.GearSetType, vo.SlotIndex, vo.RarityType, vo.Star, 
				filterLevel, mc_gearDetail.GearVO.MainStats, mc_gearDetail.GearVO.SubStats, OnGearAdded);
		}

		void OnGearAdded(UserInterfaceRequestResponse obj)
		{
			Root.GetControl<Throbber>().TransactionEnd("CheatAddGearTransaction");
		}

		/// <summary>
		/// The label is the enum name cut at its first underscore, and the item index doubles as
		/// the GearStatsType value.
		/// </summary>
		DisplayObject GearStatCreateItemHandler(int itemIndex, object[] args)
		{
			SimpleButton item = new SimpleButton(commonButton.btn_small);
			uint itemSpacing = 5;
			item.Name = "item_" + itemIndex;
			item.Label = ((GearStatsType) itemIndex).ToString().Split('_')[0];
			item.Y = itemIndex * item.Height + itemSpacing;
			return item;
		}

		/// <summary>
		/// The base handler runs first, then the preview is rebuilt from the current selection in
		/// every list.
		/// </summary>
		protected override void FilterItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			base.FilterItemSelectHandler(sender, e);

			mc_gearDetail.Visible = true;
			mc_gearDetail.ButtonRemove.Label = "Take it!";

			// Preview level is 0 for the first entry, otherwise index*3; for example, index 2
			// gives 6.
			int level = list_gearLevel.SelectedIndex == 0 ? 0 : ((list_gearLevel.SelectedIndex) *3);
			// No main-stat selection becomes null, not stat 0.
			var mainStat = (list_gearMainStat.SelectedIndex == Ixtarex.Engine.UI.Controls.ListView.INVALID_INDEX) ?
				(GearStatsType?) null : (GearStatsType) list_gearMainStat.SelectedIndex;
			// Every selected sub-stat index is cast to GearStatsType, up to the five the list
			// allows.
			var subStat = list_gearSubStat.SelectedIndexes.Select(x => (GearStatsType) x).ToList();
			// Set, slot and rarity lists carry an "All" entry at index 0, so each index is lowered
			// by one and clamped at 0: rarity index 3 gives type 2 and index 0 also gives 0. The
			// star index is lowered without clamping, so Tier 1 at index 1 passes 0.
			mc_gearDetail.GearVO = _inventoryBridge.DebugGenerateFakeGear(
				(GearSetData.Type)Math.Max(0, list_gearSet.SelectedIndex - 1),
				Math.Max(0, list_gearSlot.SelectedIndex - 1), 
				(Rarity.Type)Math.Max(0, list_gearRarity.SelectedIndex - 1),
				list_gearStar.SelectedIndex - 1,
				level,
				mainStat, subStat);
		}

		/// <summary>
		/// Resets level and star, moves set, slot and rarity off index 0 while keeping any other
		/// choice, then hides every "All" entry so a concrete value is chosen for each.
		/// </summary>
		public override void RefreshData()
		{
			base.RefreshData();

			list_gearLevel.SelectedIndex = 0;
			list_gearStar.SelectedIndex = 1;
			list_gearSet.SelectedIndex = list_gearSet.SelectedIndex == 0 ? 1 : list_gearSet.SelectedIndex;
			list_gearSlot.SelectedIndex = list_gearSlot.SelectedIndex == 0 ? 1 : list_gearSlot.SelectedIndex;
			list_gearRarity.SelectedIndex = list_gearRarity.SelectedIndex == 0 ? 1 : list_gearRarity.SelectedIndex;

			list_gearSet.GetItemByDataIndex(0).Visible = false;
			list_gearSlot.GetItemByDataIndex(0).Visible = false;
			list_gearRarity.GetItemByDataIndex(0).Visible = false;
			list_gearStar.GetItemByDataIndex(0).Visible = false;
		}

		/// <summary>
		/// At a level other than 0 the call is passed to the base member with the level lowered by
		/// one; at level 0 tokens 1 to 8 follow the field declaration order, any other token throws
		/// FastAccessException, and a value of the wrong type fails its cast.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value) { if (level != 0) { base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value); } else { switch (token) {
			case 1: btn_addGearTen = (SimpleButton) value; break;
			case 2: mc_gearDetail = (ShopGearDetailBody) value; break;
			case 3: list_gearLevel = (ListBase) value; break;
			case 4: list_gearStar = (ListBase) value; break;
			case 5: list_gearMainStat = (ScrollableListBase) value; break;
			case 6: list_gearSubStat = (ScrollableListBase) value; break;
			case 7: btn_gearMainStatRandom = (SimpleButton) value; break;
			case 8: btn_gearSubStatRandom = (SimpleButton) value; break;
			default: throw new FastAccessException(token);
		} } }

		/// <summary>
		/// Read side of SetFastValue with the same token numbering and the same handling of level
		/// and unknown tokens.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0) return base.__n7e112281d370f3d69a0cd4d1(token, level - 1); else switch (token) {
			case 1: return btn_addGearTen;
			case 2: return mc_gearDetail;
			case 3: return list_gearLevel;
			case 4: return list_gearStar;
			case 5: return list_gearMainStat;
			case 6: return list_gearSubStat;
			case 7: return btn_gearMainStatRandom;
			case 8: return btn_gearSubStatRandom;
			default: throw new FastAccessException(token);
		}
	}

		/// <summary>
		/// Built on the first call to cwx and reused after that; it maps each field of this class
		/// to its token.
		/// </summary>
		static Dictionary<FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// Synchronized on a static method locks on the type, so two threads cannot both build the
		/// map.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static int cwx(FastTokenKey fastTokenKey, int level) {
			if (__FastAccessMap == null) __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey,int>(8) {
			{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.GearAddTab", "btn_addGearTen"), 1},
			{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.GearAddTab", "mc_gearDetail"), 2},
			{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.GearAddTab", "list_gearLevel"), 3},
			{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.GearAddTab", "list_gearStar"), 4},
			{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.GearAddTab", "list_gearMainStat"), 5},
			{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.GearAddTab", "list_gearSubStat"), 6},
			{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.GearAddTab", "btn_gearMainStatRandom"), 7},
			{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.Cheat.GearAddTab", "btn_gearSubStatRandom"), 8}};
			int result;
			// A key found here gets the level packed into bits 24 and up, so list_gearStar at
			// level 2 gives 4 | (2 << 24) = 33554436; a missing key goes to AbstractGearTab.cwb
			// with the level raised by one.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out result)) result = AbstractGearTab.cwb(fastTokenKey, level + 1); else result |= level << 24;
			return result;
			}
		}
	}
