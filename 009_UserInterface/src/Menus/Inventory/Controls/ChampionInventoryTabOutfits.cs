/*
 * Shows one champion's outfits as a paged panel. RefreshData loads the outfit list for
 * SelectedChampionVO into the indicator list, and each selection in that list triggers
 * RefreshDisplay. RefreshDisplay resets every button and label, then fills them for one of three
 * cases: the classic look, an owned outfit (equipped or not), or a locked outfit with its unlock
 * prices. The redraw and the touch handlers share _skinDatas and _currentOutfitData, and every
 * unlock, equip, upgrade and debug request acts on _currentOutfitData and the selected champion's
 * element. Unlock and upgrade first pass a confirmation alert. All these requests run
 * asynchronously inside a throbber transaction and redraw afterwards; every one except unlock also
 * raises OnChampionStatsChanged.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.Patterns;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;

using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Game;

using UserInterface.Managers;
using UserInterface.Utilities;

using Color = Ixtarex.Engine.Color32;

using ASEARootManager = UserInterface.Managers.RootManager;

using AssetBase = UserInterface.Components.AssetBase;
using BitmapBase = UserInterface.Components.BitmapBase;
using ChallengeBridge = UserInterface.Bridges.Challenge.ChallengeBridge;
using ChallengeItemVO = UserInterface.Bridges.Challenge.VO.ChallengeItemVO;
using ChampionVO = UserInterface.Bridges.PlayerProfile.VO.ChampionVO;
using ContainerBase = UserInterface.Components.ContainerBase;
using ElementIcon = UserInterface.Controls.CommonMisc.ElementIcon;
using GameCRMComponent = Game.GameCrmComponent;
using GenericAlert = UserInterface.Controls.GenericAlert.GenericAlert;
using ListBase = UserInterface.Components.ListBase;
using PurchaseButton3 = UserInterface.Controls.CommonButtons.PurchaseButton3;
using ShopBridge = UserInterface.Bridges.Shop.ShopBridge;
using SimpleButton = UserInterface.Controls.CommonButtons.SimpleButton;
using SoundBridge = UserInterface.Bridges.Sound.SoundBridge;
using TextBase = UserInterface.Components.TextBase;
using Throbber = UserInterface.Controls.Throbber.Throbber;

namespace UserInterface.Menus.Inventory.Controls
{
    /// <summary>
    /// Every widget goes on mc_content except the battle-rating widget, which is added to this
    /// container directly. Listeners learn which outfit is shown through UpdateOutfit, which is
    /// called at the end of each redraw.
    /// </summary>
    public class ChampionInventoryTabOutfits : ContainerBase
    {
        /// <summary>
        /// Holds the outfit that the last RefreshDisplay pass resolved for the selected indicator.
        /// The shop, unlock, equip, upgrade and debug handlers all act on it, so a redraw must set
        /// it before those buttons are used. It is swapped for the component's fuller record when
        /// the list entry lacks OutfitUps.
        /// </summary>
        private OutfitData _currentOutfitData;
        /// <summary>
        /// Holds the outfits for SelectedChampionVO's HeroID, loaded by RefreshData. Its order is
        /// the order of the dots in list_indicators, so SelectedIndex indexes straight into it.
        /// </summary>
        private List<OutfitData> _skinDatas;
        /// <summary>
        /// Works as a one-shot flag: the battle-rating setter plays the gain animation only while
        /// this is true and clears it after playing. It must be set true again before the next gain
        /// can animate.
        /// </summary>
        public bool ShowBattleRatingUpgradeAnimation { get; set; } = true;

        /// <summary>
        /// Set this champion before calling RefreshData, which does nothing while it is null.
        /// </summary>
        public ChampionVO SelectedChampionVO;
        public Element ChampionElement
        {
            get => mc_championElement.Element;
            // Besides updating the icon, the setter builds the glow image path from the element's
            // lower-cased name; for example, an element named Water gives glow_element_water.png.
            // The glow is hidden for Neutral.
            set
            {
                mc_championElement.Element = value;
                mc_elementGlow.Img = "menuHeroInventory/glow_element_" + value.ToString().ToLower() + ".png";
                mc_elementGlow.Visible = !(value == Element.Neutral);
            }
        }

        /// <summary>
        /// Called at the end of each RefreshDisplay pass that reaches a result. The classic look
        /// passes (null, null, null). Otherwise it passes the shown outfit, an unlock cost or null,
        /// and the upgrade-cost map, which is null unless an upgrade button was filled in that
        /// pass.
        /// </summary>
        public Action<OutfitData, OutfitUnlockCost, Dictionary<string, int>> UpdateOutfit;

        private int _championBattleRating;
        public int ChampionBattleRating
        {
            get => _championBattleRating;
            set
            {
                // A running gain animation is ended first, even when the assigned value is
                // unchanged, so any reassignment cuts it short.
                if (mc_battleRatingUpgrade.Visible)
                {
                    mc_battleRatingUpgrade.EndAnimation();
                }

                if (_championBattleRating == value) return;

                // Only a visible panel receiving a positive rating shows the gain. The widget's
                // old value is set to 0 and its current value to the difference, so going from
                // 1200 to 1350 shows 150. The new value is stored in both paths.
                if (Visible && value > 0)
                {
                    mc_battleRatingUpgrade.oldBattleRating = 0;
                    mc_battleRatingUpgrade.currentBattleRating = value - _championBattleRating;
                    // The animation plays once per raising of the flag; later gains only update
                    // the widget's numbers until a caller sets the flag true again.
                    if (ShowBattleRatingUpgradeAnimation)
                    {
                        mc_battleRatingUpgrade.ShowAnimation();
                        ShowBattleRatingUpgradeAnimation = false;
                    }

                    _championBattleRating = value;
                    return;
                }
                else
                {
                    _championBattleRating = value;
                }
            }
        }

        public string RarityTypeStrId
        {
            get => tf_rarityType.StringID;
            set => tf_rarityType.StringID = value;
        }

        private int _level;
        public int OutfitLevel
        {
            get => _level;
            set
            {
                // Assigning the level redraws tf_level every time, even when the value is
                // unchanged. RefreshDisplay writes it twice for owned outfits (0, then the real
                // level), and the last write wins.
                _level = value;
                RefreshLevelText();
            }
        }

        private bool _isOutfitLevelMaxed = false;
        /// <summary>
        /// Switches tf_level between the level counter and the max-level text. RefreshDisplay never
        /// changes this flag, so it keeps whatever value a caller last gave it.
        /// </summary>
        public bool IsOutfitLevelMaxed
        {
            get => _isOutfitLevelMaxed;
            set
            {
                _isOutfitLevelMaxed = value;
                RefreshLevelText();
            }
        }

        /// <summary>
        /// Raised after a successful equip, unequip or upgrade and after the debug add or remove,
        /// so listeners can recompute the champion's stats. A successful unlock does not raise it.
        /// </summary>
        public EventHandler OnChampionStatsChanged;

        private TextBase tf_championName;

        private ElementIcon mc_championElement;
        private AssetBase mc_levelBackground;
        private AssetBase mc_elementGlow;
        private AssetBase mc_elementSeparator;
        private AssetBase mc_rarityIcon;
        private Sprite mc_equipped;

        private TextBase tf_rarityType;
        private TextBase tf_level;
        private TextBase tf_extraMsgOnTop;
        private TextBase tf_extraMsgOnBottom;
        private TextBase tf_bonus;
        private TextBase tf_orLabel;
        private TextBase tf_equipped;
        private TextBase tf_equippedShadow;

        private ListBase list_indicators;
        private ListBase list_stats;

        private SimpleButton btn_prev;
        private SimpleButton btn_next;
        private SimpleButton btn_equip;
        private SimpleButton btn_unequip;
        private SimpleButton btn_add;
        private SimpleButton btn_remove;

        private PurchaseButton3 btn_upgrade;
        private PurchaseButton3 btn_unlock1;
        private PurchaseButton3 btn_unlock2;

        private AssetBase mc_levelSeparator;

        private SimpleButton btn_shop;

        /// <summary>
        /// Plays the battle-rating gain; only the ChampionBattleRating setter drives it.
        /// </summary>
        private BattleRatingUpgrade mc_battleRatingUpgrade;

        /// <summary>
        /// Builds every child with fixed coordinates. Several widgets share a spot: btn_unlock1,
        /// btn_shop and btn_upgrade at (230, 790); btn_equip and btn_unequip at (640, 790); btn_add
        /// and btn_remove at (710, 685). RefreshDisplay shows the members of each group only in
        /// mutually exclusive cases.
        /// </summary>
        public ChampionInventoryTabOutfits()
        {
            mc_levelBackground = new AssetBase(Assets.menuOutfits.outfit_frame_infos) { Name = "mc_levelBackground", X = 234, Y = 278 };
            mc_content.AddChild(mc_levelBackground);

            AssetBase mc_raritySeparator = new AssetBase(Assets.menuOutfits.outfit_frame_infos_separator) { Name = "mc_raritySeparator", X = 422, Y = 288 };
            mc_content.AddChild(mc_raritySeparator);

            mc_levelSeparator = new AssetBase(Assets.menuOutfits.outfit_frame_infos_separator) { Name = "mc_levelSeparator", X = 662, Y = 288 };
            mc_content.AddChild(mc_levelSeparator);

            tf_rarityType = new TextBase 
            { 
                Name = "tf_rarityType", 
                X = 236,
                Y = 404, 
                Width = 192, 
                FontName = "Roboto", 
                FontSize = 30,
                TextColor = 0x9698f4, 
                IsUpperCase = true
            };
            mc_content.AddChild(tf_rarityType);

            mc_rarityIcon = new AssetBase 
			{ 
				Name = "mc_rarityIcon",
				ScaleX = 0.9f,
				ScaleY = 0.9f,
                X = 265,
                Y = 275,
			};
			mc_content.AddChild(mc_rarityIcon);

            // The glow is created without an image; the ChampionElement setter supplies one.
            mc_elementGlow = new AssetBase() { Name = "mc_elementGlow", X = 200, Y = 140 };
            mc_content.AddChild(mc_elementGlow);

            mc_elementSeparator = new AssetBase(Assets.menuHeroInventory.infos_separator) { Name = "mc_elementSeparator", X = 342, Y = 173, Height = 79 };
            mc_content.AddChild(mc_elementSeparator);  
            mc_championElement = new ElementIcon
            {
                Name = "mc_championElement",
                X = 274,
                Y = 212,
                ScaleX = 0.65f,
                ScaleY = 0.65f
            };
            mc_content.AddChild(mc_championElement);

			// Carries status text above the stats, such as "unlocked always" for the classic look
			// or the locked-outfit message. RefreshDisplay hides it for owned outfits.
			tf_extraMsgOnTop = new TextBase 
			{
				Name = "tf_extraMsgOnTop",
				X = 460,
				Y = 352,
				FontName = "Roboto",
				FontSize = 30,
				TextColor = 15696127,
				Width = 500,
				UseDefaultShadow = false,
			};
            mc_content.AddChild(tf_extraMsgOnTop);

            // Multiline message under the stats. RefreshDisplay places it at Y 610 for the classic
            // look and moves it to Y 800 for the limited-availability message.
            tf_extraMsgOnBottom = new TextBase 
			{ 
				Name = "tf_extraMsgOnBottom",
				X = 250,
				Y = 610,
				FontName = "Roboto",
				FontSize = 35,
				TextColor = 15396086,
				Width = 800,
				UseDefaultShadow = false,
                AntiSpillType = AntiSpillType.Default,
                Multiline = true,
                Filters = Config.TextColors.DeepPurpleShadowLarge,
            };
            mc_content.AddChild(tf_extraMsgOnBottom);  

            // Its text is written only by RefreshLevelText, through the OutfitLevel and
            // IsOutfitLevelMaxed setters.
            tf_level = new TextBase
            {
                Name = "tf_level",
                X = 425,
                Y = 355,
                FontSize = 50,
                TextColor = 15696127,
                Width = 250,
                IsUpperCase = true,
                UseDefaultShadow = false
            };
            mc_content.AddChild(tf_level);

            // Shows the formatted bonus of the owned outfit's current level; it is cleared for
            // locked outfits.
            tf_bonus = new TextBase 
			{ 
				Name = "tf_bonus",
				X = 710,
				Y = 355,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 15396086,
				Width = 300,
				Align = TextFormatAlign.Left,
				UseDefaultShadow = false
			};
            mc_content.AddChild(tf_bonus);          

            // The alignment is chosen once, from the language active when the panel is built, so a
            // later language change does not realign the name.
            tf_championName = new TextBase
            {
                Name = "tf_championName",
                X = 376,
                Y = 212,
                FontSize = 100,
                TextColor = 15396086,
                Width = 705,
                Align = UserInterface.Managers.LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left,
                UseDefaultShadow = false,
                Filters = new Filter[] { new GlowFilter(Color32.FromARGB(3138483619), 36f, 28f, 3) },
                AntiSpillType = AntiSpillType.Unit
            };
            mc_content.AddChild(tf_championName);

            // Rows are built by StatsItemCreationHandler and filled by StatsItemDataHandler. Mouse
            // input is disabled for the list and its rows.
            list_stats = new ListBase
            {
                Name = "list_stats",
                X = 232,
                Y = 462,
                CreateItemFunction = StatsItemCreationHandler,
                MouseEnabled = false,
                MouseChildren = false,
            };
            mc_content.AddChild(list_stats);

            // Shows one dot per outfit. RefreshData recomputes its X from the item count, so the
            // 1490 set here is only a starting value.
            list_indicators = new ListBase
            {
                Name = "list_indicators",
                X = 1490,
                Y = 880,
                CreateItemFunction = IndicatorsItemCreationHandler,
                MouseEnabled = false,
                MouseChildren = false,
            };
            mc_content.AddChild(list_indicators);

            btn_prev = new SimpleButton(Assets.menuMissions.mission_icon_arrow, true)
			{
				Name = "btn_prev",
                ScaleX = 0.85f,
				ScaleY = 0.85f,
				X = 1240,
				Y = 840,
                SfxTouchEnd = "sfx_ui_move"
			};
            mc_content.AddChild(btn_prev);

            // Reuses the previous-arrow asset rotated by 180 degrees so it points the other way.
            btn_next = new SimpleButton(Assets.menuMissions.mission_icon_arrow, true)
			{
				Name = "btn_next",
				ScaleX = 0.85f,
				ScaleY = 0.85f,
				RotationZ = 180f,
				X = 1690,
				Y = 840,
                SfxTouchEnd = "sfx_ui_move"
			};
            mc_content.AddChild(btn_next);

            // Shown by the layout step only when two purchase options stand side by side.
            tf_orLabel = new TextBase
			{
				Name = "tf_orLabel",
				X = 620,
				Y = 840,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 15396086,
				Width = 70,
				StringID = "menu.champions_outfit_or",
				UseDefaultShadow = false
			};
            mc_content.AddChild(tf_orLabel);

            // Groups the equipped label and its shadow, so a single Visible switch shows or hides
            // both.
            mc_equipped = new Sprite() { Name = "mc_equipped", MouseChildren = false };
            mc_content.AddChild(mc_equipped);

            // Added before tf_equipped so it draws underneath. It sits 2 units right and down of
            // the label to act as a drop shadow; both carry the same StringID, and RefreshDisplay
            // changes them together.
            tf_equippedShadow = new TextBase 
			{
				Name = "tf_equippedShadow",
				X = 1317,
				Y = 827,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 0,
                UseDefaultShadow = false,
				Width = 300, 
				StringID = "menu.champions_outfit_equipped",
			};
			mc_equipped.AddChild(tf_equippedShadow);

            tf_equipped = new TextBase
            {
                Name = "tf_equipped",
				X = 1315,
				Y = 825,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 15396086,
                UseDefaultShadow = false,
                Filters = Config.TextColors.LightBlueShadow,
				Width = 300, 
				StringID = "menu.champions_outfit_equipped",
			};
			mc_equipped.AddChild(tf_equipped);

            // Built without labels or prices; RefreshDisplay fills them just before showing the
            // button.
            btn_unlock1 = new PurchaseButton3(null, 1f)
			{
				Name = "btn_unlock1",
				X = 230,
				Y = 790
			};
            mc_content.AddChild(btn_unlock1);

            btn_unlock2 = new PurchaseButton3(null, 1f)
			{
				Name = "btn_unlock2",
				X = 710,
				Y = 790
			};
            mc_content.AddChild(btn_unlock2);

            // Replaces the first unlock button when the outfit is sold only through the shop; the
            // layout step may move it to X 430.
            btn_shop = new SimpleButton(Assets.commonButton.btn_large)
            {
                Name = "btn_shop",
                X = 230,
                Y = 790,
                LabelID = "menu.shop_title"
            };
            mc_content.AddChild(btn_shop);

            // Its currency fields double as the price source for UpgradeRequest, so RefreshDisplay
            // must fill them for the shown outfit.
            btn_upgrade = new PurchaseButton3(null, 1f)
			{
				Name = "btn_upgrade", 
				X = 230,
				Y = 790
			};
            mc_content.AddChild(btn_upgrade);

            // RefreshDisplay moves it between X 430 (classic look) and 640 (owned outfit).
            btn_equip = new SimpleButton(Assets.commonButton.btn_large)
			{
				Name = "btn_equip", 
				X = 640,
				Y = 790,
				LabelID = "menu.champions_outfit_equip",
			};
            btn_equip.Textfield.Filters = Config.TextColors.BasicShadow;
            mc_content.AddChild(btn_equip);

            btn_unequip = new SimpleButton(Assets.commonButton.btn_large)
			{
				Name = "btn_unequip",
				X = 640,
				Y = 790
			};
            btn_unequip.Textfield.Filters = Config.TextColors.BasicShadow;
            btn_unequip.LabelID = "menu.champions_outfit_unequip";
			mc_content.AddChild(btn_unequip);

            // Built here but not added to mc_content; Init adds this button and btn_add only when
            // the profile shows cheat menus. Their Visible flags in RefreshDisplay only have an
            // effect in that case.
            btn_remove = new SimpleButton(Assets.commonButton.btn_large)
			{
				Name = "btn_remove", 
				ScaleX = 0.8f,
				ScaleY = 0.8f,
				X = 710,
				Y = 685,
				LabelID = "Remove(cheat)"
			};

            btn_add = new SimpleButton(Assets.commonButton.btn_large)
			{
				Name = "btn_add",
				ScaleX = 0.8f,
				ScaleY = 0.8f,
				X = 710,
				Y = 685,
				LabelID = "Add(cheat)",
			};
            // Added to this container rather than to mc_content, and hidden until the
            // battle-rating setter shows it.
            mc_battleRatingUpgrade = new BattleRatingUpgrade
            {
                Name = "mc_battleRatingUpgrade",
                Y = 400,
                Visible = false,
                ShowPlus = true
            };

            AddChild(mc_battleRatingUpgrade);
        }

        /// <summary>
        /// Adds the two debug buttons only when Root.Profile.ShowCheatMenus is set; otherwise they
        /// exist and receive touch handlers but are never displayed.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            if (Root.Profile.ShowCheatMenus)
            {
                mc_content.AddChild(btn_add);
                mc_content.AddChild(btn_remove);
            }
        }

        /// <summary>
        /// Drops the outward callback and the champion reference before the base teardown. Any
        /// later RefreshDisplay pass then has no UpdateOutfit to notify.
        /// </summary>
        protected override void Destroy()
        {
            UpdateOutfit = null;
            SelectedChampionVO = null;
            base.Destroy();
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnregisterEventListeners; keep the two
        /// lists in step when adding a handler.
        /// </summary>
        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            list_indicators.ItemSelect += IndicatorsItemSelectHandler;
            list_indicators.ItemDeselect += IndicatorsItemDeselectHandler;
            list_stats.ItemData += StatsItemDataHandler;
            btn_prev.TouchEnd += PrevBtnTouchEndHandler;
            btn_next.TouchEnd += NextBtnTouchEndHandler;
            btn_unlock1.TouchEnd += UnlockBtn1TouchEndHandler;
            btn_unlock2.TouchEnd += UnlockBtn2TouchEndHandler;
            btn_upgrade.TouchEnd += UpgradeBtnTouchEndHandler;
            btn_add.TouchEnd += AddBtnTouchEnd;
            btn_remove.TouchEnd += RemoveBtnTouchEnd;
            btn_equip.TouchEnd += EquipBtnTouchEnd;
            btn_unequip.TouchEnd += UnequipBtnTouchEnd;
            btn_shop.TouchEnd += ShopTouchEndHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            list_indicators.ItemSelect -= IndicatorsItemSelectHandler;
            list_indicators.ItemDeselect -= IndicatorsItemDeselectHandler;
            list_stats.ItemData -= StatsItemDataHandler;
            btn_prev.TouchEnd -= PrevBtnTouchEndHandler;
            btn_next.TouchEnd -= NextBtnTouchEndHandler;
            btn_unlock1.TouchEnd -= UnlockBtn1TouchEndHandler;
            btn_unlock2.TouchEnd -= UnlockBtn2TouchEndHandler;
            btn_upgrade.TouchEnd -= UpgradeBtnTouchEndHandler;
            btn_add.TouchEnd -= AddBtnTouchEnd;
            btn_remove.TouchEnd -= RemoveBtnTouchEnd;
            btn_equip.TouchEnd -= EquipBtnTouchEnd;
            btn_unequip.TouchEnd -= UnequipBtnTouchEnd;
            btn_shop.TouchEnd -= ShopTouchEndHandler;
        }

        /// <summary>
        /// Chooses the shop section from the current outfit. The two listed hero families get their
        /// own redirection type, the two listed outfit IDs get the event shop, and anything else,
        /// including no current outfit, gets the outfit shop. RawData receives an empty
        /// AchievementData before the redirection request.
        /// </summary>
        private void ShopTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            ChallengeItemVO cIVO = new ChallengeItemVO();

            if (_currentOutfitData != null &&(_currentOutfitData.HeroFamily == "maishiranui" || _currentOutfitData.HeroFamily == "kyokusanagi"))
            {
                cIVO.Type = RedirectionType.ShopSNK;
            }
            else if(_currentOutfitData != null && (_currentOutfitData.OutfitID == "raptor_witch" || _currentOutfitData.OutfitID == "snakelady_frankenstein"))
            {
                cIVO.Type = RedirectionType.ShopEvent;
            }
            else
            {
                cIVO.Type = RedirectionType.ShopOutfits;
            }
            cIVO.RawData = new AchievementData();
            Root.GetBridge<ChallengeBridge>().MissionRedirection(cIVO, true);
        }

        /// <summary>
        /// Builds one stats row: a frame plus a left-aligned text named tf_stat, which
        /// StatsItemDataHandler finds by that name. Rows stack 65 units apart, so row 2 sits at Y
        /// 130.
        /// </summary>
        DisplayObject StatsItemCreationHandler(int itemIndex, object[] args)
        {
            Sprite mc_stat = new Sprite() { Name = "mc_stat", MouseEnabled = false, MouseChildren = false };
            var frame = new AssetBase(Assets.menuOutfits.outfit_frame_stats) { Name = "mc_bg" };
            mc_stat.AddChild(frame);

            var tf_stat = new TextBase { FontName = "Roboto", FontSize = 30, Name = "tf_stat", Width = frame.Width + 200, X = 10, Y = 25,};
            tf_stat.Align = TextFormatAlign.Left;
            tf_stat.TextColor = 0x9698f4;
            mc_stat.AddChild(tf_stat);

            mc_stat.Y = itemIndex * 65;
            return mc_stat;
        }

        /// <summary>
        /// Fills a stats row from the outfit selected in list_indicators. The non-MOBA filter here
        /// must match the one RefreshDisplay uses for list_stats.ItemCount, so that ItemIndex
        /// points into the same filtered list.
        /// </summary>
        void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            TextBase tf_stat = ((e.DisplayItem as Sprite).GetChildByName("tf_stat") as TextBase);
            OutfitSellingPointData selPoint = null;
            if(SelectedChampionVO.IsMOBACompatible)
            {
                selPoint = _skinDatas[list_indicators.SelectedIndex].SellingPoints[e.ItemIndex];
            }
            else
            {
                selPoint = _skinDatas[list_indicators.SelectedIndex].SellingPoints.FindAll(x => !x.ShowOnlyIfMoba)[e.ItemIndex];
            }
            
            // A selling point without a stat name is shown as its localized text alone.
            if (string.IsNullOrEmpty(selPoint.Statname))
            {
                tf_stat.Text = LocalizationManager.FromStringID(selPoint.SellingPointLocID);
            }
            else
            {
                // Otherwise the abbreviation key is built from Statname; for example, Statname
                // "atk" reads menu.common_champion_stat_atk_abbr_caps. The selling-point string is
                // then formatted with (first amount, stat name, second amount), and missing
                // amounts become 0.
                string statName = LocalizationManager.FromStringID("menu.common_champion_stat_" + selPoint.Statname + "_abbr_caps");
                int firstBonus = selPoint.Amount != null && selPoint.Amount.Count > 0 ? selPoint.Amount[0] : 0;
                int secondBonus = selPoint.Amount != null && selPoint.Amount.Count > 1 ? selPoint.Amount[1] : 0;
                tf_stat.Text = LocalizationManager.ParseStringID(selPoint.SellingPointLocID, firstBonus, statName, secondBonus);
            }
        }

        /// <summary>
        /// Places dots 50 units apart starting at X 0; RefreshData shifts the whole list
        /// horizontally.
        /// </summary>
        DisplayObject IndicatorsItemCreationHandler(int itemIndex, object[] args)
        {
            BitmapBase indicator = new BitmapBase(Assets.menuOutfits.outfit_slot_empty) { Name = "item_" + itemIndex, X = itemIndex * 50 };
            indicator.Center(0.5f);
            return indicator;
        }

        /// <summary>
        /// Swaps the dot to the full image and re-centers it, since the new image changes the
        /// pivot. It then redraws the whole panel for the newly selected outfit.
        /// </summary>
        void IndicatorsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            BitmapBase indicator = e.DisplayItem as BitmapBase;
            if (indicator != null)
            {
                indicator.Img = Assets.menuOutfits.outfit_slot_full;
                indicator.Center(0.5f);
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Only restores the empty image and re-centers it; the panel redraw happens in the select
        /// handler.
        /// </summary>
        void IndicatorsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            BitmapBase indicator = e.DisplayItem as BitmapBase;
            if (indicator != null)
            {
                indicator.Img = Assets.menuOutfits.outfit_slot_empty;
                indicator.Center(0.5f);
            }
        }

        /// <summary>
        /// Only moves the selection within bounds. Any redraw comes through the list's selection
        /// handler, not from here.
        /// </summary>
        void PrevBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (list_indicators.SelectedIndex > 0)
            {
                list_indicators.SelectedIndex--;
            }
        }

        void NextBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (list_indicators.SelectedIndex < list_indicators.ItemCount - 1)
            {
                list_indicators.SelectedIndex++;
            }
        }

        /// <summary>
        /// Builds the confirmation text from the localized element name and the hero name formatted
        /// through the outfit's NameLocID. The final 0 is what OnUnlockOutfitConfirmed reads back
        /// from args.Params as the cost index, which selects UnlockCost[0].
        /// </summary>
        void UnlockBtn1TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            string elemName = LocalizationManager.FromStringID("menu.common_element_" + SelectedChampionVO.Element.ToString().ToLower());
            string heroName = LocalizationManager.FromStringID("champions.name_" + _currentOutfitData.HeroFamily + "_" + SelectedChampionVO.Element.ToString().ToLower());
            heroName = LocalizationManager.ParseStringID(_currentOutfitData.NameLocID, heroName);
			string text = LocalizationManager.ParseStringID("menu.shop_outfits_popup_confirm_single_body", elemName, heroName);
			
            Root.GetControl<GenericAlert>().Alert(text, "menu.shop_outfits_popup_confirm_single_title",
                "menu.common_btn_ok", "menu.common_btn_cancel", OnUnlockOutfitConfirmed, true, false, null, 0);
        }

        /// <summary>
        /// Identical to the first unlock handler except for the final 1, which becomes cost index 1
        /// and selects UnlockCost[1].
        /// </summary>
        void UnlockBtn2TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            string elemName = LocalizationManager.FromStringID("menu.common_element_" + SelectedChampionVO.Element.ToString().ToLower());
            string heroName = LocalizationManager.FromStringID("champions.name_" + _currentOutfitData.HeroFamily + "_" + SelectedChampionVO.Element.ToString().ToLower());
            heroName = LocalizationManager.ParseStringID(_currentOutfitData.NameLocID, heroName);
            string text = LocalizationManager.ParseStringID("menu.shop_outfits_popup_confirm_single_body", elemName, heroName);
            Root.GetControl<GenericAlert>().Alert(text, "menu.shop_outfits_popup_confirm_single_title",
                "menu.common_btn_ok", "menu.common_btn_cancel", OnUnlockOutfitConfirmed, true, false, null, 1);

        }

        /// <summary>
        /// Only an explicit confirm starts the request. The request is tied to the level's
        /// cancellation token and is not awaited, so UnlockOutfitRequest handles its own errors.
        /// </summary>
        void OnUnlockOutfitConfirmed(object sender, UserInterface.Controls.GenericAlert.PopUpAnswer args)
        {
            if (args.Action == UserInterface.Controls.GenericAlert.PopUpAnswer.PopUpAction.Confirm)
            {
                UnlockOutfitRequest((int)args.Params, Stage.World.LevelCancellationToken).FireAndForgetTask();
            }
        }

        /// <summary>
        /// Equip and unequip use the same request with opposite flags; neither asks for
        /// confirmation.
        /// </summary>
        void EquipBtnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            EquipRequest(Stage.World.LevelCancellationToken, true).FireAndForgetTask();
        }

        void UnequipBtnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            EquipRequest(Stage.World.LevelCancellationToken, false).FireAndForgetTask();
        }

        /// <summary>
        /// Asks for confirmation with fixed strings; the price appears only on the button itself.
        /// </summary>
        void UpgradeBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<GenericAlert>().Alert("outfits.popup_upgrade_outfit_confirm_body", "outfits.popup_upgrade_outfit_confirm_title",
                "menu.common_btn_ok", "menu.common_btn_cancel", OnUpgradeOutfitConfirmed, true, false);
        }

        void OnUpgradeOutfitConfirmed(object sender, UserInterface.Controls.GenericAlert.PopUpAnswer args)
        {
            if (args.Action == UserInterface.Controls.GenericAlert.PopUpAnswer.PopUpAction.Confirm)
            {
                UpgradeRequest(Stage.World.LevelCancellationToken).FireAndForgetTask();
            }
        }

        /// <summary>
        /// Debug action, reachable only when Init added btn_remove.
        /// </summary>
        void RemoveBtnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            RemoveRequest(Stage.World.LevelCancellationToken).FireAndForgetTask();
        }

        void AddBtnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            AddRequest(Stage.World.LevelCancellationToken).FireAndForgetTask();
        }

        /// <summary>
        /// Call after SelectedChampionVO changes. It reloads the outfit list, sizes the dot row and
        /// selects the equipped outfit, or the first one when nothing is equipped. It does nothing
        /// until Root, Stage and the champion are all available.
        /// </summary>
        public void RefreshData()
        {
            if (Root != null && Stage != null && SelectedChampionVO != null)
            {
                OutfitDataComponent outfitDataComponent = Stage.World.GetGlobalComponent<OutfitDataComponent>();
                _skinDatas = outfitDataComponent.GetOutfitDataListByHeroId(SelectedChampionVO.HeroID);
                if (_skinDatas.Count > 0)
                {
                    list_indicators.ItemCount = _skinDatas.Count;
                    if (SelectedChampionVO.EquippedOutfit != null)
                        list_indicators.SelectedIndex = _skinDatas.FindIndex(x => x.OutfitID == SelectedChampionVO.EquippedOutfit);
                    else
                        list_indicators.SelectedIndex = 0;
                }
                else
                {
                    // With no outfits, one placeholder dot is shown and paging is disabled.
                    // RefreshDisplay then takes the classic branch because _skinDatas is empty.
                    btn_next.MouseEnabled = false;
                    btn_prev.MouseEnabled = false;
                    list_indicators.ItemCount = 1;
                    list_indicators.SelectedIndex = 0;
                }
                // Shifts the dot row left by ItemCount * 25; with 4 dots the list sits at 1490 - 4
                // * 50 * 0.5 = 1390.
                list_indicators.X = 1490 - list_indicators.ItemCount * 50 * 0.5f;
            }
        }

        /// <summary>
        /// Redraws the panel for list_indicators.SelectedIndex. It first enables paging except at
        /// either end, then hides every action button, the "or" label and the equipped badge, so
        /// each branch below shows only what applies. A widget left out of this reset would keep
        /// its state from the previously shown outfit.
        /// </summary>
        void RefreshDisplay()
        {
            int index = list_indicators.SelectedIndex;
			btn_next.MouseEnabled = true;
			btn_prev.MouseEnabled = true;
			if (list_indicators.SelectedIndex == list_indicators.ItemCount - 1) btn_next.MouseEnabled = false;
			if (list_indicators.SelectedIndex == 0) btn_prev.MouseEnabled = false;

			btn_shop.Visible = false;
			btn_equip.Visible = false;
			btn_unequip.Visible = false;
			btn_remove.Visible = false;
			btn_add.Visible = false;

			btn_upgrade.Visible = false;
			btn_unlock1.Visible = false;
			btn_unlock2.Visible = false;
			
			tf_orLabel.Visible = false;
			mc_equipped.Visible = false;

			// Puts the unlock buttons back at their default spots, because an earlier pass's
			// layout step may have moved them to 430.
			btn_unlock1.X = 230;
			btn_unlock2.X = 710;

            Dictionary<string, int> upgradeCosts = null;

            // With nothing equipped, the badge shows the none-equipped text on every page.
            if(SelectedChampionVO != null && SelectedChampionVO.EquippedOutfit == null)
            {
                mc_equipped.Visible = true;
                tf_equipped.StringID = "menu.champions_outfit_none_equipped";
                tf_equippedShadow.StringID = "menu.champions_outfit_none_equipped";
            }

            OutfitDataComponent outfitDataComponent = Stage.World.GetGlobalComponent<OutfitDataComponent>();

            // Collects the keys of the component's Outfits map; the test below compares their part
            // before the first underscore.
            List<string> ownedOutfits = outfitDataComponent.Outfits.Keys.ToList();

            // The classic look is shown when there are no outfits, or on the first page when no
            // Outfits key shares its first underscore-separated part with the hero ID. For
            // example, hero ID "abc_fire" matches key "abc_gold" through "abc", which rules out
            // the classic branch.
            if (_skinDatas.Count == 0 || (index == 0 && SelectedChampionVO != null && !ownedOutfits.Exists(x => x.Split('_')[0] == SelectedChampionVO.HeroID.Split('_')[0])))
			{
                #region REGULAR OUTFIT
                tf_championName.StringID = SelectedChampionVO.NameStrId;
				ChampionElement = SelectedChampionVO.Element;
				RarityTypeStrId = "outfits.rarity_classic";
                mc_rarityIcon.Img = "_loaded/outfitRarities/icon_outfit_01.png";

                OutfitLevel = 0;

				tf_extraMsgOnTop.StringID = "outfits.top_msg_unlocked_always";
				tf_extraMsgOnBottom.StringID = "outfits.bottom_msg_classic_cannot_upgrade";

				tf_extraMsgOnTop.Visible = true;
                mc_levelSeparator.Visible = false;
				tf_extraMsgOnBottom.Visible = true;
				tf_extraMsgOnBottom.Y = 610;
				
				// The classic look offers the equip button only while some outfit is equipped, and
				// centers it at 430.
				if (SelectedChampionVO.EquippedOutfit != null)
				{
                    btn_equip.X = 430;
                    btn_equip.Visible = true;
				}
				
				tf_level.Visible = false;
				tf_bonus.Visible = false;
                
				// No stat rows are shown for the classic look.
				list_stats.ItemCount = 0;

                // Tells listeners that no outfit is shown.
                UpdateOutfit?.Invoke(null, null, null);
                #endregion
            }
            else
            {
                #region NOT REGULAR OUTFIT
                // Owned or locked outfit: the level, bonus and separator show by default and both
                // messages hide; the locked case below reverses part of that.
                tf_level.Visible = true;
				tf_bonus.Visible = true;
                mc_levelSeparator.Visible = true;

				tf_extraMsgOnTop.Visible = false;
				tf_extraMsgOnBottom.Visible = false;
				
				// Resets the shop button to its default spot, because an earlier layout step may
				// have moved it to 430.
				btn_shop.X = 230;

                // If the index is out of range, nothing below runs, and UpdateOutfit is not called
                // either.
                if (_skinDatas != null && _skinDatas.Count > index)
                {
                    _currentOutfitData = _skinDatas[index];
                    string heroName = LocalizationManager.FromStringID(SelectedChampionVO.NameStrId);
                    tf_championName.Text = LocalizationManager.ParseStringID(_currentOutfitData.NameLocID, heroName);
                    ChampionElement = SelectedChampionVO.Element;
                    RarityTypeStrId = string.Format("outfits.rarity_{0}", _currentOutfitData.Rarity.ToString().ToLower());
                    // Icon files are numbered from 1 while the rarity's enum value starts from its
                    // own base; a rarity with value 2 loads icon_outfit_03.png.
                    mc_rarityIcon.Img = string.Format("_loaded/outfitRarities/icon_outfit_0{0}.png", (int)_currentOutfitData.Rarity + 1);
                    OutfitLevel = 0;
                    // Reset before the owned branches set the real level; a locked outfit keeps 0.
                    if (SelectedChampionVO.IsMOBACompatible)
                    {
                        // The MOBA and non-MOBA counts must use the same filter as
                        // StatsItemDataHandler.
                        list_stats.ItemCount = _currentOutfitData.SellingPoints.Count;
                    }
                    else
                    {
                        list_stats.ItemCount = _currentOutfitData.SellingPoints.Where(x => !x.ShowOnlyIfMoba).Count();
                    }
                    // Holds the owned outfit records from the player profile; each branch matches
                    // a record by OutfitID and checks it is unlocked for the champion's element.
                    List<OutfitDef> ownedOutfitsDef = PlayerProfileSceneExtension.GetProfile(Stage.World).Outfits;
                    // A list entry without upgrade data is replaced by the component's full record
                    // for the same OutfitID before OutfitUps is indexed.
                    if (_currentOutfitData.OutfitUps == null)
                    {
                        _currentOutfitData = outfitDataComponent.GetOutfitData(_currentOutfitData.OutfitID);
                    }
                    // Equipped case: the champion has an Outfit, and its EquippedOutfit equals
                    // this outfit's ID.
                    if (SelectedChampionVO.Outfit != null && SelectedChampionVO.EquippedOutfit == _currentOutfitData.OutfitID)
                    {
                        OutfitDef currentOutfit = ownedOutfitsDef.Find(x => (x.OutfitID == _currentOutfitData.OutfitID) && x.IsUnlocked(SelectedChampionVO.Element));
                        OutfitLevel = currentOutfit.GetLevel(SelectedChampionVO.Element);
                        // OutfitUps is indexed directly by level, so it must hold an entry at
                        // position OutfitLevel.
                        OutfitData.OutfitUpData outfitUp = _currentOutfitData.OutfitUps[OutfitLevel];
                        string statName = "";
                        if (_currentOutfitData.SellingPoints != null && _currentOutfitData.SellingPoints.Count > 0)
                        {
                            statName = LocalizationManager.FromStringID("menu.common_champion_stat_" + _currentOutfitData.SellingPoints[0].Statname + "_abbr_caps");
                        }
                        string bonusToStat;
                        // The bonus number depends on the value type. A positive percent is
                        // formatted with its "%" stripped, because the localized string supplies
                        // the unit. A fractional flat value is scaled by 100, so 0.125 gives
                        // "12.5". A whole flat value is shown as is, so 30 gives "30".
                        if (outfitUp.PvEValue_percent > 0)
                        {
                            bonusToStat = TextUtilities.FormatPercentage(outfitUp.PvEValue_percent).Replace("%", "");
                        }
                        else if (outfitUp.PvEValue_flat != (int)outfitUp.PvEValue_flat)
                        {
                            bonusToStat = Math.Round(outfitUp.PvEValue_flat * 100, 2).ToString();
                        }
                        else
                        {
                            bonusToStat = Math.Round(outfitUp.PvEValue_flat, 2).ToString();
                        }
                        tf_bonus.Text = LocalizationManager.ParseStringID("outfits.top_msg_bonus", bonusToStat, statName);

                        // The upgrade button appears only while the level is below the last
                        // OutfitUps entry's OutfitUpLevel. The costs are those of the next level.
                        if (OutfitLevel < _currentOutfitData.OutfitUps.Last().OutfitUpLevel)
                        {
                            upgradeCosts = outfitDataComponent.GetUpgradeCost(currentOutfit.GetLevel(SelectedChampionVO.Element) + 1);
                            btn_upgrade.LabelID = "menu.champions_outfit_upgrade";
                            btn_upgrade.LabelAsset.Visible = true;
                            // When the first cost entry, in the map's enumeration order, is
                            // positive, it becomes the primary price and the last entry the
                            // secondary. Otherwise the last entry alone is the price, so {X: 0, Y:
                            // 500} shows only 500 Y.
                            if (upgradeCosts.First().Value > 0)
                            {
                                btn_upgrade.PrimaryCurrencyId = upgradeCosts.First().Key;
                                btn_upgrade.PrimaryCurrencyQty = upgradeCosts.First().Value;
                                btn_upgrade.SecondaryCurrencyId = upgradeCosts.Last().Key;
                                btn_upgrade.SecondaryCurrencyQty = upgradeCosts.Last().Value;
                            }
                            else
                            {
                                btn_upgrade.PrimaryCurrencyId = upgradeCosts.Last().Key;
                                btn_upgrade.PrimaryCurrencyQty = upgradeCosts.Last().Value;
                                btn_upgrade.SecondaryCurrencyId = null;
                                btn_upgrade.SecondaryCurrencyQty = 0;
                            }
                            btn_upgrade.RefreshDisplay();
                            btn_upgrade.Visible = true;
                        }

                        // For the equipped outfit, offer unequip and show the badge with its
                        // normal equipped text.
                        btn_unequip.Visible = true;
                        mc_equipped.Visible = true;
                        tf_equipped.StringID = "menu.champions_outfit_equipped";
                        tf_equippedShadow.StringID = "menu.champions_outfit_equipped";
                    }
                    else if (ownedOutfitsDef.Exists(x => (x.OutfitID == _currentOutfitData.OutfitID) && x.IsUnlocked(SelectedChampionVO.Element)))
                    {
                        OutfitDef currentOutfit = ownedOutfitsDef.Find(x => (x.OutfitID == _currentOutfitData.OutfitID) && x.IsUnlocked(SelectedChampionVO.Element));
                        OutfitLevel = currentOutfit.GetLevel(SelectedChampionVO.Element);
                        OutfitData.OutfitUpData outfitUp = _currentOutfitData.OutfitUps[OutfitLevel];
                        string statName = "";
                        if (_currentOutfitData.SellingPoints != null && _currentOutfitData.SellingPoints.Count > 0)
                        {
                            statName = LocalizationManager.FromStringID("menu.common_champion_stat_" + _currentOutfitData.SellingPoints[0].Statname + "_abbr_caps");
                        }
                        string bonusToStat;
                        if (outfitUp.PvEValue_percent > 0)
                        {
                            bonusToStat = TextUtilities.FormatPercentage(outfitUp.PvEValue_percent).Replace("%", "");
                        }
                        else if (outfitUp.PvEValue_flat != (int)outfitUp.PvEValue_flat)
                        {
                            bonusToStat = Math.Round(outfitUp.PvEValue_flat * 100, 2).ToString();
                        }
                        else
                        {
                            bonusToStat = Math.Round(outfitUp.PvEValue_flat, 2).ToString();
                        }
                        tf_bonus.Text = LocalizationManager.ParseStringID("outfits.top_msg_bonus", bonusToStat, statName);

                        // Same upgrade rule as the equipped branch, reading the level again from
                        // the owned record.
                        if (currentOutfit.GetLevel(SelectedChampionVO.Element) < _currentOutfitData.OutfitUps.Last().OutfitUpLevel)
                        {
                            upgradeCosts = outfitDataComponent.GetUpgradeCost(currentOutfit.GetLevel(SelectedChampionVO.Element) + 1);
                            btn_upgrade.LabelID = "menu.champions_outfit_upgrade";
                            btn_upgrade.LabelAsset.Visible = true;
                            if (upgradeCosts.First().Value > 0)
                            {
                                btn_upgrade.PrimaryCurrencyId = upgradeCosts.First().Key;
                                btn_upgrade.PrimaryCurrencyQty = upgradeCosts.First().Value;
                                btn_upgrade.SecondaryCurrencyId = upgradeCosts.Last().Key;
                                btn_upgrade.SecondaryCurrencyQty = upgradeCosts.Last().Value;
                            }
                            else
                            {
                                btn_upgrade.PrimaryCurrencyId = upgradeCosts.Last().Key;
                                btn_upgrade.PrimaryCurrencyQty = upgradeCosts.Last().Value;
                                btn_upgrade.SecondaryCurrencyId = null;
                                btn_upgrade.SecondaryCurrencyQty = 0;
                            }
                            btn_upgrade.RefreshDisplay();
                            btn_upgrade.Visible = true;
                        }

                        btn_equip.X = 640;
                        btn_equip.Visible = true;
                        btn_remove.Visible = true;
                    }
                    else
                    {
                        // Locked: shows the debug add button and the locked message, clears the
                        // bonus and hides the level. The unlock or shop options follow below.
                        btn_add.Visible = true;
                        tf_bonus.Text = "";
                        tf_extraMsgOnTop.Visible = true;
                        mc_levelSeparator.Visible = false;
                        tf_extraMsgOnTop.StringID = "outfits.top_msg_locked_unlockable";

                        tf_level.Visible = false;

                        OutfitUnlockCost unlockCost = null;

                        // Prices are considered only when the outfit has at least one unlock cost;
                        // otherwise no unlock or shop button appears.
                        if (_currentOutfitData.UnlockCost != null && _currentOutfitData.UnlockCost.Count > 0)
                        {
                            bool hasPrice = true;
                            // When a CRM user component exists, the status list it returns is
                            // copied onto the PurchaseSetting of every listed outfit in the shared
                            // OutfitDataComponent, using the first status or null. This outfit's
                            // status is checked only after that copy.
                            GameCRMComponent userCRMComp = GameApplication.Instance.World.CRM?.GetUserComponent<GameCRMComponent>();
                            if (userCRMComp != null)
                            {
                                userCRMComp.GetOutfitStatus().ForEach(x => outfitDataComponent.Outfits[x.Id].PurchaseSetting = x.Status.FirstOrDefault());
                                // "unavailable" hides every price and shows the limited message at
                                // Y 800. "shopexclusive" shows the shop button, which suppresses
                                // the first unlock button below.
                                if (outfitDataComponent.Outfits[_currentOutfitData.OutfitID].PurchaseSetting == "unavailable")
                                {
                                    hasPrice = false;
                                    tf_extraMsgOnBottom.StringID = "outfits.bottom_msg_limited";
                                    tf_extraMsgOnBottom.Visible = true;
                                    tf_extraMsgOnBottom.Y = 800;
                                }
                                else if (outfitDataComponent.Outfits[_currentOutfitData.OutfitID].PurchaseSetting == "shopexclusive")
                                {
                                    btn_shop.Visible = true;
                                }
                            }

                            if (hasPrice)
                            {
                                if (!btn_shop.Visible)
                                {
                                    // The first cost is offered only when PurchaseSetting is
                                    // hardonly or hardandsoft and the shop button is not shown.
                                    if (_currentOutfitData.PurchaseSetting == "hardonly" || _currentOutfitData.PurchaseSetting == "hardandsoft")
                                    {
                                        unlockCost = _currentOutfitData.UnlockCost.First();
                                        btn_unlock1.LabelID = "menu.champions_outfit_unlock";
                                        btn_unlock1.LabelAsset.Visible = true;
                                        btn_unlock1.PrimaryCurrencyId = unlockCost.PrimaryCurrencyId;
                                        btn_unlock1.PrimaryCurrencyQty = unlockCost.PrimaryCurrencyQty;
                                        btn_unlock1.Visible = true;
                                        // A cost without a secondary currency clears the button's
                                        // secondary currency ID, so a value from an earlier outfit
                                        // does not carry over.
                                        if (!string.IsNullOrEmpty(unlockCost.SecondaryCurrencyId))
                                        {
                                            btn_unlock1.SecondaryCurrencyId = unlockCost.SecondaryCurrencyId;
                                            btn_unlock1.SecondaryCurrencyQty = unlockCost.SecondaryCurrencyQty;
                                        }
                                        else
                                        {
                                            btn_unlock1.SecondaryCurrencyId = null;
                                        }
                                        btn_unlock1.RefreshDisplay();
                                    }
                                }

                                // The last cost is offered as a second option only when there are
                                // at least two costs and PurchaseSetting is softonly or
                                // hardandsoft. Unlike the first option, it does not depend on the
                                // shop button.
                                if (_currentOutfitData.UnlockCost.Count > 1)
                                {
                                    if (_currentOutfitData.PurchaseSetting == "softonly" || _currentOutfitData.PurchaseSetting == "hardandsoft")
                                    {
                                        unlockCost = _currentOutfitData.UnlockCost.Last();
                                        btn_unlock2.LabelAsset.Visible = true;
                                        btn_unlock2.LabelID = "menu.champions_outfit_unlock";
                                        btn_unlock2.PrimaryCurrencyId = unlockCost.PrimaryCurrencyId;
                                        btn_unlock2.PrimaryCurrencyQty = unlockCost.PrimaryCurrencyQty;
                                        btn_unlock2.Visible = true;
                                        if (!string.IsNullOrEmpty(unlockCost.SecondaryCurrencyId))
                                        {
                                            btn_unlock2.SecondaryCurrencyId = unlockCost.SecondaryCurrencyId;
                                            btn_unlock2.SecondaryCurrencyQty = unlockCost.SecondaryCurrencyQty;
                                        }
                                        else
                                        {
                                            btn_unlock2.SecondaryCurrencyId = null;
                                        }
                                        btn_unlock2.RefreshDisplay();
                                    }
                                }

                                // Layout cases: both unlock buttons keep 230 and 710 with the "or"
                                // label between them. A lone first button moves to 430. The shop
                                // with the second unlock keeps that unlock at 710 and shows the
                                // "or" label. The shop alone moves to 430, and a lone second
                                // button moves to 430.
                                if (btn_unlock1.Visible == true && btn_unlock2.Visible == true)
                                {
                                    tf_orLabel.Visible = true;
                                }
                                else if (btn_unlock1.Visible == true)
                                {
                                    btn_unlock1.X = 430;
                                }
                                else if (btn_shop.Visible == true)
                                {
                                    if (btn_unlock2.Visible == true)
                                    {
                                        btn_unlock2.X = 710;
                                        tf_orLabel.Visible = true;
                                    }
                                    else
                                    {
                                        btn_shop.X = 430;
                                    }
                                }
                                else if (btn_unlock2.Visible == true)
                                {
                                    btn_unlock2.X = 430;
                                }
                            }
                        }
                    }
                    
                    // The last unlock cost is passed on unless its primary currency is "Hard", in
                    // which case null is sent. An empty UnlockCost also sends null.
                    OutfitUnlockCost lastUnlockCost = _currentOutfitData.UnlockCost?.LastOrDefault();
                    // upgradeCosts is non-null only when an owned outfit filled its upgrade button
                    // in this pass.
                    UpdateOutfit?.Invoke(_currentOutfitData, lastUnlockCost != null && lastUnlockCost.PrimaryCurrencyId != "Hard" ? lastUnlockCost : null, upgradeCosts);
                }
                #endregion
            }
        }

        /// <summary>
        /// Checks both currencies of the chosen cost locally and shows the not-enough popup instead
        /// of calling the server. Without a ShopBridge, the checks are skipped and the request is
        /// sent anyway.
        /// </summary>
        async Task UnlockOutfitRequest(int costIdx, CancellationToken ct)
        {
            ShopBridge bridge = Root?.GetBridge<ShopBridge>();
            if (bridge != null)
            {
                OutfitUnlockCost currentOutfitUnlockCost = _currentOutfitData.UnlockCost[costIdx];
                if (currentOutfitUnlockCost.PrimaryCurrencyId != null && currentOutfitUnlockCost.PrimaryCurrencyQty > 0 && !bridge.Profile.HasEnoughCurrency(currentOutfitUnlockCost.PrimaryCurrencyId, currentOutfitUnlockCost.PrimaryCurrencyQty))
                {
                    bridge.ShowNotEnoughCurrencyPopUp(currentOutfitUnlockCost.PrimaryCurrencyId, currentOutfitUnlockCost.PrimaryCurrencyQty);
                    return;
                }
                if (currentOutfitUnlockCost.SecondaryCurrencyId != null && currentOutfitUnlockCost.SecondaryCurrencyQty > 0 && !bridge.Profile.HasEnoughCurrency(currentOutfitUnlockCost.SecondaryCurrencyId, currentOutfitUnlockCost.SecondaryCurrencyQty))
                {
                    bridge.ShowNotEnoughCurrencyPopUp(currentOutfitUnlockCost.SecondaryCurrencyId, currentOutfitUnlockCost.SecondaryCurrencyQty);
                    return;
                }
            }
            // The throbber transaction opens inside the try, so the finally block closes it under
            // the same key whether the request succeeds, fails or is cancelled.
            try
            {
                Root?.GetControl<Throbber>().TransactionBegin("UnlockOutfitRequest");
                OutfitUnlockUserInterfaceRequestResponse response = await Stage.World.GetProfile().UnlockOutfitTask(ct, _currentOutfitData.OutfitID, SelectedChampionVO.Element, costIdx);
                // A cancelled token throws here and lands in the bare catch below, which shows the
                // unknown-transaction alert.
                ct.ThrowIfCancellationRequested();

                switch (response.SubStatus)
                {
                    case OutfitUnlockResultStatus.Success:
                        // Success only redraws the panel; it does not touch the champion VO or
                        // raise OnChampionStatsChanged.
                        RefreshDisplay();
                        break;
                    // When the server reports too little currency, the local checks run again to
                    // name the missing currency. If the local balance looks sufficient, no popup
                    // is shown.
                    case OutfitUnlockResultStatus.NotEnoughCurrency:
                        if (bridge != null)
                        {
                            OutfitUnlockCost currentOutfitUnlockCost = _currentOutfitData.UnlockCost[costIdx];
                            if (currentOutfitUnlockCost.PrimaryCurrencyId != null && currentOutfitUnlockCost.PrimaryCurrencyQty > 0 && !bridge.Profile.HasEnoughCurrency(currentOutfitUnlockCost.PrimaryCurrencyId, currentOutfitUnlockCost.PrimaryCurrencyQty))
                            {
                                bridge.ShowNotEnoughCurrencyPopUp(currentOutfitUnlockCost.PrimaryCurrencyId, currentOutfitUnlockCost.PrimaryCurrencyQty);
                                return;
                            }
                            if (currentOutfitUnlockCost.SecondaryCurrencyId != null && currentOutfitUnlockCost.SecondaryCurrencyQty > 0 && !bridge.Profile.HasEnoughCurrency(currentOutfitUnlockCost.SecondaryCurrencyId, currentOutfitUnlockCost.SecondaryCurrencyQty))
                            {
                                bridge.ShowNotEnoughCurrencyPopUp(currentOutfitUnlockCost.SecondaryCurrencyId, currentOutfitUnlockCost.SecondaryCurrencyQty);
                                return;
                            }
                        }
                        break;
                    case OutfitUnlockResultStatus.WrongCostIndex:
                        Root.GetControl<GenericAlert>().Alert("outfits.error_unlock_wrong_cost", "outfits.error_unlock_title");
                        break;
                    case OutfitUnlockResultStatus.AlreadyUnlocked:
                        Root.GetControl<GenericAlert>().Alert("outfits.error_unlock_already_unlocked", "outfits.error_unlock_title");
                        break;
					case OutfitUnlockResultStatus.Exception:
                        Root.GetControl<GenericAlert>().Alert("outfits.error_unlock_exception", "outfits.error_unlock_title");
                        break;
					case OutfitUnlockResultStatus.InternalError:
                        Root.GetControl<GenericAlert>().Alert("outfits.error_unlock_no_data", "outfits.error_unlock_title");
                        break;
                    // Statuses not listed above show the raw status name with an empty title.
                    default:
                        Root?.GetControl<GenericAlert>().Alert(response.SubStatus.ToString(), "");
                        break;

                }
            }
            catch 
            {
                Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", 
                    "menu.error_transaction_unknown_title");
            }
            finally
            {
                Root?.GetControl<Throbber>().TransactionEnd("UnlockOutfitRequest");
            }
        }

        /// <summary>
        /// Handles both equip and unequip through one profile call, keyed by the champion's
        /// UniqueID, with the flag choosing the direction.
        /// </summary>
        async Task EquipRequest(CancellationToken ct, bool equip)
        {
            try
            {
                Root?.GetControl<Throbber>().TransactionBegin("EquipRequest");
                EquipOutfitResponse response = await Root?.Profile.EquipOutfitTask(ct, _currentOutfitData.OutfitID, SelectedChampionVO.UniqueID, equip);
                ct.ThrowIfCancellationRequested();

                switch (response.SubStatus)
                {
                    case EquipOutfitResponse.EquipOutfitStatus.Success:
                        // On success, the VO is updated locally to match. Equip copies the profile
                        // record unlocked for the champion's element; unequip clears both fields.
                        // Listeners then recompute stats, and the redraw runs even when the VO or
                        // outfit is null.
                        if (SelectedChampionVO != null && _currentOutfitData != null)
                        {
                            if (equip)
                            {
                                OutfitDef outfit = Root?.Profile?.Outfits.Find(x => x.OutfitID == _currentOutfitData.OutfitID && x.IsUnlocked(SelectedChampionVO.Element));
                                SelectedChampionVO.EquippedOutfit = outfit.OutfitID;
                                SelectedChampionVO.Outfit = outfit;
                            }
                            else
                            {
                                SelectedChampionVO.EquippedOutfit = null;
                                SelectedChampionVO.Outfit = null;
                            }
                            OnChampionStatsChanged?.Invoke(this, EventArgs.Empty);
                        }
                        RefreshDisplay();
                        break;
                    case EquipOutfitResponse.EquipOutfitStatus.InvalidHero:
                        Root.GetControl<GenericAlert>().Alert("outfits.error_equip_body_invalid_hero", "outfits.error_equip_title");
                        break;
                    case EquipOutfitResponse.EquipOutfitStatus.InvalidOutfit:
                        Root.GetControl<GenericAlert>().Alert("outfits.error_equip_body_invalid_outfit", "outfits.error_equip_title");
                        break;
                    case EquipOutfitResponse.EquipOutfitStatus.LockedOutfit:
                        Root.GetControl<GenericAlert>().Alert("outfits.error_equip_body_locked_outfit", "outfits.error_equip_title");
                        break;
                    default:
                        Root?.GetControl<GenericAlert>().Alert(response.SubStatus.ToString(), "");
                        break;
                }
            }
            catch
            {
                Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", 
                    "menu.error_transaction_unknown_title");
            }
            finally
            {
                Root?.GetControl<Throbber>().TransactionEnd("EquipRequest");
            }
        }

        /// <summary>
        /// Debug grant for the champion's element. The response is not inspected; the outfit is
        /// marked as equipped on the VO and the panel is redrawn.
        /// </summary>
        async Task AddRequest(CancellationToken ct)
        {
            try
            {
                Root?.GetControl<Throbber>().TransactionBegin("AddRequest");
                UserInterfaceRequestResponse response = await Root?.Profile.DebugAddOutfit(_currentOutfitData.OutfitID, SelectedChampionVO.Element);
                ct.ThrowIfCancellationRequested();
                SelectedChampionVO.EquippedOutfit = _currentOutfitData.OutfitID;
                // Unlike EquipRequest, this lookup matches by OutfitID alone, without the element
                // check.
                SelectedChampionVO.Outfit = Root?.Profile.Outfits.Find(delegate(OutfitDef x) { return x.OutfitID == _currentOutfitData.OutfitID; });
                OnChampionStatsChanged?.Invoke(this, EventArgs.Empty);
                RefreshDisplay();
            }
            catch
            {
                Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", 
                    "menu.error_transaction_unknown_title");
            }
            finally
            {
                Root?.GetControl<Throbber>().TransactionEnd("AddRequest");
            }
        }

        /// <summary>
        /// Debug removal for the champion's element. Regardless of the response, the VO's equipped
        /// fields are cleared and the panel is redrawn.
        /// </summary>
        async Task RemoveRequest(CancellationToken ct)
        {
            try
            {
                Root?.GetControl<Throbber>().TransactionBegin("RemoveRequest");
                UserInterfaceRequestResponse response = await Root?.Profile.DebugRemoveOutfit(_currentOutfitData.OutfitID, SelectedChampionVO.Element);
                ct.ThrowIfCancellationRequested();
                SelectedChampionVO.EquippedOutfit = null;
                SelectedChampionVO.Outfit = null;
                OnChampionStatsChanged?.Invoke(this, EventArgs.Empty);
                RefreshDisplay();
            }
            catch
            {
                Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", 
                    "menu.error_transaction_unknown_title");
            }
            finally
            {
                Root?.GetControl<Throbber>().TransactionEnd("RemoveRequest");
            }
        }

        /// <summary>
        /// The price is read back from btn_upgrade's currency fields, which RefreshDisplay filled
        /// for the shown outfit. Those same fields drive the local checks before any server call.
        /// </summary>
        async Task UpgradeRequest(CancellationToken ct)
        {
            ShopBridge bridge = Root?.GetBridge<ShopBridge>();
            if (bridge != null)
            {
                if (btn_upgrade.PrimaryCurrencyId != null && btn_upgrade.PrimaryCurrencyQty > 0 && !bridge.Profile.HasEnoughCurrency(btn_upgrade.PrimaryCurrencyId, btn_upgrade.PrimaryCurrencyQty))
                {
                    bridge.ShowNotEnoughCurrencyPopUp(btn_upgrade.PrimaryCurrencyId, btn_upgrade.PrimaryCurrencyQty);
                    return;
                }
                if (btn_upgrade.SecondaryCurrencyId != null && btn_upgrade.SecondaryCurrencyQty > 0 && !bridge.Profile.HasEnoughCurrency(btn_upgrade.SecondaryCurrencyId, btn_upgrade.SecondaryCurrencyQty))
                {
                    bridge.ShowNotEnoughCurrencyPopUp(btn_upgrade.SecondaryCurrencyId, btn_upgrade.SecondaryCurrencyQty);
                    return;
                }
            }

            try
            {
				Root?.GetControl<Throbber>().TransactionBegin("UpgradeRequest");
                UpgradeOutfitResponse response = await Root?.Profile.UpgradeOutfitTask(ct, _currentOutfitData.OutfitID, SelectedChampionVO.Element);
                ct.ThrowIfCancellationRequested();

                switch (response.SubStatus)
                {
                    // Success plays the upgrade sound and notifies stat listeners. The redraw then
                    // shows the new level and the next price, or hides the button at the top
                    // level.
                    case UpgradeOutfitResponse.UpgradeOutfitStatus.Success:
                        Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gear-upgrade_success");
                        OnChampionStatsChanged?.Invoke(this, EventArgs.Empty);
                        RefreshDisplay();
                        break;
                    // Repeats the local checks so the popup names the missing currency; when both
                    // checks pass, nothing is shown.
                    case UpgradeOutfitResponse.UpgradeOutfitStatus.NotEnoughCurrency:
                        if (btn_upgrade.PrimaryCurrencyId != null && btn_upgrade.PrimaryCurrencyQty > 0 && !bridge.Profile.HasEnoughCurrency(btn_upgrade.PrimaryCurrencyId, btn_upgrade.PrimaryCurrencyQty))
                        {
                            bridge.ShowNotEnoughCurrencyPopUp(btn_upgrade.PrimaryCurrencyId, btn_upgrade.PrimaryCurrencyQty);
                            return;
                        }
                        if (btn_upgrade.SecondaryCurrencyId != null && btn_upgrade.SecondaryCurrencyQty > 0 && !bridge.Profile.HasEnoughCurrency(btn_upgrade.SecondaryCurrencyId, btn_upgrade.SecondaryCurrencyQty))
                        {
                            bridge.ShowNotEnoughCurrencyPopUp(btn_upgrade.SecondaryCurrencyId, btn_upgrade.SecondaryCurrencyQty);
                            return;
                        }
                        break;
                    case UpgradeOutfitResponse.UpgradeOutfitStatus.AlreadyMaxLevel:
                        Root.GetControl<GenericAlert>().Alert("outfits.error_upgrade_max", "outfits.error_upgrade_title");
                        break;
					case UpgradeOutfitResponse.UpgradeOutfitStatus.InvalidOutfit:
                        Root.GetControl<GenericAlert>().Alert("outfits.error_upgrade_invalid", "outfits.error_upgrade_title");
                        break;
					case UpgradeOutfitResponse.UpgradeOutfitStatus.OutfitNotBought:
                        Root.GetControl<GenericAlert>().Alert("outfits.error_upgrade_not_bought", "outfits.error_upgrade_title");
                        break;
                    default:
                        Root?.GetControl<GenericAlert>().Alert(response.SubStatus.ToString(), "");
                        break;
                }
            }
            catch
            {
                Root.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", 
                    "menu.error_transaction_unknown_title");
            }
            finally
            {
                Root?.GetControl<Throbber>().TransactionEnd("UpgradeRequest");
            }
        }

        /// <summary>
        /// Builds the level label from the localized caps word, the level, and a smaller coloured
        /// "/5" set with an inline font tag; level 3 reads as the word, then 3, then the styled /5.
        /// The maxed text replaces the whole label.
        /// </summary>
        private void RefreshLevelText()
        {
            if (IsOutfitLevelMaxed)
            {
                tf_level.Text = LocalizationManager.FromStringID("menu.common_max_level");
            }
            else
            {
                tf_level.Text = $"{LocalizationManager.FromStringID("menu.common_level_caps")} {_level}<font size='32' color='#8c6691'>/5</font>";
            }
        }

        internal void Animate()
        {
        }
    }
}
