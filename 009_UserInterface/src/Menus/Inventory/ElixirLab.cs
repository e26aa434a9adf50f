/*
 * Runs the elixir lab screen: a scrolling list of labs on the left, each row carrying recipe-group
 * icons, and a fixed list of the selected group's recipes on the right. When the menu gains focus
 * with IsDataUpToDate cleared, OnFocusIn reloads the labs from MetaComponent, restores the
 * remembered scroll and selection, and calls OnItemSelected, which loads that group's recipes and
 * resizes the recipe list. List rows are filled on demand by the two ItemData handlers, which read
 * _elixirLabs and _currentRecipes by row index. A combine tap starts an async request; success
 * shows the Rewards menu and marks this menu and ChampionInventory stale, and failures show alerts
 * chosen by sub-status.
 */
using System;
using UserInterface.Bridges.Sound;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Menus.Help;
using UserInterface.Menus.Inventory.Controls;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Controls.Rewards;
using UserInterface.Managers;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using Game;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI;
using Ixtarex.Aspects;
namespace UserInterface.Menus.Inventory
{
    /// <summary>
    /// Elixir Lab menu
    /// </summary>
    public class ElixirLab : MenuBase, IFastAccess
    {
        ///<summary>
        /// Recipe group ID of the last selected recipe
        ///</summary>
        string _recipeGroupId;
        ///<summary>
        /// Last selected item index
        ///</summary>
        int _selectedItemIndex;
        ///<summary>
        /// Selected sub item index
        ///</summary>
        int _selectedSubItemIndex;
        ///<summary>
        /// Elixir Lab list
        ///</summary>
        List<ElixirLabData> _elixirLabs;
        ///<summary>
        ///Selected Elixir Lab recipe list
        ///</summary>
        List<ElixirRecipeData> _currentRecipes;
        ///<summary>
        /// Description
        ///</summary>
        TextBase tf_desc;
        ///<summary>
        /// Hint button
        ///</summary>
        SimpleButton btn_hint;
        ///<summary>
        /// Recipe group list
        ///</summary>
        ScrollableListBase list_labItems;
        ///<summary>
        /// Recipe items list
        ///</summary>
        ScrollableListBase list_actionItems;

        /// <summary>
        /// Constructor
        /// </summary>
        public ElixirLab()
            : base()
        {
            Name = "menu_ElixirLab";
            TitleStrId = "menu.elixir_lab_title";
            Currencies.Add("HardSNK");

            tf_desc = new TextBase
            {
                Name = "tf_desc",
                X = 32,
                Y = 180,
                Width = 1800,
                FontName = "Roboto",
                FontSize = 30,
                Align = TextFormatAlign.Center,
                VAlign = TextFormatVAlign.Top,
                AntiSpillType = AntiSpillType.Anti3,
                StringID = "menu.elixir_lab_desc"
            };
            AddChild(tf_desc);

            var mc_separator = new AssetBase(UserInterface.Assets.menuHeroInventory.awaken_separator)
            {
                Name = "mc_separator",
                X = 32,
                Y = 219,
            };
            AddChild(mc_separator);

            Rectangle labsMask = new Rectangle(0, 0, 1100, 910);
            // The 1100×910 rectangle is the list's scroll area; each row is an ElixirLabListItem
            // filled by LabItemsItemDataHandler.
            list_labItems = new ScrollableListBase(new UserInterface.Controls.CommonMisc.TopAlignedListStrategy(), typeof(ElixirLabListItem), labsMask, null, 1f, 1, 25f)
            {
                Name = "list_labItems",
                X = 32,
                Y = 248,
                SfxItemTap = null,
                PreventsTouchEndPropagation = false
            };
            // The display mask spans y = -25 to -25 + 935 = 910, so it shows 25 pixels above the
            // list's origin and ends at the same bottom edge as the 910-high scroll area.
            list_labItems.AddMask(new Rectangle(0, -25, 1100, 910 + 10 + 15));
            AddChild(list_labItems);

            Rectangle actionMask = new Rectangle(0, 0, 910, 918);
            // The recipe list has scrolling turned off and is locked, so it only shows the recipes
            // of one group inside its 910×918 area, bound by ActionItemsItemDataHandler.
            list_actionItems = new ScrollableListBase(new UserInterface.Controls.CommonMisc.TopAlignedListStrategy(), typeof(ElixirLabActionItem), actionMask)
            {
                Name = "list_actionItems",
                X = 1130,
                Y = 248,
                PreventsTouchEndPropagation = false,
                IsScrollable = false,
                IsLocked = true,
                SfxItemTap = null
            };
            AddChild(list_actionItems);

            btn_hint = new SimpleButton(UserInterface.Assets.commonButton.button_help)
            {
                Name = "btn_hint",
                X = 1980,
                Y = 170
            };
            AddChild(btn_hint);
        }

        /// <inheritdoc />
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
        }

        /// <inheritdoc />
        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }

        /// <inheritdoc />
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // Data is reloaded only while IsDataUpToDate is false; ElixirCombinationRequest clears
            // it after a successful combine, so returning from the Rewards menu reloads the
            // counts.
            if (!IsDataUpToDate)
            {

                MetaComponent meta = Stage.World.GetGlobalComponent<MetaComponent>();
                _elixirLabs = meta.GetElixirLabs();

                int scrollPosition = list_labItems.Value;
                list_labItems.ItemCount = _elixirLabs.Count;
                // The visible rows run from scrollPosition to scrollPosition + VisibleItems - 1.
                // Example: Value 0, VisibleItems 4, remembered row 6 and 10 labs gives Math.Min(6,
                // 10 - 4) = 6; with 8 labs it gives Math.Min(6, 4) = 4, so row 6 shows near the
                // bottom.
                if (_selectedItemIndex < scrollPosition || _selectedItemIndex > scrollPosition + list_labItems.VisibleItems - 1)
                {
                    // When the remembered lab row is off-screen, scroll so that it shows. The
                    // target is clamped against ItemCount minus VisibleItems, so it never
                    // goes past the last full page.
                    scrollPosition = Math.Min(_selectedItemIndex, list_labItems.ItemCount - list_labItems.VisibleItems);
                }
                // When there are fewer labs than visible rows the clamp above goes negative, and
                // like zero it skips DisplayList, leaving the list at its current position.
                if (scrollPosition > 0)
                {
                    list_labItems.DisplayList(scrollPosition);
                }
                // With no group chosen yet, the first lab's PrimaryRecipeGroup is used, with the
                // index fields still at 0. First() throws on an empty lab list. If the remembered
                // row is not on screen, GetItemByDataIndex gives no ElixirLabListItem and
                // OnItemSelected does nothing.
                OnItemSelected(_recipeGroupId != null ? _recipeGroupId : _elixirLabs.First().PrimaryRecipeGroup, list_labItems.GetItemByDataIndex(_selectedItemIndex) as ElixirLabListItem, _selectedSubItemIndex);
                IsDataUpToDate = true;
            }
        }

        /// <inheritdoc />
        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
        }


        /// <inheritdoc />
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            // List events
            list_labItems.ItemData += LabItemsItemDataHandler;
            list_actionItems.ItemData += ActionItemsItemDataHandler;
            // UFD
            btn_hint.TouchEnd += HintTouchEndHandler;
        }

        /// <inheritdoc />
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            // List events
            list_labItems.ItemData -= LabItemsItemDataHandler;
            list_actionItems.ItemData -= ActionItemsItemDataHandler;
            // UFD
            btn_hint.TouchEnd -= HintTouchEndHandler;
        }

        /// <summary>
        /// Binds the recipe at the row's data index. This relies on list_actionItems.ItemCount
        /// having been set from _currentRecipes.Count in OnItemSelected.
        /// </summary>
        private void ActionItemsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as ElixirLabActionItem;
            item.RecipeData = _currentRecipes[e.ItemIndex];
            item.RefreshDisplay(Root);
            // The callback is assigned on every bind, so any row reused by the list reports its
            // combine tap back to this menu.
            item.OnElixirCombined = OnElixirCombinationStarted;
        }

        /// <summary>
        /// Event handler for Combine Elixir button click
        /// </summary>
        /// <param name="item">Pressed action item</param>
        private void OnElixirCombinationStarted(ElixirLabActionItem item)
        {   
            // The task is not awaited; exceptions inside the request are handled by its own catch,
            // and the menu's taskTokenSource token lets it stop after the server answers.
            MoreAsync.FireAndForgetTask(ElixirCombinationRequest(item, taskTokenSource.Token));
        }

        /// <summary>
        /// Request manager handler for Combine Elixir button click
        /// </summary>
        /// <param name="item">The action item of recipe to be combined</param>
        private async Task ElixirCombinationRequest(ElixirLabActionItem item, CancellationToken ct)
        {
            MetaComponent meta = Stage.World?.GetGlobalComponent<MetaComponent>();
            // If the world or MetaComponent is missing, recipeData stays null and the local
            // currency check below is skipped, letting the server decide.
            ElixirRecipeData recipeData = meta?.GetElixirRecipe(item.RecipeData.RecipeId);

            // This local check returns before the throbber starts, so no TransactionEnd call is
            // needed on this path.
            if (recipeData != null && !Root.Profile.HasEnoughCurrency(recipeData.CostCurrencyId, recipeData.CostQty))
            {
                NotEnoughCurrencyPopUp popUp = new NotEnoughCurrencyPopUp(recipeData.CostCurrencyId, MenuStack, recipeData.CostQty, Root);
                popUp.Name = "mc_popUp";
                Root.LayerPopUps.AddChild(popUp);
                popUp.Show();
                return;
            }
            try
            {
                // The transaction name here must match the one passed to TransactionEnd in the
                // finally block.
                Root?.GetControl<Throbber>().TransactionBegin("ElixirCombinationRequest", item.ActionButton);
                ElixirCombinationResponse response = await Stage.World.GetProfile().CombineElixirRequest(item.RecipeData.RecipeId);
                // A cancelled token throws here, after the server call has already completed; the
                // bare catch below then shows the unknown-error alert, and finally still ends the
                // throbber.
                ct.ThrowIfCancellationRequested();
                if (response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
                {
                    var rewards = new List<RewardVO>
                    {
                        new RewardVO(response.Reward, Root?.GetBridge<InventoryBridge>())
                    };
                    // Only one reward is built from the response. Both menus are flagged stale so
                    // each reloads its data on its next focus.
                    MenuStack.Push(typeof(Rewards), new RewardsParams(rewards));
                    //update the ui data
                    IsDataUpToDate = false;
                    MenuStack.GetMenuByType<ChampionInventory>().IsDataUpToDate = false;
                   
                }
                else
                {
                    switch (response.SubStatus)
                    {
                        case ElixirCombinationStatus.BadRequest:
                            Root?.GetControl<GenericAlert>().Alert(response.Status.ToString());
                            break;

                        case ElixirCombinationStatus.NotEnoughCurrency:
                            // The popup is shown only if the local profile also reports too little
                            // currency; otherwise this sub-status gives no feedback.
                            if (recipeData != null && !Root.Profile.HasEnoughCurrency(recipeData.CostCurrencyId, recipeData.CostQty))
                            {
                                NotEnoughCurrencyPopUp popUp = new NotEnoughCurrencyPopUp(recipeData.CostCurrencyId, MenuStack, recipeData.CostQty, Root);
                                popUp.Name = "mc_popUp";
                                Root.LayerPopUps.AddChild(popUp);
                                popUp.Show();
                            }
                            break;

                        case ElixirCombinationStatus.NotEnoughMaterial:
                            // MaterialQty >= ResultQty is treated as a combine and smaller as a
                            // split, which picks the alert title; for example 3 materials into 1
                            // result uses the combine title, 1 into 3 the split title.
                            if (recipeData.MaterialQty >= recipeData.ResultQty)
                            {
                                Root?.GetControl<GenericAlert>().Alert("menu.elixir_lab_error_not_enough_material_body",
                                    "menu.elixir_lab_error_combine_not_enough_material_title");
                            }
                            else
                            {
                                Root?.GetControl<GenericAlert>().Alert("menu.elixir_lab_error_not_enough_material_body",
                                    "menu.elixir_lab_error_split_not_enough_material_title");
                            }
                            break;

                        case ElixirCombinationStatus.InternalError:
                            // Same combine-or-split test as above, choosing the title and body
                            // string IDs for an internal error.
                            if (recipeData.MaterialQty >= recipeData.ResultQty)
                            {
                                Root?.GetControl<GenericAlert>().Alert("menu.upgradegear_orb_gear_reroll_not_done",
                                    "menu.elixir_lab_error_combine_not_enough_material_title");
                            }
                            else
                            {
                                Root?.GetControl<GenericAlert>().Alert("menu.upgradegear_orb_error_internal_error_body",
                                    "menu.elixir_lab_error_split_not_enough_material_title");
                            }
                            break;

                        // Any other sub-status ends the request with no message.
                        default:
                            break;
                    }
                }

            }
            catch
            {
                // Catches every exception, including the cancellation thrown after the await.
                Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_unknown_title");
            }
            finally
            {
                Root?.GetControl<Throbber>().TransactionEnd("ElixirCombinationRequest");
            }
        }

        /// <summary>
        /// Binds a lab row and resets the highlight on all its icons, since rows can be reused,
        /// then highlights the remembered icon only on the remembered row.
        /// </summary>
        void LabItemsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as ElixirLabListItem;
            item.ElixirLabData = _elixirLabs[e.ItemIndex];
            item.RefreshDisplay(Root);
            item.OnItemSelected = OnItemSelected;

            foreach (ElixirLabListIcon labIcon in item.ListElixirIcons.GetAllDisplayItems())
            {
                labIcon.AssetSelected.Visible = false;
            }
            if (_selectedItemIndex == e.ItemIndex)
            {
                (item.ListElixirIcons.GetItemByDataIndex(_selectedSubItemIndex) as ElixirLabListIcon).AssetSelected.Visible = true;
            }
        }

        /// <summary>
        /// Called from OnFocusIn to restore the selection and as each lab row's icon-tap callback.
        /// It does nothing when either the group ID or the row is null.
        /// </summary>
        void OnItemSelected(string recipeGroupId, ElixirLabListItem item, int subItemIndex)
        {
            if (recipeGroupId != null && item != null)
            {
                var selectedIcon = item.ListElixirIcons.GetItemByDataIndex(subItemIndex) as ElixirLabListIcon;
                // The select sound plays only for an icon not yet highlighted, so tapping the
                // current icon again, or the restore in OnFocusIn after LabItemsItemDataHandler
                // has highlighted it, is silent.
                if (!selectedIcon.AssetSelected.Visible)
                {
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_select");
                }

                MetaComponent meta = Stage.World.GetGlobalComponent<MetaComponent>();
                _currentRecipes = meta.GetElixirRecipesByRecipeGroup(recipeGroupId);

                // ItemCount is set after _currentRecipes is replaced, so recipe rows bound from it
                // read the new group's list.
                list_actionItems.ItemCount = _currentRecipes.Count;
                _recipeGroupId = recipeGroupId;
                // The stored row index is the data index, not the screen position, which OnFocusIn
                // compares against the scroll value and LabItemsItemDataHandler against
                // e.ItemIndex.
                _selectedItemIndex = list_labItems.GetItemIndex(item);
                _selectedSubItemIndex = subItemIndex;
                // Clears highlights on every displayed row, not just this one, so exactly one icon
                // stays highlighted across the lab list.
                foreach (ElixirLabListItem otherItem in list_labItems.GetAllDisplayItems())
                {
                    foreach (ElixirLabListIcon labIcon in otherItem.ListElixirIcons.GetAllDisplayItems())
                    {
                        labIcon.AssetSelected.Visible = false;
                    }
                }
                selectedIcon.AssetSelected.Visible = true;
            }
        }

        private void HintTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The "elixirlab" key selects which hint content the Hints menu shows.
            HintParams hintParams = new HintParams("elixirlab");
            MenuStack.Push(typeof(Hints), hintParams);
        }
    }
}
