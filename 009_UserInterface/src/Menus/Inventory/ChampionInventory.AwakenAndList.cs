/*
 * Drives a champion inventory menu. It fills and reacts to the list views for gear inventory,
 * gear-set types, awakening materials, ratings and strengths. It runs the awaken flow:
 * AwakenTouchEndHandler asks for confirmation, AwakenConfirmHandler starts the request and
 * AwakenCallbackHandler handles the reply. It also reloads the champion list, picks a champion,
 * switches the champion list between grid and strip layouts, and pushes the selected champion into
 * every tab. All of these share Champions, Filter, SelectedChampionUniqueID, SelectedChampion and
 * IsDataUpToDate. The order matters: SelectedChampionUniqueID must be set before
 * RefreshChampionData, which resolves SelectedChampion from it that the row handlers then read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.Threading;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GearItem;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.StarComponent;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Gacha.Controls;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.PowerUp;
using GenericAlert = UserInterface.Controls.GenericAlert.GenericAlert;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;
using GenericAlertEventHandler = UserInterface.Controls.GenericAlert.PopUpAnswerHandler;
using GenericAlertEvent = UserInterface.Controls.GenericAlert;

namespace UserInterface.Menus.Inventory
{
	public partial class ChampionInventory : MenuBase, IFastAccess
	{

		#region Event Handlers

		/// <summary>
		/// Fills one gear inventory row from the bridge's sorted list under the current GearFilter.
		/// Rows at or past the filtered count get a null GearVO. ShowRedDot is written only while a
		/// gear-set slot is selected, otherwise the row keeps its earlier value. The dot needs the
		/// same slot index, set type and main stat type, with a strictly higher value. Example:
		/// selected slot holds Attack 120; an item with Attack 150 gets the dot, one with Attack
		/// 120 does not.
		/// </summary>
		private void GearInventoryItemDataHandler( object sender, ListViewItemEventArgs e )
		{
			var wItem = ( GearFullInfoItem )e.DisplayItem;
			// Selection is written before the count check so rows beyond the filtered count also
			// get their selection state.
			wItem.IsSelected = mc_gearTab.ListGearInventory.SelectedIndex == e.ItemIndex;
			wItem.SfxTouchEnd = null;
			
			// The count is taken with the same filter as the sorted lookup, so ItemIndex stays
			// inside that list.
			if( _inventoryBridge.GetGearInventoryCount( mc_gearTab.GearFilter ) > e.ItemIndex )
			{
				wItem.GearVO = _inventoryBridge.GetGearFromSortedList( e.ItemIndex, mc_gearTab.GearFilter );
				wItem.IsSelected = mc_gearTab.ListGearInventory.SelectedIndex == e.ItemIndex;
				if( mc_gearTab.ListGearSet.SelectedIndex >= 0 )
				{
					var wSelectedItem = mc_gearTab.ListGearSet.GetItemByDataIndex( mc_gearTab.ListGearSet.SelectedIndex ) as GearSlotItem;
					wItem.ShowRedDot = wSelectedItem != null && wSelectedItem.GearVO != null &&
					                   wSelectedItem.GearVO.SlotIndex == wItem.GearVO.SlotIndex &&
					                   wItem.GearVO.GearSetType == wSelectedItem.GearVO.GearSetType &&
					                   ( wItem.GearVO.MainStats.Type == wSelectedItem.GearVO.MainStats.Type &&
					                     wItem.GearVO.MainStats.Value > wSelectedItem.GearVO.MainStats.Value );
				}
			}
			else
			{
				wItem.GearVO = null;
			}
		}

		/// <summary>
		/// Only plays sounds and hides the detail panel; the selection flag itself is changed by
		/// the select and deselect handlers. Tapping a row that is already selected hides the gear
		/// detail panel. Otherwise the select sound plays only while IsDataUpToDate is true.
		/// </summary>
		private void GearInventoryItemTapHandler( object sender, ListViewItemEventArgs e )
		{
			if( ( ( GearItem )e.DisplayItem ).IsSelected )
			{
				mc_gearTab.UIInventoryGear.Hide();
				Root.GetBridge<SoundBridge>().PlaySFX( "sfx_ui_item_deselect" );
			}
			else if( IsDataUpToDate )
			{
				Root.GetBridge<SoundBridge>().PlaySFX( "sfx_ui_item_select" );
			}
		}

		/// <summary>
		/// Marks the row selected, then redraws the selected-gear display even when the display
		/// item is null.
		/// </summary>
		private void GearInventoryItemSelectHandler( object sender, ListViewItemEventArgs e )
		{
			var wItem = ( GearItem )e.DisplayItem;
			if( wItem != null )
			{
				wItem.IsSelected = true;
			}

			RefreshSelectedGearDisplay();
		}

		/// <summary>
		/// With nothing selected, the sell button stops taking touches.
		/// </summary>
		private void GearInventoryItemDeselectHandler( object sender, ListViewItemEventArgs e )
		{
			var wItem = ( GearItem )e.DisplayItem;
			if( wItem != null )
			{
				wItem.IsSelected = false;
			}

			mc_gearTab.ButtonSell.MouseEnabled = false;
		}

		/// <summary>
		/// ItemIndex is cast straight to GearSetData.Type, so the row order follows the enum's
		/// values. Amount counts gear of that type in the currently selected gear-set slot, using a
		/// fresh GearFilter built with the arguments shown.
		/// </summary>
		private void GearTypesItemDataHandler( object sender, ListViewItemEventArgs e )
		{
			var wItem = e.DisplayItem as GearTypeItem;
			wItem.GearType = ( GearSetData.Type )e.ItemIndex;
			wItem.HasNewItems = false;
			wItem.SfxTouchEnd = null;
			wItem.Amount = _inventoryBridge.GetGearInventoryCount( 
				new GearFilter( false, -1, -1, new List<int> { mc_gearTab.ListGearSet.SelectedIndex }, wItem.GearType, null, true ) 
				);
			
		}

		/// <summary>
		/// Applies the tapped type to the shared filter, hides the filter panel and rebuilds the
		/// gear list.
		/// </summary>
		void GearTypesItemTapHandler( object sender, ListViewItemEventArgs e )
		{
			mc_gearTab.GearFilter.GearSetType = ( GearSetData.Type )e.ItemIndex;
			mc_gearTab.DisplayFilters( false );
			RefreshGearData( hardRefresh: true );
		}

		/// <summary>
		/// Toggles the filter panel. When the panel is open at the time of the tap, which closes
		/// it, the set-type filter goes back to NONE first, so closing also clears the type choice.
		/// The gear list is rebuilt in both cases.
		/// </summary>
		private void GearFilterTouchEndHandler( object sender, TouchEventArgs touchEvent )
		{
			if( mc_gearTab.ShowFilters )
			{
				mc_gearTab.GearFilter.GearSetType = GearSetData.Type.NONE;
			}

			mc_gearTab.DisplayFilters( !mc_gearTab.ShowFilters );
			RefreshGearData( hardRefresh: true );
		}

		void GearSellManyTouchEndHandler( object sender, TouchEventArgs touchEvent )
		{
			MenuStack.Push( typeof( GearSell ), null );
		}

		/// <summary>
		/// Only asks for confirmation; the answer is handled by AwakenConfirmHandler.
		/// </summary>
		private void AwakenTouchEndHandler( object sender, TouchEventArgs touchEvent )
		{
			Root.GetControl<GenericAlert>().Alert( LocalizationManager.FromStringID( "menu.champions_ascend_popup_confirm_ascension_body" ),
			                                       LocalizationManager.FromStringID( "menu.champions_ascend_popup_confirm_ascension_title" ),
			                                       LocalizationManager.FromStringID( "menu.common_btn_yes" ),
			                                       LocalizationManager.FromStringID( "menu.common_btn_no" ),
			                                       AwakenConfirmHandler );
		}

		private void ElixirLabTouchEndHandler( object sender, TouchEventArgs touchEvent )
		{
			MenuStack.Push( typeof( ElixirLab ), null );
		}

		/// <summary>
		/// Returns early when Root is null, because every later step goes through Root.
		/// </summary>
		private void AwakenConfirmHandler( object sender, PopUpAnswer args )
		{
			if( Root == null )
			{
				return;
			}

			if( args.Action == PopUpAnswer.PopUpAction.Confirm )
			{
				// The transaction key must match the one AwakenCallbackHandler passes to
				// TransactionEnd, or the throbber stays up.
				Root.GetControl<Throbber>().TransactionBegin( "InventoryAwaken", mc_awakenTab.ButtonAwaken );

				_inventoryBridge.Awaken( SelectedChampion.UniqueID, AwakenCallbackHandler );
			}
		}

		/// <summary>
		/// Ends the throbber transaction before branching, so it clears on every status. Timeout
		/// marks the data stale, sets the bridge selection to -1 and shows the timeout alert.
		/// Success marks the data stale, selects the new hero instance both locally and in the
		/// bridge, stores the cached ascend-visited flag, and opens the result screen.
		/// </summary>
		private void AwakenCallbackHandler( AwakeningUserInterfaceRequestResponse obj )
		{
			Root.GetControl<Throbber>().TransactionEnd( "InventoryAwaken" );

			if( obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout )
			{
				IsDataUpToDate = false;
				_inventoryBridge.SelectedChampionID = -1;
				Root.TimeoutAlert( false, isTimeoutHandled: obj.TimeoutHandled );
			}
			else if( obj.Status == UserInterfaceRequestResponse.RequestStatus.Success )
			{
				IsDataUpToDate = false;
				SelectedChampionUniqueID = obj.NewHero.Instance;
				_inventoryBridge.SelectedChampionID = obj.NewHero.Instance;

				Root.SetCachedData( "HISTORY.ASCEND_VISITED", true );

				// Main Stat, Awakening Bonuses
				ChampionVO wChampion = _inventoryBridge.GetChampionFromUniqueID( SelectedChampionUniqueID );
				// SelectedChampion is not reassigned in this method. It serves as the before side
				// and wChampion, looked up by the new id, as the after side.
				AwakeningBonusDisplayInfo wAwakeningBonus = _inventoryBridge.GetAwakeningBonus( SelectedChampion.HeroID, 0 );
				List<PowerUpStat> wStats = null;
				// Count (no stat), InvalidStat and AngerImmunity do not form a before/after stat row, so the
				// result screen gets a null stat list for them.
				if( wAwakeningBonus != null && wAwakeningBonus.StatType != Stats.Type.Count && wAwakeningBonus.StatType != Stats.Type.InvalidStat && wAwakeningBonus.StatType != Stats.Type.AngerImmunity )
				{
					// One row: the stat's name, its base value on SelectedChampion, and its base
					// value on wChampion.
					wStats = new List<PowerUpStat>
					{
						new PowerUpStat( wAwakeningBonus.StatType.ToString(), SelectedChampion.GetBaseStat( wAwakeningBonus.StatType ), wChampion.GetBaseStat( wAwakeningBonus.StatType ) )
					};
				}

				// The result screen gets both champion objects and the stat list, which may be
				// null.
				MenuStack.Push( typeof( PowerUpResult ), new PowerUpResultParams( SelectedChampion, wChampion, wStats, PowerUpResultType.Awaken ) );
			}
			else
			{
				// Any other status: NotEnoughCurrency opens a popup for the first material the
				// player can't afford, and every other sub-status shows the generic unknown alert.
				var wStatus = obj.SubStatus;
				if( wStatus == AwakeningStatus.NotEnoughCurrency )
				{
					// Materials are scanned in list order and break stops at the first shortfall,
					// so at most one popup opens. If none is short, nothing is shown.
					for( var wI = 0; wI < mc_awakenTab.ListMaterials.ItemCount; wI++ )
					{
						var wItem = mc_awakenTab.ListMaterials.GetItemByDataIndex( wI ) as AwakeningMaterialItem;
						if( !Root.GetBridge<PlayerProfileBridge>().HasEnoughCurrency( wItem.Currency, wItem.RequiredAmount ) )
						{
							NotEnoughCurrencyPopUp wPopUp = new NotEnoughCurrencyPopUp( wItem.Currency, MenuStack, wItem.RequiredAmount, Root );
							wPopUp.Name = "mc_popUp";
							Root.LayerPopUps.AddChild( wPopUp );
							wPopUp.Show();
							break;
						}
					}
				}
				else
				{
					Root.UnknownAlert();
				}
			}
		}

		/// <summary>
		/// The bridge returns one material per index as a currency key and required amount. The
		/// owned amount comes from the player profile, so the row can compare the two.
		/// </summary>
		private void AwakenMaterialsItemDataHandler( object sender, ListViewItemEventArgs e )
		{
			KeyValuePair<string, int> wPair = _inventoryBridge.GetAwakeningMaterial( SelectedChampion.HeroID, e.ItemIndex );

			var wItem = ( AwakeningMaterialItem )e.DisplayItem;
			wItem.Currency = wPair.Key;
			wItem.RequiredAmount = wPair.Value;
			wItem.CurrentAmount = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount( wPair.Key );
		}

		/// <summary>
		/// Having exactly the required amount counts as enough. Example: required 10, owned 10
		/// opens the Essence reward details; owned 9 opens the not-enough-currency popup instead.
		/// </summary>
		private void AwakenMaterialsItemTouchEndHandler( object sender, ListViewItemEventArgs e )
		{
			var wItem = e.DisplayItem as AwakeningMaterialItem;
			if( wItem != null )
			{
				if( wItem.RequiredAmount <= wItem.CurrentAmount )
				{
					var wReward = new RewardVO();
					wReward.Id = wItem.Currency;
					wReward.Type = RewardType.Essence;
					Root.GetBridge<PlayerProfileBridge>().ShowRewardDetails( wReward );
				}
				else
				{
					var wPopUp = new NotEnoughCurrencyPopUp( wItem.Currency, MenuStack, wItem.RequiredAmount, Root );
					wPopUp.Name = "mc_popUp";
					Root.LayerPopUps.AddChild( wPopUp );
					wPopUp.Show();
				}
			}
		}

		/// <summary>
		/// Before the rating menu is pushed, stores the data index of the first display item in
		/// _reservedDisplayItemIndex, when the list has any items.
		/// </summary>
		void RatingTouchEndHandler( object sender, TouchEventArgs touchEvent )
		{
			if( list_champions.ItemCount > 0 )
			{
				_reservedDisplayItemIndex = list_champions.GetItemIndex( list_champions.GetAllDisplayItems()[ 0 ] );
			}

			ChampionRatingParams rWParams = new ChampionRatingParams( SelectedChampion.HeroID );
			MenuStack.Push( typeof( ChampionRating ), rWParams );
		}

		/// <summary>
		/// Each row index maps to a rating type through PlayerProfileBridge.GetRatingType, which
		/// keys the Rating lookup. When Rating is empty, every row shows 0.
		/// </summary>
		void RatingItemDataHandler( object sender, ListViewItemEventArgs e )
		{
			var rWItem = e.DisplayItem as ChampionRatingItem;
			rWItem.HideUpdateLabel();

			if( Rating.Count != 0 )
			{
				rWItem.Percent = Rating[ PlayerProfileBridge.GetRatingType( e.ItemIndex ) ];
			}
			else
			{
				rWItem.Percent = 0f;
			}
		}

		/// <summary>
		/// Row index is a position in SelectedChampion.Strengths; the matching data is looked up by
		/// the strength's tag as a string.
		/// </summary>
		void StrengthItemDataHandler( object sender, ListViewItemEventArgs e )
		{
			var wItem = e.DisplayItem as GachaResultStrenghtItem;
			wItem.Strength = SelectedChampion.Strengths.ElementAtOrDefault( e.ItemIndex );
			wItem.StrengthData = _inventoryBridge.GetStrengthData( wItem.Strength.Tag.ToString() );
			wItem.RefreshDisplay( Root );
		}

		/// <summary>
		/// Opens the preview for the tapped strength, using the same tag lookup as the row data
		/// handler.
		/// </summary>
		void StrengthItemTouchEndHandler( object sender, ListViewItemEventArgs e )
		{
			var wStrength = SelectedChampion.Strengths?.ElementAtOrDefault( e.ItemIndex );
			mc_ratingTab.ShowPreview( e.DisplayItem as GachaResultStrenghtItem, wStrength, _inventoryBridge.GetStrengthData( wStrength.Tag.ToString() ) );
		}

		/// <summary>
		/// Turns the animation flag on before refreshing, so the new battle rating on the outfits
		/// tab is shown with its upgrade animation.
		/// </summary>
		private void OnChampionStatsChanged( object sender, EventArgs e )
		{
			mc_outfitsTab.ShowBattleRatingUpgradeAnimation = true;
			RefreshChampionData();
		}

		#endregion

		/// <summary>
		/// FindIndex gives -1 when the selected id is not in Champions.
		/// </summary>
		public int GetSelectedChampionIndex()
		{
			return Champions.FindIndex( x => x.UniqueID == SelectedChampionUniqueID );
		}

		#region Private Methods

		/// <summary>
		/// Reloads Champions with the current Filter. If the list's Value is past the new count,
		/// the list's index is reset. Example: Value 40 with 25 champions resets; Value 25 with 25
		/// champions does not.
		/// </summary>
		private void RefreshChampionListData()
		{
			Champions = _inventoryBridge.GetInventory( Filter );

			if( list_champions.Value > Champions.Count )
			{
				list_champions.ResetValueIndex();
			}

			list_champions.ItemCount = Champions.Count;
		}

		/// <summary>
		/// Shows or hides the panels depending on whether the list has items, then selects the
		/// first champion. The id is set before RefreshChampionData because that method resolves
		/// SelectedChampion from it. Battle ratings are written with the animation off so the
		/// switch doesn't look like an upgrade.
		/// </summary>
		private void ResetSelectedChampion()
		{
			RefreshDisplay( list_champions.ItemCount > 0 );

			if( list_champions.ItemCount > 0 && Champions.Count > 0 )
			{
				list_champions.SelectedIndex = 0;
				ChampionVO wChampionVO = Champions[ 0 ];

				SelectedChampionUniqueID = wChampionVO.UniqueID;
				_inventoryBridge.SelectedChampionID = wChampionVO.UniqueID;

				mc_gearTab.ShowBattleRatingUpgradeAnimation = false;
				mc_gearTab.ChampionBattleRating = wChampionVO.BattleRating;

				mc_outfitsTab.ShowBattleRatingUpgradeAnimation = false;
				mc_outfitsTab.ChampionBattleRating = wChampionVO.BattleRating;

				RefreshChampionData();
				RefreshGearData( hardRefresh: true );
				ClearSelectedGear();
			}
		}

		/// <summary>
		/// The two empty-state labels always take the opposite visibility of the tab and main
		/// panels.
		/// </summary>
		void RefreshDisplay( bool isVisible )
		{
			tf_noChampionSelected.Visible = !isVisible;
			tf_noChampionAvailable.Visible = !isVisible;

			mc_tabButtonHolder.Visible = isVisible;
			mc_mainHolder.Visible = isVisible;
			mc_mainHolder.Visible = isVisible;

			Root.GetControl<FreemiumBar>().HolderChampion.Visible = isVisible;
		}

		/// <summary>
		/// Rebuilds the champion list layout from btn_tabGrid.IsSelected. Grid mode uses four items
		/// per row and resets the filter. List mode uses a one-item strip and reselects the first
		/// champion. Both modes then reselect the champion chosen before the switch, scroll to it
		/// and store the mode.
		/// </summary>
		private void SwitchGridAndList()
		{
			// The "mask" child is redrawn in each branch to match that layout's bounds.
			Sprite	wMas		= list_champions.GetChildByName( "mask" ) as Sprite;
			var		wSelected	= list_champions.GetItemByDataIndex( list_champions.SelectedIndex ) as ChampionInventoryChampionPortraitItem;

			if ( btn_tabGrid.IsSelected ) //Grid
			{
				list_champions.Setting.Strategy = new TopAlignedList();
				list_champions.Setting.IndexIncrements = 4;
				list_champions.Setting.ListBounds = new Rectangle( -32.0f, 0.0f, 1000.0f, 1003.0f );
				list_champions.Setting.ViewBounds = new Rectangle( 0.0f, 0.0f, 968.0f, 1003.0f );
				list_champions.Setting.ItemScale = 0.75f;
				list_champions.Setting.ColumnSpacing = 25.0f;
				list_champions.Setting.RowSpacing = 28.0f;
				wMas.Graphics.Clear();
				wMas.Graphics.BeginFill( 0xFFFF );
				wMas.Graphics.DrawRect( new Rectangle( -50.0f, -25.0f, 1000.0f, 1028.0f) );
				wMas.Graphics.EndFill();
				list_champions.RefreshSettings();
				list_champions.X = 1377.0f;
				list_champions.Y = 150.0f;

				if( wSelected != null )
				{
					wSelected.Content.Y = 0.0f;
				}

				mc_gridBackground.Visible = true;
				mc_filterHolder.Visible = true;


				// A new filter is built on each switch to grid, so earlier grid filter choices are
				// not kept.
				GridFilter = new ChampionFilter();
				GridFilter.SortConditions = new List<ChampionFilterSortType>() { ChampionFilterSortType.StarDesc, ChampionFilterSortType.LevelDesc, ChampionFilterSortType.Element, ChampionFilterSortType.FamilyAlphabet, ChampionFilterSortType.AwakenDesc, ChampionFilterSortType.BattleRatingDesc };
				GridFilter.Elements = null;
				Filter = GridFilter;

				// The id is captured before the filter reset, which can reorder Champions. -1
				// means no selection, and the later > 0 test also skips id 0.
				int wSelID = SelectedChampion?.UniqueID ?? -1;
				FilterResetTouchEndHandler( null, null );

				if( wSelID > 0 )
				{
					int wNextIndex	= Champions.FindIndex( x => x.UniqueID == wSelID );
					// The page is capped so the last rows stay filled. Example: 50 items, 20
					// visible gives a cap of 50 - 14 = 36, so index 40 shows page 36 and index 10
					// shows page 10.
					int wNextPage	= wNextIndex > list_champions.ItemCount - ( list_champions.VisibleItems - 6 ) ? list_champions.ItemCount - ( list_champions.VisibleItems - 6 ) : wNextIndex;

					list_champions.DisplayList( wNextPage );
					DisplayObject wNextObj = list_champions.GetItemByDataIndex( wNextIndex );

					// Runs the tap handler for that champion as if it had been tapped, then syncs
					// SelectedIndex from the resulting selection.
					ChampionsItemTapHandler( new ListViewItemEventArgs( wNextIndex ) { DisplayItem = wNextObj } );

					list_champions.SelectedIndex = GetSelectedChampionIndex();
				}

				// Grid mode removes the spawned character, while list mode spawns it again below.
				_animationBridge.UnspawnCharacterAt();
			}
			else //List
			{
				// 350 units, used both as the list's X position and to shrink and shift its
				// bounds.
				float wOffset = 1.75f * 200.0f;

				list_champions.Setting.Strategy = new LeftAlignedList();
				list_champions.Setting.IndexIncrements = 1;
				list_champions.Setting.ListBounds = new Rectangle( -wOffset, 0.0f, 2050.0f, 180.0f );
				list_champions.Setting.ViewBounds = new Rectangle( 0.0f, 0.0f, 2050.0f - wOffset, 180.0f);
				list_champions.Setting.ItemScale = 0.75f;
				list_champions.Setting.ColumnSpacing = 16.0f;
				list_champions.Setting.RowSpacing = 0.0f;
				wMas.Graphics.Clear();
				wMas.Graphics.BeginFill( 0xFFFF );
				wMas.Graphics.DrawRect( new Rectangle( -171.0f, -50.0f, 2000.0f, 225.0f ) );
				wMas.Graphics.EndFill();
				list_champions.RefreshSettings();
				list_champions.X = wOffset;
				list_champions.Y = 985.0f;

				if( wSelected != null )
				{
					wSelected.Content.Y = -16.0f;
				}

				mc_gridBackground.Visible = false;
				mc_filterHolder.Visible = false;

				Filter = new ChampionFilter();
				Filter.SortConditions = new List<ChampionFilterSortType>() { ChampionFilterSortType.StarDesc, ChampionFilterSortType.LevelDesc, ChampionFilterSortType.Element, ChampionFilterSortType.FamilyAlphabet, ChampionFilterSortType.AwakenDesc, ChampionFilterSortType.BattleRatingDesc };
				Filter.Elements = null;
				
				int wSelID = SelectedChampion?.UniqueID ?? -1;

				RefreshChampionListData();
				// ResetSelectedChampion first selects index 0; the block below then reselects the
				// champion chosen before the switch.
				ResetSelectedChampion();

				if( wSelID > 0 )
				{
					int index				= Champions.FindIndex( x => x.UniqueID == wSelID );
					int wNextPage			= 0;

					// Scrolling happens only with more than 10 items and a target index of 10 or
					// more, otherwise page 0. Example: 30 items, 12 visible gives a limit of 30 -
					// 10 = 20, so index 25 shows page 21 and index 15 shows page 15.
					if( list_champions.ItemCount > 10 && index >= 10 )
					{
						wNextPage = index > list_champions.ItemCount - ( list_champions.VisibleItems - 2 ) ? list_champions.ItemCount - ( list_champions.VisibleItems - 2 ) + 1 : index;
					}

					list_champions.DisplayList( wNextPage );
					DisplayObject wNextObj = list_champions.GetItemByDataIndex( index );

					ChampionsItemTapHandler( new ListViewItemEventArgs( index ) { DisplayItem = wNextObj } );

					list_champions.SelectedIndex = GetSelectedChampionIndex();
				}

				SpawnCharacter();
			}

			// The chosen mode is written and saved to local storage on every switch.
			LocalStorageManager.SetData( "INVENTORY.DISPLAY_MODE", btn_tabGrid.IsSelected );
			LocalStorageManager.Save();
		}



		/// <summary>
		/// Returns at once when Root is null. The roster-size label is updated before the champion
		/// lookup, so it refreshes even when no champion resolves, and every tab below is then left
		/// as it was.
		/// </summary>
		private void RefreshChampionData()
		{
			if( Root == null )
			{
				return;
			}

			// Label text is the localized title, a newline, then count/max, e.g. "…\n37/50".
			tf_championCount.Text = String.Format( "{0}\n{1}", LocalizationManager.FromStringID( "menu.champions_grid_roster_size" ), _inventoryBridge.GetChampionInventoryCount() + "/" + _inventoryBridge.GetChampionMaxInventory() );

			SelectedChampion = _inventoryBridge.GetChampionFromUniqueID( SelectedChampionUniqueID );
			if( SelectedChampion == null )
			{
				return;
			}

			// FreeBar
			FreemiumBar wFreemiumBar = Root.GetControl<FreemiumBar>();
			wFreemiumBar.ChampionNameStrId = SelectedChampion.NameStrId;
			wFreemiumBar.ChampionLevel = SelectedChampion.DisplayLevel;
			wFreemiumBar.ChampionStar = SelectedChampion.DisplayStar;
			// The star type gives Awakened priority over IsWeak, which wins over Regular; the
			// infos tab below uses the same order.
			if( SelectedChampion.Awakened )
			{
				wFreemiumBar.ChampionStarType = StarType.Awakened;
			}
			else if( SelectedChampion.IsWeak )
			{
				wFreemiumBar.ChampionStarType = StarType.Weak;
			}
			else
			{
				wFreemiumBar.ChampionStarType = StarType.Regular;
			}

			// Spawn
			SpawnCharacter();

			// Infos tab
			mc_infosTab.ChampionName = SelectedChampion.NameStrId;
			mc_infosTab.BattleRatingAsset.Visible = SelectedChampion.CanBeUsedInCombat;
			mc_infosTab.BattleRating = SelectedChampion.BattleRating;
			mc_infosTab.ChampionElement = SelectedChampion.Element;
			mc_infosTab.ChampionType = SelectedChampion.Type.ToString();
			mc_infosTab.ChampionTypeStrId = SelectedChampion.TypeStrId;
			mc_infosTab.ChampionLevel = SelectedChampion.DisplayLevel;
			mc_infosTab.IsChampionLevelMaxed = SelectedChampion.Level >= SelectedChampion.MaxLevel;
			mc_infosTab.ChampionTier = SelectedChampion.DisplayStar;
			mc_infosTab.ChampionTierMax = SelectedChampion.DisplayMaxStar;
			if( SelectedChampion.Awakened )
			{
				mc_infosTab.ChampionStarType = StarType.Awakened;
			}
			else if( SelectedChampion.IsWeak )
			{
				mc_infosTab.ChampionStarType = StarType.Weak;
			}
			else
			{
				mc_infosTab.ChampionStarType = StarType.Regular;
			}

			// At or above max level the bar is forced full instead of using LevelPercent.
			if( SelectedChampion.Level >= SelectedChampion.MaxLevel )
			{
				mc_infosTab.ChampionLevelPercent = 1;
			}
			else
			{
				mc_infosTab.ChampionLevelPercent = SelectedChampion.LevelPercent;
			}

			// Stats
			mc_statsTab.ListStats.ItemCount = _shownStats.Count;

			// Skills tab
			if( SelectedChampion.ValidSkills != null )
			{
				mc_skillsTab.ListSkills.ItemCount = SelectedChampion.ValidSkills.Count;
			}
			mc_skillsTab.ListSkills.SelectedIndex = 0;

			// Gear tab
			mc_gearTab.ListGearSet.ItemCount = 6;
			mc_gearTab.ChampionBattleRating = SelectedChampion.BattleRating;

			// Outfit tab
			mc_outfitsTab.ChampionBattleRating = SelectedChampion.BattleRating;

			// Awaken Tab
			if( SelectedChampion.CanBeAwakened )
			{
				mc_awakenTab.CanBeAwakened = true;
				mc_awakenTab.Awakened = false;
				mc_awakenTab.ChampionVO = SelectedChampion;
				mc_awakenTab.AwakenedVO = _inventoryBridge.GetAwakenedChampion( SelectedChampion );
				mc_awakenTab.HasEnoughMaterials = _inventoryBridge.GetAwakeningHasEnoughMaterials( SelectedChampion.HeroID );
				mc_awakenTab.ListMaterials.ItemCount = _inventoryBridge.GetAwakeningMaterialCount( SelectedChampion.HeroID );
				mc_awakenTab.DisplayAwakeningBonus( _inventoryBridge.GetAwakeningBonus( SelectedChampion.HeroID ), SelectedChampion.Element );
			}
			else if( SelectedChampion.Awakened )
			{
				mc_awakenTab.CanBeAwakened = false;
				mc_awakenTab.Awakened = true;
				mc_awakenTab.ChampionVO = _inventoryBridge.GetUnawakenedChampion( SelectedChampion );
				mc_awakenTab.AwakenedVO = SelectedChampion;
				mc_awakenTab.DisplayAwakeningBonus( _inventoryBridge.GetAwakeningBonus( mc_awakenTab.ChampionVO.HeroID ), mc_awakenTab.ChampionVO.Element );
			}
			else
			{
				mc_awakenTab.CanBeAwakened = false;
				mc_awakenTab.Awakened = false;
				mc_awakenTab.ChampionVO = SelectedChampion;
				mc_awakenTab.DisplayAwakeningBonus( null, Element.None );
			}
			mc_awakenTab.RefreshDisplay();

			// Changes all champion icons with awakened ones (so we can have the proper icon when awakening)
			RefreshChampionPortraitIcons();

			// Stats tab overview
			mc_statsTab.ListTabs.ItemCount = ( SelectedChampion.IsMOBACompatible ) ? 3 : 1;
			mc_statsTab.ListTabs.SelectedIndex = 0;

			// Rating tab
			PlayerProfileBridge wBridge = Root.GetBridge<PlayerProfileBridge>();
			UserVote = wBridge.GetUserRating( SelectedChampion.HeroID );
			Rating = wBridge.GetChampionRating( SelectedChampion.HeroID );

			// One rating row for each HeroVote name except one.
			mc_ratingTab.ListRating.ItemCount = Enum.GetNames( typeof( HeroVote ) ).Length - 1;
			// The button label depends on whether the user has already voted on this hero.
			if( UserVote == HeroVote.None )
			{
				mc_ratingTab.ButtonRating.LabelID = "menu.champion_rating_rate";
			}
			else
			{
				mc_ratingTab.ButtonRating.LabelID = "menu.champion_rating_goto_rate";
			}

			// A null Strengths list shows zero rows, matching the null-conditional read in the tap
			// handler.
			if( SelectedChampion.Strengths != null )
			{
				mc_ratingTab.ListStrengths.ItemCount = SelectedChampion.Strengths.Count;
			}
			else
			{
				mc_ratingTab.ListStrengths.ItemCount = 0;
			}

			// Closes any open strength preview so one opened for earlier data doesn't stay on
			// screen.
			mc_ratingTab.ClosePreview();
		}
		#endregion
				
	}
}
