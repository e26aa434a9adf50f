/*
 * Runs the fusion screen inside the Gacha menu. RefreshData loads the recipes the profile has
 * enabled into the left list. Selecting a recipe fills the material slots, the strengths list, the
 * cost button and the 3D champion. Material slots are filled one at a time through a popup. Once
 * every slot is filled, confirming validates and sends a fusion request. On success, a fade hides
 * the menu, spawns camera and effect objects, and runs a timed chain from ShowFusionAnimationStep0
 * to Step5, then a result reveal whose completion runs Step6 to restore the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;
using UserInterface.Assets;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.Background;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Help;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;
using motLang = UserInterface.Managers.LocalizationManager;

namespace UserInterface.Menus.Gacha.Controls
{
    /// <summary>
    /// Panel for the fusion tab. The constructor builds the whole layout under mc_content at fixed
    /// coordinates. RegisterEventListeners and UnregisterEventListeners wire the lists, buttons and
    /// 3D hit zone as matching pairs.
    /// </summary>
    public class GachaFusion : ContainerBase
    {
        /// <summary>
        /// Template for the camera rig spawned at spawn position 6. Step0 takes the animator,
        /// cinematic and main camera from this object.
        /// </summary>
        private const string _fusionAnimationCamera = "Templates/vfx/menus/fusion/vfx_menus_fusion_camera.tx";
        /// <summary>
        /// Template for the fusion effect, also spawned at position 6 and spawned after the camera
        /// rig. Step0 plays its cinematic with looping switched off.
        /// </summary>
        private const string _fusionAnimationCam1 = "Templates/vfx/menus/fusion/vfx_menus_fusion_cam_01.tx";

        /// <summary>
        /// Set by Step0 and cleared in Step4, or right after a focus-loss restart.
        /// AppFocusLostHandler only rebuilds the cinematic while this is true.
        /// </summary>
        private bool _animationInProgress;
        /// <summary>
        /// Blocks a second focus loss from starting another rebuild while the first one is still
        /// awaiting its VFX spawns.
        /// </summary>
        private bool _appFocusLostInProgress;

        /// <summary>
        /// Preview of the champion produced by the selected recipe. The strengths list,
        /// SpawnCharacter and Step3 read it.
        /// </summary>
        private ChampionVO _selectedChampion;
        /// <summary>
        /// Recipes whose EnabledCRM check passes for the profile. A row's data index in
        /// list_champions is its index here, and list_champions.SelectedIndex is used everywhere as
        /// the current recipe.
        /// </summary>
        private List<FusionCombinationData> _fusionRecipes;
        /// <summary>
        /// Shared with FusionMaterialPopUp. It is kept in a field so OnMaterialPopUpClosed can read
        /// the champion picked in the popup.
        /// </summary>
        private FusionMaterialPopUpParam _gachaMaterialParam;

        /// <summary>
        /// Animators from the spawned VFX objects. Their GameObjects are destroyed in Step6, in
        /// Destroy or on focus loss, and the fields are then cleared.
        /// </summary>
        private EmbeddedAnimatorComponent _cameraAnimator;
        private EmbeddedAnimatorComponent _vfxAnimator;
        private CinematicComponent _cameraCinematic;
        private CinematicComponent _vfxCinematic;
        /// <summary>
        /// Objects returned by SpawnVFXAt. Step0 reads its components from them, so both must be
        /// set before Step0 runs.
        /// </summary>
        private GameObject _cameraAniObject;
        private GameObject _vfxObject;

        /// <summary>
        /// Result reveal created in Step4. Its AnimationComplete event drives Step6.
        /// </summary>
        public GachaResultAnimation GachaResultAnimation;

        private ScrollableListBase list_champions;
        private ScrollableListBase list_materials;
        private ListBase list_strength;
        private TextBase tf_strengthLabel;
        private GachaResultSkillPreview mc_strengthPreview;
        private FusionChampionInfos mc_championInfo;
        private SlideZone mc_modelHitzone;
        private SimpleButton btn_help;
        private PurchaseButton2 btn_action;
        private SimpleButton btn_cheatAllInOne;
        private SimpleButton btn_cheatFreeMaterial;
        private Sprite mc_timerHolder;
        private TextBase tf_limitedTime;
        private TimerText mc_timer;

        /// <summary>
        /// Gives outside code access to the material slot list.
        /// </summary>
        public ScrollableListBase MaterialsList
        {
            get
            {
                return list_materials;
            }

            set
            {
                list_materials = value;
            }
        }

        /// <summary>
        /// Input is disabled on the panel itself and on mc_content, so only the child controls
        /// receive touches. The limited-time timer starts hidden and stopped.
        /// </summary>
        public GachaFusion()
        {
            ViewId = "menu_fusion";
            MouseEnabled = false;
            mc_content.MouseEnabled = false;

            // Left-column backdrop that takes no input: a 380 by 1045 panel with a 3 px border
            // drawn at x = 380.
            var mc_listBg = new Sprite { Name = "mc_listBg" };
            mc_listBg.MouseEnabled = false;
            mc_listBg.MouseChildren = false;
            mc_content.AddChild(mc_listBg);

            var mc_bg = Draw.DrawRectangle(0, 0, 380, 1045, 0x202642);
            mc_bg.Name = "mc_bg";
            mc_listBg.AddChild(mc_bg);

            var mc_border = Draw.DrawRectangle(0, 0, 3, 1045, 0x526EA9);
            mc_border.Name = "mc_border";
            mc_border.X = 380;
            mc_listBg.AddChild(mc_border);

            // A negative ScaleX mirrors the gradient. Placing it at X = 2048 makes the mirrored
            // asset extend leftward from the right edge.
            var mc_gradientBg = new AssetBase(menuHeroInventory.bg_gradient);
            mc_gradientBg.Name = "mc_gradientBg";
            mc_gradientBg.ScaleX = -0.65f;
            mc_gradientBg.X = 2048f;
            mc_content.AddChild(mc_gradientBg);

            // A 900 by 900 touch area over the 3D champion: a tap plays a pose and a drag rotates
            // the model. Step4 moves it into the result reveal and Step6 puts it back.
            mc_modelHitzone = new SlideZone(900, 900);
            mc_modelHitzone.Name = "mc_championHitzone";
            mc_modelHitzone.X = 480;
            mc_modelHitzone.Y = 130;
            mc_content.AddChild(mc_modelHitzone);

            var tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 50;
            tf_title.Width = 300;
            tf_title.X = 32;
            tf_title.Y = 162;
            tf_title.Align = TextFormatAlign.Left;
            tf_title.StringID = "menu.summon_fusion_recipe_select";
            mc_content.AddChild(tf_title);

            var mc_separator = new AssetBase(menuFusion.fusion_frame_separator);
            mc_separator.Name = "mc_separator";
            mc_separator.X = 32f;
            mc_separator.Y = 204f;
            mc_content.AddChild(mc_separator);

            // Scroll and view rectangles match. The mask is shifted 25 px up and left, so it
            // covers x from -25 to 332 and y from -25 to 805.
            var listScroll = new Rectangle(0, 0, 357, 805);
            var listRect = new Rectangle(0, 0, 357, 805);
            var listMask = new Rectangle(-25, -25, 357, 830);
            // One FusionRecipePortraitItem per recipe. ChampionsItemDataHandler fills the rows.
            var listSettings = new ListSettings(new TopAlignedList(), typeof(FusionRecipePortraitItem), listScroll, listRect, 0.8f, 2, 20, 20);
            list_champions = new ScrollableListBase(listSettings);
            list_champions.Name = "list_champions";
            list_champions.X = 32;
            list_champions.Y = 240;
            // Built-in list sounds are cleared. ChampionsItemTapHandler plays its own confirm
            // sound, and only for rows that are not already selected.
            list_champions.SfxItemSelect = null;
            list_champions.SfxItemDeselect = null;
            list_champions.SfxItemTap = null;
            list_champions.AddMask(listMask);
            mc_content.AddChild(list_champions);

            listScroll = new Rectangle(0, 0, 910, 600);
            listRect = new Rectangle(0, 0, 910, 600);
            // Material slots for the selected recipe, each a FusionMaterialPortraitItem. Their
            // count comes from the recipe's Materials list.
            listSettings = new ListSettings(new TopAlignedList(), typeof(FusionMaterialPortraitItem), listScroll, listRect, 0.75f, 2, 300, 630);
            list_materials = new ScrollableListBase(listSettings);
            list_materials.Name = "list_materials";
            list_materials.X = 475;
            list_materials.Y = 250;
            // The list itself takes no drag input, its hit zone is hidden and scrolling is off, so
            // the slots stay in place. Taps are handled per item in MaterialsItemTapHandler.
            list_materials.MouseEnabled = false;
            list_materials.Hitzone.Visible = false;
            list_materials.SfxItemSelect = null;
            list_materials.SfxItemDeselect = null;
            list_materials.SfxItemTap = null;
            list_materials.IsScrollable = false;
            mc_content.AddChild(list_materials);

            tf_strengthLabel = new TextBase();
            tf_strengthLabel.Name = "tf_strengthLabel";
            tf_strengthLabel.X = 1458;
            tf_strengthLabel.Y = 485;
            tf_strengthLabel.Width = 700;
            tf_strengthLabel.FontName = "Roboto";
            tf_strengthLabel.FontSize = 35;
            tf_strengthLabel.TextColor = 0xEAECF6;
            // Right-aligned when the current language is Arabic, left-aligned for every other
            // language.
            tf_strengthLabel.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Right : TextFormatAlign.Left;
            tf_strengthLabel.IsUpperCase = true;
            tf_strengthLabel.StringID = "menu.common_label_strengths";
            mc_content.AddChild(tf_strengthLabel);

            // Items come from StrengthItemCreationHandler. The item count is set from the selected
            // champion's strengths on each recipe selection.
            list_strength = new ListBase();
            list_strength.Name = "list_strength";
            list_strength.X = 1460;
            list_strength.Y = 520;
            list_strength.CreateItemFunction = StrengthItemCreationHandler;
            mc_content.AddChild(list_strength);

            // Champion details, display only. ChampionsItemSelectHandler refreshes them on each
            // selection.
            mc_championInfo = new FusionChampionInfos();
            mc_championInfo.Name = "mc_championInfo";
            mc_championInfo.MouseChildren = false;
            mc_championInfo.MouseEnabled = false;
            mc_championInfo.X = 1228f;
            mc_championInfo.Y = -15f;
            mc_content.AddChild(mc_championInfo);

            btn_help = new SimpleButton(commonButton.button_help, true);
            btn_help.Name = "btn_help";
            btn_help.X = 430;
            btn_help.Y = 160;
            mc_content.AddChild(btn_help);

            // A cost of -1 stands until a recipe is selected, when ChampionsItemSelectHandler sets
            // the real currency and amount.
            btn_action = new PurchaseButton2();
            btn_action.Name = "btn_action";
            btn_action.X = 670f;
            btn_action.Y = 860f;
            btn_action.Cost = -1;
            btn_action.LabelID = "menu.summon_fusion_btn_fuse";
            btn_action.SfxTouchEnd = "sfx_ui_button_purchase";
            // Turkish uses smaller fonts: 50 instead of 55 for the cost and 45 instead of 50 for
            // the label.
            btn_action.CostFontSize = LocalizationManager.CurrentLanguage == LanguageInfo.Turkish ? 50 : 55;
            btn_action.LabelFontSize = LocalizationManager.CurrentLanguage == LanguageInfo.Turkish ? 45 : 50;
            mc_content.AddChild(btn_action);

            // Popup for one strength, hidden until a strength item is selected. Its close callback
            // clears the strength selection.
            mc_strengthPreview = new GachaResultSkillPreview();
            mc_strengthPreview.Name = "mc_strengthPreview";
            mc_strengthPreview.Content.X = 530;
            mc_strengthPreview.Content.Y = 512;
            mc_strengthPreview.Visible = false;
            mc_strengthPreview.CloseMethod = OnStrengthPreviewClosed;
            mc_content.AddChild(mc_strengthPreview);

            // Holder for the limited-time banner. ChampionsItemSelectHandler shows it only when
            // the profile has a ritual end date for the selected fusion.
            mc_timerHolder = new Sprite();
            mc_timerHolder.Name = "mc_timerHolder";
            mc_timerHolder.X = 680;
            mc_timerHolder.Y = 105;
            mc_content.AddChild(mc_timerHolder);

            var mc_timerBg = new AssetBase(menuWorldMap_v2.worldmap_title_bg);
            mc_timerBg.Name = "mc_timerBg";
            mc_timerBg.ScaleX = 0.5f;
            mc_timerBg.Alpha = 0.85f;
            mc_timerHolder.AddChild(mc_timerBg);

            tf_limitedTime = new TextBase();
            tf_limitedTime.Name = "tf_limitedTime";
            tf_limitedTime.StringID = "menu.journal_event_desc_exoticsummon";
            tf_limitedTime.Width = mc_timerBg.Width;
            tf_limitedTime.Y = 38f;
            mc_timerHolder.AddChild(tf_limitedTime);

            mc_timer = new TimerText();
            mc_timer.Name = "mc_timer";
            mc_timer.Textfield.Width = mc_timerBg.Width;
            mc_timer.Y = 57;
            mc_timer.IsRewinding = true;
            mc_timer.Prefix = motLang.FromStringID("menu.main_left");
            // Stopped until a recipe with an end date is selected. ChampionsItemSelectHandler then
            // sets the time left and resumes it.
            mc_timer.Stop();
            mc_timerHolder.AddChild(mc_timer);

            mc_timerHolder.Visible = false;
        }

        /// <summary>
        /// Adds the debug buttons when allowed, then points the fusion room at its fixed camera and
        /// enables the spawn positions that the cinematic later disables and re-enables.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // The null check keeps a second Init from adding the button twice. Both the debug
            // tweaker flag and the profile's cheat-menu flag must be on.
            if(btn_cheatAllInOne == null && DebugTweakers.ShowFreeFusion && Root.Profile.ShowCheatMenus)
            {
                btn_cheatAllInOne = new SimpleButton(commonButton.btn_large_blue);
                btn_cheatAllInOne.Name = "btn_cheatAllInOne";
                btn_cheatAllInOne.Textfield.FontName = "LatinTitle";
                btn_cheatAllInOne.X = 410;
                btn_cheatAllInOne.Y = 885;
                btn_cheatAllInOne.ScaleX = 0.7f;
                btn_cheatAllInOne.ScaleY = 0.7f;
                btn_cheatAllInOne.LabelID = "All in One(Free)";
                btn_cheatAllInOne.SfxTouchEnd = "sfx_ui_button_purchase";
                // Inserting at the preview's index pushes the preview up by one, so the strength
                // preview still draws above the debug button.
                mc_content.AddChildAt(btn_cheatAllInOne, mc_content.GetChildIndex(mc_strengthPreview));
            }

            if(btn_cheatFreeMaterial == null && DebugTweakers.ShowFreeFusion && Root.Profile.ShowCheatMenus)
            {
                btn_cheatFreeMaterial = new SimpleButton(commonButton.btn_large_blue);
                btn_cheatFreeMaterial.Name = "btn_cheatFreeMaterial";
                btn_cheatFreeMaterial.Textfield.FontName = "LatinTitle";
                btn_cheatFreeMaterial.X = 1200;
                btn_cheatFreeMaterial.Y = 885;
                btn_cheatFreeMaterial.ScaleX = 0.7f;
                btn_cheatFreeMaterial.ScaleY = 0.7f;
                btn_cheatFreeMaterial.LabelID = "Free Materials";
                btn_cheatFreeMaterial.SfxTouchEnd = "sfx_ui_button_purchase";
                mc_content.AddChildAt(btn_cheatFreeMaterial, mc_content.GetChildIndex(mc_strengthPreview));
            }

            var animBridge = Root.GetBridge<AnimationBridge>();
            // The room camera is the normal view. Step0 switches to the camera inside the spawned
            // rig and Step6 switches back here.
            animBridge.Room.GameObject.FindComponent<CameraComponent>("/Rooms/FusionRoom/CameraHolder:Camera").Main = true;

            // Positions 0, 7 and 8 are used by this screen. Position 0 holds the selected
            // champion, and onMidway disables all three while the cinematic runs.
            animBridge.Room.SpawnPositions[0].Enabled = true;
            animBridge.Room.SpawnPositions[7].Enabled = true;
            animBridge.Room.SpawnPositions[8].Enabled = true;
        }

        protected override void Destroy()
        {
            // Cancels first, so no step scheduled by Step0 can fire on a panel that is being torn
            // down.
            TweenMax.KillAllByCancelationToken(_cancellationToken);

            var animationBridge = Root.GetBridge<AnimationBridge>();

            // Both checks are needed because the animator may exist while its GameObject has
            // already been destroyed elsewhere.
            if(_cameraAnimator != null && _cameraAnimator.GameObject != null)
            {
                _cameraAnimator.GameObject.Destroy();
            }

            if(_vfxAnimator != null && _vfxAnimator.GameObject != null)
            {
                _vfxAnimator.GameObject.Destroy();
            }

            _cameraAnimator = null;
            _vfxAnimator = null;

            // The handler is removed before Kill so a completion raised during teardown cannot run
            // Step6.
            if(GachaResultAnimation != null)
            {
                GachaResultAnimation.AnimationComplete -= ShowFusionAnimationStep6;
                GachaResultAnimation.Kill();
                GachaResultAnimation = null;
            }

            // Undoes the hiding done at the cinematic midpoint, in case the panel is destroyed
            // partway through.
            Root.GetControl<FreemiumBar>().Visible = true;
            var reflection = animationBridge.Room.GameObject.GetChildByName("Reflection", false);
            if(reflection != null)
            {
                reflection.Enabled = true;
            }

            // Brings the hub music back, replacing the fusion track started at the midpoint.
            Root.GetBridge<SoundBridge>().PlayLoadingMusic("m_mainmenu_hub");

            _cameraAniObject = null;
            _vfxObject = null;
            
            base.Destroy();
        }

        /// <summary>
        /// Every subscription here has a matching removal in UnregisterEventListeners. The debug
        /// handlers are attached only if Init has already created those buttons.
        /// </summary>
        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            Stage.World.AppFocusLost += AppFocusLostHandler;
            Stage.World.AppFocusGained += AppFocusGained;

            list_champions.ItemData += ChampionsItemDataHandler;
            list_champions.ItemSelect += ChampionsItemSelectHandler;
            list_champions.ItemDeselect += ChampionsItemDeselectHandler;
            list_champions.ItemTap += ChampionsItemTapHandler;

            list_materials.ItemData += MaterialsItemDataHandler;
            list_materials.ItemTap += MaterialsItemTapHandler;

            list_strength.ItemData += StrengthItemDataHandler;
            list_strength.ItemSelect += StrengthItemSelectHandler;
            list_strength.ItemDeselect += StrengthItemDeselectHandler;

            btn_action.TouchEnd += FusionBtnTouchEndHandler;
            btn_help.TouchEnd += HelpBtnTouchEndHandler;

            mc_modelHitzone.TouchTap += ModelTouchTapHandler;
            // MoveMethod holds one delegate and is assigned, not added to, so Unregister clears it
            // by setting null.
            mc_modelHitzone.MoveMethod = ModelTouchMoveHandler;

            if(btn_cheatAllInOne != null)
            {
                btn_cheatAllInOne.TouchEnd += AllInOneCheatTouchEndHandler;
            }

            if(btn_cheatFreeMaterial != null)
            {
                btn_cheatFreeMaterial.TouchEnd += FreeMaterialCheatTouchEndHandler;
            }
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            Stage.World.AppFocusLost -= AppFocusLostHandler;
            Stage.World.AppFocusGained -= AppFocusGained;

            list_champions.ItemData -= ChampionsItemDataHandler;
            list_champions.ItemSelect -= ChampionsItemSelectHandler;
            list_champions.ItemDeselect -= ChampionsItemDeselectHandler;
            list_champions.ItemTap -= ChampionsItemTapHandler;

            list_materials.ItemData -= MaterialsItemDataHandler;
            list_materials.ItemTap -= MaterialsItemTapHandler;

            list_strength.ItemData -= StrengthItemDataHandler;
            list_strength.ItemSelect -= StrengthItemSelectHandler;
            list_strength.ItemDeselect -= StrengthItemDeselectHandler;

            btn_action.TouchEnd -= FusionBtnTouchEndHandler;
            btn_help.TouchEnd -= HelpBtnTouchEndHandler;

            mc_modelHitzone.TouchTap -= ModelTouchTapHandler;
            mc_modelHitzone.MoveMethod = null;

            if(btn_cheatAllInOne != null)
            {
                btn_cheatAllInOne.TouchEnd -= AllInOneCheatTouchEndHandler;
            }

            if(btn_cheatFreeMaterial != null)
            {
                btn_cheatFreeMaterial.TouchEnd -= FreeMaterialCheatTouchEndHandler;
            }
        }

        /// <summary>
        /// Forwards a controller stick delta straight to the champion list's scroll.
        /// </summary>
        public void ScrollByController(Vector2 pos)
        {
            list_champions.MoveItemsBy(pos);
        }

        public override void Show()
        {
            base.Show();
        }

        /// <summary>
        /// Root can already be null when Hide runs on a detached panel. The fusion animation track
        /// is stopped before the base hide.
        /// </summary>
        public override void Hide()
        {
            if(Root == null)
            {
                return;
            }

            Root.GetBridge<SoundBridge>().StopMusic("sfx_ui_Fusion_anim", true);
            base.Hide();
        }

        void AppFocusGained() { }

        /// <summary>
        /// Losing focus mid-cinematic tears the running sequence down and replays it from Step0
        /// with freshly spawned VFX. Outside the cinematic, only the music is restarted.
        /// </summary>
        async private void AppFocusLostHandler()
        {
            // Runs only while the cinematic is active and no earlier rebuild is still awaiting its
            // spawns.
            if(_animationInProgress && !_appFocusLostInProgress)
            {
                _appFocusLostInProgress = true;

                // Kills the pending Step1 to Step5 tweens so the old timeline cannot fire
                // alongside the new one.
                TweenMax.KillAllByCancelationToken(_cancellationToken);
                
                if(_cameraAnimator != null)
                {
                    _cameraAnimator.GameObject?.Destroy();
                }

                if(_vfxAnimator != null)
                {
                    _vfxAnimator.GameObject?.Destroy();
                }

                _cameraAnimator = null;
                _cameraCinematic = null;
                _vfxAnimator = null;
                _vfxCinematic = null;

                // The handler is unsubscribed before Kill so the old reveal cannot trigger Step6.
                if(GachaResultAnimation != null)
                {
                    GachaResultAnimation.AnimationComplete -= ShowFusionAnimationStep6;
                    GachaResultAnimation.Kill();
                    GachaResultAnimation = null;
                }

                var animationBridge = Root.GetBridge<AnimationBridge>();

                // The raw spawned objects are destroyed only while still enabled, then cleared so
                // Step0 reads only the new spawns.
                if(_cameraAniObject != null && _cameraAniObject.Enabled)
                {
                    _cameraAniObject.Destroy();
                }

                if(_vfxObject != null && _vfxObject.Enabled)
                {
                    _vfxObject.Destroy();
                }

                _cameraAniObject = null;
                _vfxObject = null;

                // Repeats onMidway's scene setup: the champion at position 0 is removed and
                // positions 0, 7 and 8 are disabled.
                animationBridge.UnspawnCharacterAt(0);

                animationBridge.Room.SpawnPositions[0].Enabled = false;
                animationBridge.Room.SpawnPositions[7].Enabled = false;
                animationBridge.Room.SpawnPositions[8].Enabled = false;

                Root.GetControl<FreemiumBar>().Visible = false;

                (Root.MenuStack.GetMenuByType<Gacha>().GetChildByName("mc_gachaHolder")).Visible = false;

                Parent.GetChildByName("btn_fusionToggle").Visible = false;
                Visible = false;

                // Same two spawns as onMidway, camera rig first. Both are awaited in turn so both
                // fields are set before Step0 reads them.
                var camGo = await animationBridge.SpawnVFXAt(6, _fusionAnimationCamera);
                _cameraAniObject = camGo;

                var vfxGo = await animationBridge.SpawnVFXAt(6, _fusionAnimationCam1);
                _vfxObject = vfxGo;

                // Hides the first child of the first room object, as at the midpoint. Step3
                // enables it again.
                animationBridge.Room.RoomObjects.FirstOrDefault().Children.ToList()[0].Enabled = false;
                // Clears positions 2 to 5 so Step0 can respawn the material champions without
                // stacking them on old ones.
                animationBridge.UnspawnCharacterAt(2);
                animationBridge.UnspawnCharacterAt(3);
                animationBridge.UnspawnCharacterAt(4);
                animationBridge.UnspawnCharacterAt(5);
                // Step0 sets _animationInProgress and schedules the new timeline; both flags are
                // then cleared here.
                ShowFusionAnimationStep0();

                _animationInProgress = false;
                _appFocusLostInProgress = false;
            }

            // Runs on every focus loss, rebuilt or not, restarting the fusion animation track from
            // the beginning.
            Root.GetBridge<SoundBridge>().StopMusic("sfx_ui_Fusion_anim", true);
            Root.GetBridge<SoundBridge>().PlayMusic("sfx_ui_Fusion_anim");
        }

        /// <summary>
        /// Fills a recipe row with a preview of the hero the recipe produces. Indices outside the
        /// recipe list are ignored. The red dot shows when the profile can currently perform that
        /// fusion.
        /// </summary>
        private void ChampionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            if(_fusionRecipes != null && e.ItemIndex < _fusionRecipes.Count)
            {
                var fusionComponent = Root.Stage.World.GetGlobalComponent<FusionComponent>();
                var item = e.DisplayItem as FusionRecipePortraitItem;
                var inventoryBridge = Root.GetBridge<InventoryBridge>();

                var data = _fusionRecipes[e.ItemIndex];
                var cVO = inventoryBridge.GetPreviewChampion(data.HeroId);

                item.IsGrayedOut = false;
                item.ChampionVO = cVO;
                // The highlight comes from the list's selection, so rows recycled while scrolling
                // keep the right state.
                item.IsSelected = e.ItemIndex == list_champions.SelectedIndex;
                item.ShowRedDot = fusionComponent.IsAvailableFusion(Root.Profile, data);
            }
        }

        /// <summary>
        /// Selecting a recipe refreshes the whole right-hand side. This covers the strengths, info
        /// panel, cost and its color, the material slots, and the 3D champion. The limited-time
        /// banner is then updated.
        /// </summary>
        private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as ChampionPortraitItem;
            if(item != null)
            {
                item.IsSelected = true;

                // The right-hand side is refreshed only for a recipe that has a Materials list.
                if(_fusionRecipes != null && e.ItemIndex < _fusionRecipes.Count && _fusionRecipes[e.ItemIndex].Materials != null)
                {
                    _selectedChampion = item.ChampionVO;

                    mc_strengthPreview.Hide();
                    // Clears the previous strength choice before the list is resized to the new
                    // champion's strengths.
                    list_strength.SelectedIndex = -1;
                    list_strength.ItemCount = _selectedChampion.Strengths.Count;

                    mc_championInfo.RefreshData(item.ChampionVO);

                    btn_action.CurrencyId = _fusionRecipes[e.ItemIndex].CurrencyIdCRM(Root.Profile);
                    btn_action.Cost = _fusionRecipes[e.ItemIndex].CostAmountCRM(Root.Profile);
                    // The cost turns white when the profile can pay and red when it cannot.
                    // OnMaterialPopUpClosed and Step6 repeat the same check.
                    if(Root.Profile.HasEnoughCurrency(
                        _fusionRecipes[list_champions.SelectedIndex].CurrencyIdCRM(Root.Profile),
                        _fusionRecipes[list_champions.SelectedIndex].CostAmountCRM(Root.Profile)))
                    {
                        btn_action.CostAsset.TextColor = 0xEAECF6;
                    }
                    else
                    {
                        btn_action.CostAsset.TextColor = 0xF63535;
                    }

                    // Resizing rebuilds the slots. MaterialsItemDataHandler then sets every slot's
                    // MaterialVO to null, so picks made for the previous recipe are dropped.
                    list_materials.ItemCount = _fusionRecipes[e.ItemIndex].Materials.Count;

                    SpawnCharacter();
                    // The new slots start empty, so the ready effect on the button is removed.
                    btn_action.ReleaseVFX();
                }

                // Time left is the end date minus the server time. For an end date two hours past
                // server time, the timer gets 7,200,000 ms.
                var remainingTime = Root.Profile.GetRitualEndDate(_fusionRecipes[e.ItemIndex].FusionId);
                // The chained assignment shows the banner exactly when an end date exists, and
                // reuses that result for the branch below.
                var notNull = mc_timerHolder.Visible = remainingTime.HasValue;

                if(notNull)
                {
                    mc_timer.Timer = Time.FromMilliseconds((float)(remainingTime.Value - Root.Profile.GetServerTime()).TotalMilliseconds);
                    mc_timer.ResumeTimer();
                }
                else
                {
                    mc_timer.Stop();
                }
            }
        }

        private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as ChampionPortraitItem;
            if(item != null)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// Plays the confirm sound only when the tapped row is not selected yet, since the list's
        /// own sounds are cleared.
        /// </summary>
        private void ChampionsItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            if((e.DisplayItem as ChampionPortraitItem).IsSelected == false)
            {
                Root?.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
            }
        }

        /// <summary>
        /// Fills a material slot from the recipe selected in list_champions. The slot gets EmptyVO,
        /// a preview at the required hero, star and level, and MaterialVO is cleared so the slot
        /// shows as unfilled.
        /// </summary>
        private void MaterialsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            if(_fusionRecipes != null && list_champions.SelectedIndex < _fusionRecipes.Count)
            {
                var item = e.DisplayItem as FusionMaterialPortraitItem;
                item.SfxTouchEnd = null;
                var inventoryBridge = Root.GetBridge<InventoryBridge>();
                var data = _fusionRecipes[list_champions.SelectedIndex];

                if(data.Materials != null && e.ItemIndex < data.Materials.Count)
                {
                    var material = data.Materials[e.ItemIndex];
                    // Hero, star and level come straight from the recipe's material entry.
                    var cVO = inventoryBridge.GetPreviewChampion(material.HeroId, material.ZeroBasedStar, material.ZeroBasedLevel);

                    item.EmptyVO = cVO;
                    item.MaterialVO = null;
                    item.VfxManager = Root.VfxManager;
                    item.DataIndex = e.ItemIndex;
                    item.RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Opens the champion picker for one slot. The picker is limited to champions meeting the
        /// slot's star and level minimums, and champions already placed in other slots are left
        /// out.
        /// </summary>
        private void MaterialsItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            var item = e.DisplayItem as FusionMaterialPortraitItem;
            if(item != null)
            {
                // The constructor takes showLocked true, but ShowLocked is set to false below, so
                // locked champions end up hidden.
                var filter = new ChampionFilter(showLocked: true, showEquipped: true);
                filter.StarMin = item.EmptyVO.Star;
                filter.LevelMin = item.EmptyVO.Level;
                filter.ShowLocked = false;

                // ExceptionIds is created on the first placed champion found and stays null when
                // no other slot is filled. The tapped slot is skipped so its current pick can be
                // chosen again.
                foreach(var displayItem in list_materials.GetAllDisplayItems().Cast<FusionMaterialPortraitItem>())
                {
                    if(displayItem != item)
                    {
                        if(displayItem.ChampionVO != null)
                        {
                            if(filter.ExceptionIds == null)
                            {
                                filter.ExceptionIds = new List<int>();
                            }
                            filter.ExceptionIds.Add(displayItem.ChampionVO.UniqueID);
                        }
                    }
                }
                
                // OnMaterialPopUpClosed runs when the popup closes and reads SelectedChampion from
                // this same object.
                _gachaMaterialParam = new FusionMaterialPopUpParam(filter, item.EmptyVO);
                _gachaMaterialParam.OnClosed = OnMaterialPopUpClosed;

                // Closes any open strength popup before the picker covers the screen.
                list_strength.SelectedIndex = -1;
                mc_strengthPreview.Hide();

                // OnMaterialPopUpClosed finds the slot through list_materials.SelectedIndex, so it
                // relies on the tapped slot still being the list's selection.
                Root.MenuStack.Push(typeof(FusionMaterialPopUp), _gachaMaterialParam);
            }
        }

        /// <summary>
        /// Shows the confirmation alert only when every displayed slot has a MaterialVO; otherwise
        /// it shows the instructions alert. TrueForAll returns true for an empty list, so a recipe
        /// with zero slots goes straight to confirmation.
        /// </summary>
        private void FusionBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var listTest = list_materials.GetAllDisplayItems().ToList().TrueForAll(x => (x as FusionMaterialPortraitItem).MaterialVO != null);
            if(listTest)
            {
                Root?.GetControl<GenericAlert>().Alert(
                    "menu.summon_fusion_confirmation_popup_body",
                    "menu.summon_fusion_confirmation_popup_title",
                    "menu.common_btn_ok",
                    "menu.common_btn_cancel",
                    OnConfirmationAnswered,
                    true
                    );
            }
            else
            {
                Root?.GetControl<GenericAlert>().Alert(
                        "menu.summon_fusion_popup_instructions_body",
                        "menu.summon_fusion_popup_instructions_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel"
                        );
            }
        }

        /// <summary>
        /// On Confirm, collects slot UniqueIDs in display order and validates the fusion locally. A
        /// request is sent only when validation returns Success; any other result goes to
        /// HandleExceptions. Cancel does nothing.
        /// </summary>
        private void OnConfirmationAnswered(object sender, PopUpAnswer args)
        {
            if(Root == null)
            {
                return;
            }

            if(args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                var fusionComponent = Root.Stage.World.GetGlobalComponent<FusionComponent>();
                var itemsArray = list_materials.GetAllDisplayItems();
                var ids = new List<int>();
                itemsArray.ToList().ForEach((x) => ids.Add((x as FusionMaterialPortraitItem).UniqueID));

                var errorCode = Root.Profile.ValidateFusion(_fusionRecipes[list_champions.SelectedIndex], ids);
                if(errorCode == FusionResultStatus.Success)
                {
                    // The throbber transaction is ended in OnFusionCompleted. Notifications
                    // suspended under "FusionAnimation" resume on failure there, or at Step6 after
                    // a success.
                    Root.GetControl<Throbber>().TransactionBegin("GachaFusion", null, true);
                    Root.GetBridge<NotificationBridge>().SuspendNotifications("FusionAnimation");
                    fusionComponent.FusionRequest(
                            Root.GetBridge<PlayerProfileBridge>().Profile,
                            _fusionRecipes[list_champions.SelectedIndex].FusionId,
                            ids,
                            OnFusionCompleted);
                }
                else
                {
                    HandleExceptions(errorCode);
                }
            }
        }

        /// <summary>
        /// Root is null when the panel was removed while the request was out, so nothing is
        /// touched.
        /// </summary>
        private void OnFusionCompleted(FusionUserInterfaceRequestResponse obj)
        {
            if(Root == null)
            {
                return;
            }

            Root.GetControl<Throbber>().TransactionEnd("GachaFusion");
            FusionResultStatus returnCode = obj.SubStatus;

            switch(returnCode)
            {
                case FusionResultStatus.Success:
                    // Success starts the fade and cinematic. Notifications stay suspended until
                    // Step6.
                    ShowFusionAnimation();
                    break;

                default:
                    Root.GetBridge<NotificationBridge>().ResumeNotifications("FusionAnimation");
                    HandleExceptions(obj.SubStatus);
                    break;
            }
        }

        /// <summary>
        /// Debug route: copies each slot's required preview into MaterialVO so Step0 has hero IDs
        /// to spawn. It then asks the server to grant the materials, and the callback sends the
        /// fusion.
        /// </summary>
        private void AllInOneCheatTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("DebugGachaFusion", null, true);

            var fusionComponent = Root.Stage.World.GetGlobalComponent<FusionComponent>();
            var data = _fusionRecipes[list_champions.SelectedIndex];

            foreach(var item in list_materials.GetAllDisplayItems())
            {
                var c = (FusionMaterialPortraitItem) item;
                c.MaterialVO = c.EmptyVO;
            }

            fusionComponent.DebugGiveFusionMaterials(Root.Profile, data.FusionId, OnCheatMaterialsCompleted1);
        }

        /// <summary>
        /// Swaps the throbber from the debug transaction to the fusion one before checking the
        /// status. On success it sends the fusion with the granted hero UIDs, and OnFusionCompleted
        /// ends that transaction.
        /// </summary>
        private void OnCheatMaterialsCompleted1(DebugGiveFusionMaterialsResponse response)
        {
            if(Root == null)
            {
                return;
            }
            Root.GetControl<Throbber>().TransactionEnd("DebugGachaFusion");

            Root.GetControl<Throbber>().TransactionBegin("GachaFusion", null, true);

            if(response.Status == UserInterfaceRequestResponse.RequestStatus.Success)
            {
                Root.Stage.World.GetGlobalComponent<FusionComponent>().FusionRequest(
                Root.GetBridge<PlayerProfileBridge>().Profile,
                _fusionRecipes[list_champions.SelectedIndex].FusionId,
                response.HeroUIDs,
                OnFusionCompleted);
            }
        }

        /// <summary>
        /// Debug route that only grants the recipe's materials. It does not fill the slots or send
        /// a fusion.
        /// </summary>
        private void FreeMaterialCheatTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("DebugFreeMaterial", null, true);

            var fusionComponent = Root.Stage.World.GetGlobalComponent<FusionComponent>();
            var data = _fusionRecipes[list_champions.SelectedIndex];

            fusionComponent.DebugGiveFusionMaterials(Root.Profile, data.FusionId, OnCheatMaterialsCompleted2);
        }

        private void OnCheatMaterialsCompleted2(DebugGiveFusionMaterialsResponse response)
        {
            if(Root == null)
            {
                return;
            }

            Root.GetControl<Throbber>().TransactionEnd("DebugFreeMaterial");
        }

        /// <summary>
        /// Stacks strength items 138 px apart; for example, index 3 sits at Y = 414.
        /// </summary>
        private DisplayObject StrengthItemCreationHandler(int itemIndex, object[] args)
        {
            var asset = new GachaResultStrenghtItem();
            asset.Name = "item_" + itemIndex;
            asset.Y = itemIndex * 138;

            return asset;
        }

        /// <summary>
        /// Index past the end of the champion's strengths gives the default value from
        /// ElementAtOrDefault. The item's StrengthData is looked up by the strength tag's text.
        /// </summary>
        private void StrengthItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var inventoryBridge = Root.GetBridge<InventoryBridge>();
            var item = e.DisplayItem as GachaResultStrenghtItem;

            item.Strength = _selectedChampion.Strengths.ElementAtOrDefault(e.ItemIndex);
            item.StrengthData = inventoryBridge.GetStrengthData(item.Strength.Tag.ToString());

            item.RefreshDisplay(Root);
        }

        /// <summary>
        /// Fills and opens the strength popup for the selected item. The icon color is picked by
        /// quality.
        /// </summary>
        private void StrengthItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            var item = list_strength.GetItemByDataIndex(e.ItemIndex) as GachaResultStrenghtItem;
            if(item != null)
            {
                item.IsSelected = true;

                var sData = Root.GetBridge<InventoryBridge>().GetStrengthData(item.Strength.Tag.ToString());
                mc_strengthPreview.IsSkill = false;
                mc_strengthPreview.Icon = item.Strength.IconImagePath;
                mc_strengthPreview.IconColor = HeroStrength.QualityColors[item.Strength.Quality];

                // When the strength's data asks for an adjective and its quality is at least
                // MinShownQualityType, the title combines the quality and tag strings through the
                // "championinfo.strength_syntax" string. Otherwise the title is the tag string
                // alone.
                if(sData?.UseAdjective == true && item.Strength.Quality >= sData.MinShownQualityType)
                {
                    mc_strengthPreview.TitleStrId = LocalizationManager.ParseStringID("championinfo.strength_syntax", item.Strength.QualityStrId, item.Strength.TagStrId);
                }
                else
                {
                    mc_strengthPreview.TitleStrId = item.Strength.TagStrId;
                }

                // A null strength or description ID falls back to an empty string ID.
                mc_strengthPreview.DescriptionText = UserInterface.Managers.LocalizationManager.FromStringID(item.Strength?.DescStrId ?? "");
                mc_strengthPreview.Show();
            }
        }

        private void StrengthItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            var item = list_strength.GetItemByDataIndex(e.ItemIndex) as GachaResultStrenghtItem;
            if(item != null)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// Clearing the selection when the popup closes lets the list deselect the highlighted
        /// strength item.
        /// </summary>
        private void OnStrengthPreviewClosed()
        {
            list_strength.SelectedIndex = -1;
        }

        /// <summary>
        /// Pushes the hints menu with the "fusion" hint set.
        /// </summary>
        private void HelpBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var helpParam = new HintParams("fusion");
            Root?.MenuStack.Push(typeof(Hints), helpParam);
        }

        /// <summary>
        /// Writes the popup's pick into the tapped slot, or null if nothing was picked, which
        /// empties it. The pick sound plays only for a real choice.
        /// </summary>
        private void OnMaterialPopUpClosed()
        {
            var item = list_materials.GetItemByDataIndex(list_materials.SelectedIndex) as FusionMaterialPortraitItem;
            item.MaterialVO = _gachaMaterialParam.SelectedChampion;
            item.RefreshDisplay();

            if(_gachaMaterialParam.SelectedChampion != null)
            {
                Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_Fusion_Champion-select");
            }

            // Once every slot is filled, the button gets its ready effect and the cost color is
            // refreshed. Otherwise the effect is removed.
            var plist = Root.GetBridge<PlayerProfileBridge>();

            if(list_materials.GetAllDisplayItems().ToList().TrueForAll(x => (x as FusionMaterialPortraitItem).MaterialVO != null))
            {
                btn_action.PlayVFX(
                        filename: "3d/VFX/menus/missions/vfx_menus_missions_button_claim.bdae",
                        posX: 260f,
                        posY: 65f,
                        scale: 240f);

                if(plist.HasEnoughCurrency(
                    _fusionRecipes[list_champions.SelectedIndex].CurrencyIdCRM(Root.Profile),
                    _fusionRecipes[list_champions.SelectedIndex].CostAmountCRM(Root.Profile)))
                {
                    btn_action.CostAsset.TextColor = 0xEAECF6;
                }
                else
                {
                    btn_action.CostAsset.TextColor = 0xF63535;
                }
            }
            else
            {
                btn_action.ReleaseVFX();
            }

            // Clears the material selection so the next tap selects a slot again and
            // MaterialsItemTapHandler sees it.
            list_materials.SelectedIndex = ScrollableListView.INVALID_INDEX;
        }

        /// <summary>
        /// A tap on the model replays pose09 at position 0, the pose SpawnCharacter uses.
        /// </summary>
        private void ModelTouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            var animBridge = Root?.GetBridge<AnimationBridge>();
            if(animBridge == null)
            {
                return;
            }

            animBridge.PlayAnimationAt(MorphemeMessage.pose09, 0);
        }

        /// <summary>
        /// Horizontal drag rotates the champion at position 0 by the X delta; vertical movement is
        /// ignored.
        /// </summary>
        private void ModelTouchMoveHandler(Vector2 deltaPos)
        {
            var animBridge = Root?.GetBridge<AnimationBridge>();
            if(animBridge == null){
                return;
            }

            animBridge.RotatePositionAt(0, deltaPos.X);
        }

        /// <summary>
        /// Reloads the enabled recipes, resizes the champion list, scrolls so the requested row is
        /// in view, and selects it. Selecting the row is what fills the right-hand side through
        /// ChampionsItemSelectHandler.
        /// </summary>
        public void RefreshData(int itemIndex = 0)
        {
            if(Stage == null)
            {
                return;
            }

            var fusionComponent = Stage.World.GetGlobalComponent<FusionComponent>();
            if(fusionComponent != null)
            {
                // When no FusionComponent is found, the previously loaded recipes are kept.
                _fusionRecipes = fusionComponent.FusionRecipes.FindAll(x => x.EnabledCRM(Root.Profile));
            }

            if(_fusionRecipes != null)
            {
                // Negative indices are clamped to 0.
                int listStart = Math.Max(itemIndex, 0);
                list_champions.ItemCount = _fusionRecipes.Count;
                // Rows from this index onward need scrolling. With 8 visible rows, nonScrollSlots
                // is 5. Asking for row 7 scrolls the list to start at 7 - 4 = 3, while row 2
                // causes no scroll.
                int nonScrollSlots = list_champions.VisibleItems - 3;

                if(_fusionRecipes.Count > 0)
                {
                    if(listStart >= nonScrollSlots)
                    {
                        list_champions.DisplayList(listStart - (nonScrollSlots - 1));
                    }

                    list_champions.SelectedIndex = listStart;
                }
            }
        }

        /// <summary>
        /// Recomputes red dots on rows that currently have a display item. ChampionsItemDataHandler
        /// sets the dot for rows filled later.
        /// </summary>
        public void RefreshNewsIcons()
        {
            var fusionComponent = Stage.World.GetGlobalComponent<FusionComponent>();
            if(fusionComponent != null)
            {
                for(int i = 0; i < _fusionRecipes.Count; ++i)
                {
                    var item = list_champions.GetItemByDataIndex(i) as FusionRecipePortraitItem;
                    if(item != null)
                    {
                        item.ShowRedDot = fusionComponent.IsAvailableFusion(Root.Profile, _fusionRecipes[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Places the selected champion at position 0 in pose09. Nothing is spawned when no recipe
        /// has been selected.
        /// </summary>
        public void SpawnCharacter()
        {
            if(_selectedChampion != null)
            {
                Root.GetBridge<AnimationBridge>().SpawnCharacterAt(_selectedChampion.HeroID, 0, MorphemeMessage.pose09);
            }
        }

        /// <summary>
        /// Spawns the selected champion's universe effect from the pool at position 7.
        /// </summary>
        async private void SpawnBackground()
        {
            await Root?.GetBridge<AnimationBridge>().SpawnPooledVFXAt(7, _selectedChampion.GetUniverseVfxPath());
        }

        #region Animation
        /// <summary>
        /// Entry point after a successful fusion response: closes the strength popup, then starts
        /// the fade.
        /// </summary>
        private void ShowFusionAnimation()
        {
            mc_strengthPreview?.Hide();
            ShowFusionAnimationFadeInOut();
        }

        /// <summary>
        /// Covers the screen with black over 800 ms. Under full cover, onMidway swaps the scene and
        /// starts the cinematic, then fades the cover out over 800 ms and removes it. Gacha menu
        /// input stays off until Step4.
        /// </summary>
        private void ShowFusionAnimationFadeInOut()
        {
            var mc_fadeInOut = Draw.DrawRectangle(new Rectangle(-2, -2, 2052, 1158), 0x000000);
            mc_fadeInOut.Name = "mc_fadeInOut";
            // Starts almost fully transparent so the first tween frame does not flash black.
            mc_fadeInOut.Alpha = 0.001f;
            Parent?.Parent?.AddChild(mc_fadeInOut);
            UserInterface.Utilities.PositionUtilities.SetFullScreen(mc_fadeInOut, Stage, 0, 0, 0, 0);

            // Blocks all Gacha menu input through the cinematic. Step4 turns it back on.
            Root.MenuStack.GetMenuByType<Gacha>().MouseChildren = false;
            Root.MenuStack.GetMenuByType<Gacha>().MouseEnabled = false;

            // Removes the cover once it has faded back out.
            TweenDelegate onFadeInLambda = (ITween tween, object param) =>
            {
                mc_fadeInOut.Parent?.RemoveChild(mc_fadeInOut);
            };

            // Runs while the screen is fully black so the hidden UI and new cameras do not show.
            // It awaits both VFX spawns before Step0 reads them.
            TweenDelegate onMidway = async (ITween tween, object param) =>
            {
                var animationBridge = Root.GetBridge<AnimationBridge>();

                animationBridge.UnspawnCharacterAt(0);

                animationBridge.Room.SpawnPositions[0].Enabled = false;
                animationBridge.Room.SpawnPositions[7].Enabled = false;
                animationBridge.Room.SpawnPositions[8].Enabled = false;

                Root.GetControl<FreemiumBar>().Visible = false;

                (Root.MenuStack.GetMenuByType<Gacha>().GetChildByName("mc_gachaHolder")).Visible = false;

                Parent.GetChildByName("btn_fusionToggle").Visible = false;
                // The menu background is turned off so only the 3D scene shows. Step6 sets it back
                // to SeeThrough.
                Root.MenuStack.GetMenuByType<Gacha>().BackgroundType = BackgroundType.None;

                MoreAsync.FireAndForgetTask(Root.GetControl<Background>().SetBackground(BackgroundType.None, Stage.Component.CancellationToken));

                Visible = false;

                var camGo = await animationBridge.SpawnVFXAt(6, _fusionAnimationCamera);
                _cameraAniObject = camGo;

                var vfxGo = await animationBridge.SpawnVFXAt(6, _fusionAnimationCam1);
                _vfxObject = vfxGo;

                // Hides the first child of the first room object during the opening; Step3 enables
                // it again.
                animationBridge.Room.RoomObjects.FirstOrDefault().Children.ToList()[0].Enabled = false;
                ShowFusionAnimationStep0();
                
                Root.GetBridge<SoundBridge>().StopMusic("sfx_ui_Fusion_anim", true);
                Root.GetBridge<SoundBridge>().PlayMusic("sfx_ui_Fusion_anim");

                TweenLite.To(mc_fadeInOut, 800, new TweenLiteArgs { Alpha = 0.0f,
                    OnComplete = onFadeInLambda });
            };

            // Loading music is stopped before the fade. The fusion track starts at the midpoint.
            Root.GetBridge<SoundBridge>().StopLoadingMusic();

            TweenLite.To(mc_fadeInOut, 800, new TweenLiteArgs { Alpha = 1.0f,
                OnComplete = onMidway, CancellationToken = _cancellationToken });
        }

        /// <summary>
        /// Spawns the material champions, hides the room reflection, switches to the rig's camera
        /// and starts both cinematics. It then schedules Step1 to Step5 at 500, 1300, 7550, 10075
        /// and 11000 ms from this call. Step6 is not timed; it follows the result reveal.
        /// </summary>
        private void ShowFusionAnimationStep0()
        {
            _animationInProgress = true;

            var animationBridge = Root.GetBridge<AnimationBridge>();

            // Champions materials
            var itemsArray = list_materials.GetAllDisplayItems();
            // Material champions take positions from 2 upward in slot order, so four slots land on
            // 2 to 5, the positions that Step1 and Step2 address.
            int iterator = 2;
            foreach(var item in itemsArray)
            {
                var c = (FusionMaterialPortraitItem) item;
                // Requires every slot to have a MaterialVO. The confirm path only proceeds with
                // all slots filled, and the debug path fills them first.
                animationBridge.SpawnCharacterAt(c.MaterialVO.HeroID, iterator++, MorphemeMessage.pose05);
            }

            if(animationBridge.Room != null
                && animationBridge.Room.GameObject.GetChildByName("Reflection", false) != null)
            {
                animationBridge.Room.GameObject.GetChildByName("Reflection", false).Enabled = false;
            }

            if(_cameraAniObject != null)
            {
                _cameraAnimator = _cameraAniObject.GetComponent<EmbeddedAnimatorComponent>();
                if(_cameraAnimator != null)
                {
                    _cameraAnimator.Loop = false;
                }

                // Making the rig's baked camera the main one moves the view to the animated fusion
                // shot.
                CameraComponent cam = _cameraAniObject.FindComponent<CameraComponent>("/Rooms/FusionRoom/SpawnPositions/FusionVfx/vfx_menus_fusion_camera/_bone_Cam_main/_bone_baked/_bone_cam:Camera");
                if(cam != null)
                {
                    cam.Main = true;
                    _cameraCinematic = _cameraAniObject.GetComponent<CinematicComponent>();
                    _cameraCinematic.Play(null);
                }
            }

            _vfxCinematic = _vfxObject.GetComponent<CinematicComponent>();
            if(_vfxCinematic != null)
            {
                _vfxCinematic.Play(null);
                _vfxAnimator = _vfxObject.GetComponent<EmbeddedAnimatorComponent>();
                _vfxAnimator.Loop = false;
            }

            // All five steps share _cancellationToken, so Destroy and AppFocusLostHandler can
            // cancel whatever has not fired yet.
            TweenMax.To(this, 500, ShowFusionAnimationStep1, int.MinValue, _cancellationToken);
            TweenMax.To(this, 1300, ShowFusionAnimationStep2, int.MinValue, _cancellationToken);
            TweenMax.To(this, 7550, ShowFusionAnimationStep3, int.MinValue, _cancellationToken);
            TweenMax.To(this, 10075, ShowFusionAnimationStep4, int.MinValue, _cancellationToken);
            TweenMax.To(this, 11000, ShowFusionAnimationStep5, int.MinValue, _cancellationToken);
        }

        /// <summary>
        /// At 500 ms, the material champions at positions 2 to 5 play pose13.
        /// </summary>
        private void ShowFusionAnimationStep1(ITween tween, object param)
        {
            var animationBridge = Root.GetBridge<AnimationBridge>();
            animationBridge.PlayAnimationAt(MorphemeMessage.pose13, 2);
            animationBridge.PlayAnimationAt(MorphemeMessage.pose13, 3);
            animationBridge.PlayAnimationAt(MorphemeMessage.pose13, 4);
            animationBridge.PlayAnimationAt(MorphemeMessage.pose13, 5);
        }

        /// <summary>
        /// At 1300 ms, the material champions are removed.
        /// </summary>
        private void ShowFusionAnimationStep2(ITween tween, object param)
        {
            var animationBridge = Root.GetBridge<AnimationBridge>();
            animationBridge.UnspawnCharacterAt(2);
            animationBridge.UnspawnCharacterAt(3);
            animationBridge.UnspawnCharacterAt(4);
            animationBridge.UnspawnCharacterAt(5);
        }

        /// <summary>
        /// At 7550 ms, positions 0 and 8 and the room child hidden at the midpoint come back, and
        /// the produced champion appears at position 0 in pose30.
        /// </summary>
        private void ShowFusionAnimationStep3(ITween tween, object param)
        {
            var animationBridge = Root.GetBridge<AnimationBridge>();

            animationBridge.Room.SpawnPositions[0].Enabled = true;
            animationBridge.Room.SpawnPositions[8].Enabled = true;
            animationBridge.Room.RoomObjects.FirstOrDefault().Children.ToList()[0].Enabled = true;

            animationBridge.SpawnCharacterAt(_selectedChampion.HeroID, 0, MorphemeMessage.pose30);
        }

        /// <summary>
        /// At 10075 ms, position 7 is re-enabled, input returns, the consumed slots are emptied,
        /// and the result reveal starts. The cinematic stops counting as in progress here, so a
        /// later focus loss no longer rebuilds it.
        /// </summary>
        private void ShowFusionAnimationStep4(ITween tween, object param)
        {
            var animationBridge = Root.GetBridge<AnimationBridge>();

            animationBridge.Room.SpawnPositions[7].Enabled = true;

            Root.MenuStack.GetMenuByType<Gacha>().MouseEnabled = true;
            Root.MenuStack.GetMenuByType<Gacha>().MouseChildren = true;

            btn_action.ReleaseVFX();

            var itemsArray = list_materials.GetAllDisplayItems();
            for(int i = 0; i < itemsArray.Length; ++i)
            {
                var item = itemsArray[i] as FusionMaterialPortraitItem;
                item.MaterialVO = null;
                item.RefreshDisplay();
            }
            
            // The reveal is drawn in the Gacha menu's result holder with the recipe's first hero
            // reward, or the default when the list is empty.
            GachaResultAnimation = new GachaResultAnimation((Sprite)Root.MenuStack.GetMenuByType<Gacha>().GetChildByName("mc_gachaResultHolder"),
                    _fusionRecipes[list_champions.SelectedIndex].HeroRewards.FirstOrDefault());
            GachaResultAnimation.AnimationComplete += ShowFusionAnimationStep6;

            // The hit zone moves into the reveal at index 0 and X = 1080, so the model can still
            // be touched during the reveal.
            GachaResultAnimation.AddChildAt(mc_modelHitzone, 0);
            mc_modelHitzone.X = 1080;

            GachaResultAnimation.Start();
            _animationInProgress = false;
        }

        /// <summary>
        /// At 11000 ms, starts a 20 ms tween repeated 10 times that rotates the champion at
        /// position 0 by -1 when it starts.
        /// </summary>
        private void ShowFusionAnimationStep5(ITween tween, object param)
        {
            AnimationBridge animationBridge = Root.GetBridge<AnimationBridge>();

            TweenDelegate action = (innerTween, innerParam) =>
            {
                animationBridge?.RotatePositionAt(0, -1f);
            };

            TweenLite.To(this, 20, new TweenLiteArgs { OnStart = action, Repeat = 10 });
        }

        /// <summary>
        /// Runs when the reveal completes. It restores the room camera, returns the hit zone,
        /// removes the VFX and the reveal, and brings back the background, menu parts and freemium
        /// bar. It then refreshes the red dots, re-enables the reflection, switches the music back,
        /// and shows the panel again.
        /// </summary>
        private void ShowFusionAnimationStep6(GachaResultAnimation animation)
        {
            AnimationBridge animationBridge = Root.GetBridge<AnimationBridge>();

            animationBridge.Room.GameObject.FindComponent<CameraComponent>("/Rooms/FusionRoom/CameraHolder:Camera").Main = true;

            // The hit zone goes back into mc_content at list_champions' index minus one, below the
            // champion list, at its original X = 480.
            mc_content.AddChildAt(mc_modelHitzone, mc_content.GetChildIndex(list_champions) - 1);
            mc_modelHitzone.X = 480;

            _cameraCinematic = null;
            _vfxCinematic = null;
            _cameraAnimator.GameObject.Destroy();
            _vfxAnimator.GameObject.Destroy();

            _cameraAnimator = null;
            _vfxAnimator = null;

            // The handler is removed before Kill so this method cannot run again for the same
            // reveal.
            GachaResultAnimation.AnimationComplete -= ShowFusionAnimationStep6;
            GachaResultAnimation.Kill();
            GachaResultAnimation = null;

            Root.MenuStack.GetMenuByType<Gacha>().BackgroundType = BackgroundType.SeeThrough;
            MoreAsync.FireAndForgetTask(Root.GetControl<Background>().SetBackground(BackgroundType.SeeThrough, Stage.Component.CancellationToken));

            (Root.MenuStack.GetMenuByType<Gacha>().GetChildByName("mc_gachaHolder")).Visible = true;
            
            Parent.GetChildByName("btn_fusionToggle").Visible = true;

            FreemiumBar freemiumBar = Root.GetControl<FreemiumBar>();

            freemiumBar.Visible = true;
            freemiumBar.Alpha = 1f;
            freemiumBar.MouseEnabled = true;
            freemiumBar.MouseChildren = true;
            // Both the Gacha menu's icons and this list's red dots are refreshed, since the fusion
            // changed what the profile owns.
            Root.MenuStack.GetMenuByType<Gacha>()?.RefreshNewsIcons();
            RefreshNewsIcons();

            animationBridge.Room.GameObject.GetChildByName("Reflection", false).Enabled = true;
            
            Root.GetBridge<SoundBridge>().PlayLoadingMusic("m_mainmenu_hub");

            _cameraAniObject = null;
            _vfxObject = null;
            Visible = true;

            // Recolors the cost now that the fusion has been paid for; the remaining balance may
            // no longer cover it.
            if(Root.Profile.HasEnoughCurrency(
                _fusionRecipes[list_champions.SelectedIndex].CurrencyIdCRM(Root.Profile),
                _fusionRecipes[list_champions.SelectedIndex].CostAmountCRM(Root.Profile)))
            {
                btn_action.CostAsset.TextColor = 0xEAECF6;
            }
            else
            {
                btn_action.CostAsset.TextColor = 0xF63535;
            }

            // Pairs with SuspendNotifications in OnConfirmationAnswered, ending the quiet period
            // begun before the request.
            Root.GetBridge<NotificationBridge>().ResumeNotifications("FusionAnimation");
        }
        #endregion

        /// <summary>
        /// Turns a fusion status into a popup. Success shows nothing. NotEnoughCurrency opens the
        /// currency popup. Each listed failure shows a generic alert with its own body string, and
        /// any other status uses the title string as the body too.
        /// </summary>
        private void HandleExceptions(FusionResultStatus status)
        {
            switch(status)
            {
                case FusionResultStatus.Success:
                    break;

                case FusionResultStatus.NotEnoughCurrency:
                    // Uses the currency and cost the button shows for the selected recipe, with
                    // the cost cast to int.
                    var alert = new NotEnoughCurrencyPopUp(
                        currency_id: btn_action.CurrencyId,
                        menuStack: Root.MenuStack,
                        check_cost: (int)btn_action.Cost,
                        uiRoot: Root);

                    alert.Name = "mc_notEnoughCurrencyPopUp";
                    Root.LayerPopUps.AddChild(alert);
                    alert.Show();
                    break;

                case FusionResultStatus.WrongMaterials:
                    Root.GetControl<GenericAlert>().Alert(
                        "menu.summon_fusion_popup_fail_wrongmaterials_body",
                        "menu.summon_fusion_popup_fail_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel"
                        );
                    break;

                case FusionResultStatus.InternalError:
                    Root.GetControl<GenericAlert>().Alert(
                        "menu.summon_fusion_popup_fail_internalerror_body",
                        "menu.summon_fusion_popup_fail_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel"
                        );
                    break;

                case FusionResultStatus.Exception:
                    Root.GetControl<GenericAlert>().Alert(
                        "menu.summon_fusion_popup_fail_exception_body",
                        "menu.summon_fusion_popup_fail_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel"
                        );
                    break;

                case FusionResultStatus.InvalidHero:
                    Root.GetControl<GenericAlert>().Alert(
                        "menu.summon_fusion_popup_fail_invalidhero_body",
                        "menu.summon_fusion_popup_fail_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel"
                        );
                    break;

                case FusionResultStatus.LockedHero:
                    Root.GetControl<GenericAlert>().Alert(
                        "menu.summon_fusion_popup_fail_lockedhero_body",
                        "menu.summon_fusion_popup_fail_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel"
                        );
                    break;

                case FusionResultStatus.RepHero:
                    Root.GetControl<GenericAlert>().Alert(
                        "menu.summon_fusion_popup_fail_rephero_body",
                        "menu.summon_fusion_popup_fail_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel"
                        );
                    break;

                case FusionResultStatus.WrongNumberOfMaterials:
                    Root.GetControl<GenericAlert>().Alert(
                        "menu.summon_fusion_popup_fail_wrongnumberofmaterials_body",
                        "menu.summon_fusion_popup_fail_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel"
                        );
                    break;

                default:
                    Root.GetControl<GenericAlert>().Alert(
                        "menu.summon_fusion_popup_fail_title",
                        "menu.summon_fusion_popup_fail_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel"
                        );
                    break;
            }
        }
    }
}
