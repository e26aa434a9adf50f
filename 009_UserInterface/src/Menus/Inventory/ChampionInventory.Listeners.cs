/*
 * Hooks up and takes down every touch, list and tab event handler of the champion inventory menu
 * as it gains and loses focus, and prepares the menu when it is pushed. RegisterFocusedListeners
 * and UnregisterFocusedListeners are exact mirrors: each subscription added in the first is
 * removed in the second, grouped the same way (top buttons, champion list, filters, then each
 * tab's controls, then the stage). OnPush reads the push parameters, which decide whether the base
 * push runs or PlayVo is taken from them, and then always replaces the gear tab's filter.
 */
using Game;
using System;
using Ixtarex.Aspects;
using System.Linq;
using UserInterface.Bridges.PlayerProfile;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Inventory.Controls;

namespace UserInterface.Menus.Inventory
{
    public partial class ChampionInventory : MenuBase, IFastAccess
    {
		/// <summary>
		/// Runs the base registration first, then attaches this menu's handlers. Any line added
		/// here needs its matching removal in UnregisterFocusedListeners. C# events keep every
		/// subscription, so a handler added twice without removal runs twice per event, and one
		/// never removed keeps firing after focus is lost.
		/// </summary>
		protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

		    btn_collectionBook.TouchEnd += CollectionBookTouchEndHandler;

            btn_skills.TouchEnd += SkillsTabTouchEndHandler;
            btn_stats.TouchEnd += StatsTabTouchEndHandler;
            btn_gear.TouchEnd += GearTabTouchEndHandler;
            btn_awaken.TouchEnd += AwakenTabTouchEndHandler;
            btn_rating.TouchEnd += RatingTabTouchEndHandler;
            btn_outfits.TouchEnd += OutfitsTabTouchEndHandler;

            // The grid and list layout buttons both route to GridBtnTouchEndHandler, so that one
            // handler serves both layout buttons.
            btn_tabGrid.TouchEnd += GridBtnTouchEndHandler;
            btn_tabList.TouchEnd += GridBtnTouchEndHandler;
            list_champions.ItemData += ChampionsItemDataHandler;
            list_champions.ItemTap += ChampionsItemTapHandler;
            // Selection and deselection both go to ChampionsItemSelectionHandler, so it runs on
            // either change and has to work out the current selection state itself.
            list_champions.ItemSelect += ChampionsItemSelectionHandler;
            list_champions.ItemDeselect += ChampionsItemSelectionHandler;

            mc_modelHitzone.TouchTap += ModelTouchTapHandler;

            btn_starFilter.TouchEnd += StarFilterTouchEndHandler;
            btn_elementFilter.TouchEnd += ElementFilterTouchEndHandler;
            btn_levelFilter.TouchEnd += LevelFilterTouchEndHandler;
            btn_mobaFilter.TouchEnd += MobaFilterTouchEndHandler;
            btn_classFilter.TouchEnd += ClassFilterTouchEndHandler;
            btn_filterReset.TouchEnd += FilterResetTouchEndHandler;

            mc_statsTab.ListStats.ItemData += StatsItemDataHandler;
            // These two list events go to a handler on the stats tab object itself rather than to
            // this menu. They are still subscribed here so that they follow the same focus
            // lifecycle.
            mc_statsTab.ListTabs.ItemSelect += mc_statsTab.TabsItemSelectHandler;
            mc_statsTab.ListTabs.ItemDeselect += mc_statsTab.TabsItemSelectHandler;
            mc_statsTab.ButtonPowerUp.TouchEnd += PowerUpTouchEndHandler;
            mc_statsTab.ButtonEvolve.TouchEnd += EvolveTouchEndHandler;
            mc_statsTab.ButtonPowerUpCheat.TouchEnd += PowerUpCheatTouchEndHandler;
            mc_statsTab.ButtonEvolveCheat.TouchEnd += EvolveCheatTouchEndHandler;

            mc_skillsTab.ListSkills.ItemData += SkillsItemDataHandler;
            mc_skillsTab.ListSkills.ItemSelect += SkillsItemSelectHandler;
            mc_skillsTab.ListSkills.ItemDeselect += SkillsItemDeselectHandler;
            // As with the stats tab, the skill-up list data and the advanced button are handled by
            // the skills tab object, while subscription stays tied to this menu's focus.
            mc_skillsTab.ListSkillUp.ItemData += mc_skillsTab.SkillStatsItemDataHandler;
            mc_skillsTab.AdvancedBtn.TouchEnd += mc_skillsTab.AdvancedBtnTouchEndHandler;

            // The equipped-gear panel and the inventory-gear panel each get their own close,
            // power-up and sell handlers. Remove exists only on the equipped panel and Equip only
            // on the inventory panel.
            mc_gearTab.UIEquippedGear.ButtonClose.TouchEnd += GearSetCloseTouchEndHandler;
            mc_gearTab.UIEquippedGear.ButtonRemove.TouchEnd += GearUnequipTouchEndHandler;
            mc_gearTab.UIEquippedGear.ButtonPowerUp.TouchEnd += GearSetPowerUpTouchEndHandler;
            mc_gearTab.UIEquippedGear.ButtonSell.TouchEnd += GearSetSellTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonClose.TouchEnd += GearInventoryCloseTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonPowerUp.TouchEnd += GearInventoryPowerUpTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonEquip.TouchEnd += GearEquipTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonSell.TouchEnd += GearInventorySellTouchEndHandler;
            // Each gear list supplies its item data through its own handler. The set and inventory
            // lists also track select and deselect separately, while the types list only reacts to
            // taps.
            mc_gearTab.ListGearSet.ItemData += GearSetItemDataHandler;
            mc_gearTab.ListGearSet.ItemTouchEnd += GearSetItemTouchEndHandler;
            mc_gearTab.ListGearSet.ItemSelect += GearSetItemSelectHandler;
            mc_gearTab.ListGearSet.ItemDeselect += GearSetItemDeselectHandler;
            mc_gearTab.ListGearInventory.ItemData += GearInventoryItemDataHandler;
            mc_gearTab.ListGearInventory.ItemTap += GearInventoryItemTapHandler;
            mc_gearTab.ListGearInventory.ItemSelect += GearInventoryItemSelectHandler;
            mc_gearTab.ListGearInventory.ItemDeselect += GearInventoryItemDeselectHandler;
            mc_gearTab.ListGearTypes.ItemData += GearTypesItemDataHandler;
            mc_gearTab.ListGearTypes.ItemTap += GearTypesItemTapHandler;
            mc_gearTab.ButtonFilter.TouchEnd += GearFilterTouchEndHandler;
            mc_gearTab.ButtonSellMany.TouchEnd += GearSellManyTouchEndHandler;

            mc_awakenTab.ButtonAwaken.TouchEnd += AwakenTouchEndHandler;
            mc_awakenTab.ButtonElixirLab.TouchEnd += ElixirLabTouchEndHandler;
            mc_awakenTab.ListMaterials.ItemData += AwakenMaterialsItemDataHandler;
            mc_awakenTab.ListMaterials.ItemTouchEnd += AwakenMaterialsItemTouchEndHandler;

            mc_ratingTab.ButtonRating.TouchEnd += RatingTouchEndHandler;
            mc_ratingTab.ListRating.ItemData += RatingItemDataHandler;
            mc_ratingTab.ListStrengths.ItemData += StrengthItemDataHandler;
            mc_ratingTab.ListStrengths.ItemTouchEnd += StrengthItemTouchEndHandler;
            
            // The outfits tab exposes a plain C# event rather than a touch event, and
            // OnChampionStatsChanged listens to it here.
            mc_outfitsTab.OnChampionStatsChanged += OnChampionStatsChanged;

            btn_option.TouchEnd += OptionTouchEndHandler;
            btn_hint.TouchEnd += HintTouchEndHandler;

            // Listens for touch end on the whole Stage rather than on one control, so this handler
            // sees touches that land anywhere. It is removed again on unfocus.
            Stage.TouchEnd += StageTouchEndHandler;
        }

        /// <summary>
        /// Calls the base removal first, matching the order of registration, then detaches the same
        /// method groups that were attached. A delegate is removed only if it matches the one
        /// added, which is why the same handler names are used on both sides.
        /// </summary>
        protected override void UnregisterFocusedListeners ()
        {
            base.UnregisterFocusedListeners();

		    btn_collectionBook.TouchEnd -= CollectionBookTouchEndHandler;

            btn_skills.TouchEnd -= SkillsTabTouchEndHandler;
            btn_stats.TouchEnd -= StatsTabTouchEndHandler;
            btn_gear.TouchEnd -= GearTabTouchEndHandler;
            btn_awaken.TouchEnd -= AwakenTabTouchEndHandler;
            btn_rating.TouchEnd -= RatingTabTouchEndHandler;
            btn_outfits.TouchEnd -= OutfitsTabTouchEndHandler;

            btn_tabGrid.TouchEnd -= GridBtnTouchEndHandler;
            btn_tabList.TouchEnd -= GridBtnTouchEndHandler;
            list_champions.ItemData -= ChampionsItemDataHandler;
            list_champions.ItemTap -= ChampionsItemTapHandler;
            list_champions.ItemSelect -= ChampionsItemSelectionHandler;
            list_champions.ItemDeselect -= ChampionsItemSelectionHandler;

            mc_modelHitzone.TouchTap -= ModelTouchTapHandler;

            btn_starFilter.TouchEnd -= StarFilterTouchEndHandler;
            btn_elementFilter.TouchEnd -= ElementFilterTouchEndHandler;
            btn_levelFilter.TouchEnd -= LevelFilterTouchEndHandler;
            btn_mobaFilter.TouchEnd -= MobaFilterTouchEndHandler;
            btn_classFilter.TouchEnd -= ClassFilterTouchEndHandler;
            btn_filterReset.TouchEnd -= FilterResetTouchEndHandler;

            mc_statsTab.ListStats.ItemData -= StatsItemDataHandler;
            // Removes the stats tab's own handler from both select and deselect, matching the pair
            // added at registration.
            mc_statsTab.ListTabs.ItemSelect -= mc_statsTab.TabsItemSelectHandler;
            mc_statsTab.ListTabs.ItemDeselect -= mc_statsTab.TabsItemSelectHandler;
            mc_statsTab.ButtonPowerUp.TouchEnd -= PowerUpTouchEndHandler;
            mc_statsTab.ButtonEvolve.TouchEnd -= EvolveTouchEndHandler;
            mc_statsTab.ButtonPowerUpCheat.TouchEnd -= PowerUpCheatTouchEndHandler;
            mc_statsTab.ButtonEvolveCheat.TouchEnd -= EvolveCheatTouchEndHandler;

            mc_skillsTab.ListSkills.ItemData -= SkillsItemDataHandler;
            mc_skillsTab.ListSkills.ItemSelect -= SkillsItemSelectHandler;
            mc_skillsTab.ListSkills.ItemDeselect -= SkillsItemDeselectHandler;
            mc_skillsTab.ListSkillUp.ItemData -= mc_skillsTab.SkillStatsItemDataHandler;
            mc_skillsTab.AdvancedBtn.TouchEnd -= mc_skillsTab.AdvancedBtnTouchEndHandler;

            mc_gearTab.UIEquippedGear.ButtonClose.TouchEnd -= GearSetCloseTouchEndHandler;
            mc_gearTab.UIEquippedGear.ButtonRemove.TouchEnd -= GearUnequipTouchEndHandler;
            mc_gearTab.UIEquippedGear.ButtonPowerUp.TouchEnd -= GearSetPowerUpTouchEndHandler;
            mc_gearTab.UIEquippedGear.ButtonSell.TouchEnd -= GearSetSellTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonClose.TouchEnd -= GearInventoryCloseTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonPowerUp.TouchEnd -= GearInventoryPowerUpTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonEquip.TouchEnd -= GearEquipTouchEndHandler;
            mc_gearTab.UIInventoryGear.ButtonSell.TouchEnd -= GearInventorySellTouchEndHandler;

            // Gear list handlers are removed in the same order they were added, so each one can be
            // checked line by line against its subscription.
            mc_gearTab.ListGearSet.ItemData -= GearSetItemDataHandler;
            mc_gearTab.ListGearSet.ItemTouchEnd -= GearSetItemTouchEndHandler;
            mc_gearTab.ListGearSet.ItemSelect -= GearSetItemSelectHandler;
            mc_gearTab.ListGearSet.ItemDeselect -= GearSetItemDeselectHandler;
            mc_gearTab.ListGearInventory.ItemData -= GearInventoryItemDataHandler;
            mc_gearTab.ListGearInventory.ItemTap -= GearInventoryItemTapHandler;
            mc_gearTab.ListGearInventory.ItemSelect -= GearInventoryItemSelectHandler;
            mc_gearTab.ListGearInventory.ItemDeselect -= GearInventoryItemDeselectHandler;
            mc_gearTab.ListGearTypes.ItemData -= GearTypesItemDataHandler;
            mc_gearTab.ListGearTypes.ItemTap -= GearTypesItemTapHandler;
            mc_gearTab.ButtonFilter.TouchEnd -= GearFilterTouchEndHandler;
            mc_gearTab.ButtonSellMany.TouchEnd -= GearSellManyTouchEndHandler;

            mc_awakenTab.ButtonAwaken.TouchEnd -= AwakenTouchEndHandler;
            mc_awakenTab.ButtonElixirLab.TouchEnd -= ElixirLabTouchEndHandler;
            mc_awakenTab.ListMaterials.ItemData -= AwakenMaterialsItemDataHandler;
            mc_awakenTab.ListMaterials.ItemTouchEnd -= AwakenMaterialsItemTouchEndHandler;

            mc_ratingTab.ButtonRating.TouchEnd -= RatingTouchEndHandler;
            mc_ratingTab.ListRating.ItemData -= RatingItemDataHandler;
            mc_ratingTab.ListStrengths.ItemData -= StrengthItemDataHandler;
            mc_ratingTab.ListStrengths.ItemTouchEnd -= StrengthItemTouchEndHandler;

            mc_outfitsTab.OnChampionStatsChanged -= OnChampionStatsChanged;

            btn_option.TouchEnd -= OptionTouchEndHandler;
            btn_hint.TouchEnd -= HintTouchEndHandler;

            // Detaching the stage-wide handler stops this menu from reacting to touches elsewhere
            // once it loses focus.
            Stage.TouchEnd -= StageTouchEndHandler;
        }

        /// <summary>
        /// Sets up the menu when it is pushed. When the push carries no parameters, the base OnPush
        /// runs. Otherwise the base call is skipped and PlayVo is taken from the parameters. For
        /// example, a push with params holding some PlayVo sets PlayVo to it without calling the
        /// base. In both cases the gear filter is rebuilt afterwards.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e) {
            // An explicit cast: a null Param stays null and leads to the base branch, while a
            // Param of any other type throws InvalidCastException here.
            _param = (ChampionInventoryParams)e.Param;

            if (_param == null) {
                base.OnPush(sender, e);
            } else {
                // With parameters present, only PlayVo is copied onto the menu; the rest of _param
                // stays reachable through the field.
                PlayVo = _param.PlayVo;
            }

            // Resets the gear filter on every push, so a filter chosen on an earlier visit never
            // carries over. It starts on Game.GearSetData.Type.NONE, with -1 and null in the other
            // slots.
            mc_gearTab.GearFilter = new GearFilter(null, -1, -1, null, Game.GearSetData.Type.NONE, null, true);
            // The constructor's last argument is true, yet IsEquipped is set to false right after.
            // Keep this assignment after the construction so that false is the value that stands.
            mc_gearTab.GearFilter.IsEquipped = false;
        }
    }
}
