/*
 * Draws one mission node of the adventure map as a touchable disc with layered VFX, icons,
 * portraits and 3D models, and reports touches to the menu through three delegates. The
 * constructor builds a fixed stack of holder layers. Show calls RefreshDisplay, which clears the
 * previous VFX and icons and rebuilds them from the map-node, mission and difficulty VOs, so those
 * VOs must be set before Show. Touch handlers read the menu state through GetCurrentMenuState and
 * push changes through UpdateMenuState: in edit mode a touch drags the node, and otherwise a
 * release opens the mission popup, starts a dialog or plays a chest animation. The press, out and
 * release animations each kill all four tween fields before starting, so only one tween of this
 * node runs at a time. Each VFX created goes into list_vfxInstances, which ReleaseVFX and Dispose
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.FCLayout.Primitives;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.SOLO.Adventure
{
    /// <summary>
    /// The node's origin is meant to be the disc centre. RefreshDisplay shifts mc_discHolder by
    /// half its size, and the drag handler sets X and Y to the touch point, so a dragged disc stays
    /// centred under the finger.
    /// </summary>
    [Aspect(Aspects.GPS)]
    public class AdventureMapNode : ContainerBase, IVFXPlayable
    {
        /// <summary>
        /// Callbacks into the owning menu. Every call uses ?.Invoke, so a node with no delegates
        /// set still animates but never changes menu state. Dispose clears all three.
        /// </summary>
        internal GetCurrentMenuState GetCurrentMenuState { get; set; }
        internal UpdateMenuState UpdateMenuState { get; set; }
        internal UpdatePathways UpdatePathways { get; set; }

        //properties
        public Rectangle? AnimationBounds { get; set; } = null;
        /// <summary>
        /// Read by RefreshDisplay, the touch handlers and the two Is...Mission getters. Only
        /// AdventureMapNodeVO and MissionVO are null-checked, in RefreshDisplay; ScenarioVO and
        /// DifficultyVO are dereferenced without checks.
        /// </summary>
        public ScenarioVO ScenarioVO { get; set; } = null;
        public MissionVO MissionVO { get; set; } = null;
        public AdventureMapVO AdventureMapVO { get; set; } = null;
        public AdventureMapNodeVO AdventureMapNodeVO { get; set; } = null;
        public DifficultyVO DifficultyVO { get; set; } = null;
        public VFXManager VfxManager { get; set; } = null;
        /// <summary>
        /// Exposes the base disc asset. The setter ignores its value.
        /// </summary>
        public AssetBase AssetDisc
        {
            get { return mc_disc; }
            set { }
        }
        /// <summary>
        /// True when the mission is unlocked but not yet completed at the selected difficulty.
        /// Repeatability is not considered here. The setter ignores its value.
        /// </summary>
        public bool IsCurrentMission 
        { 
            get { return MissionVO.Unlocked[(int)DifficultyVO.Level] && !MissionVO.IsCompleted[(int)DifficultyVO.Level]; }
            set { } 
        }
        /// <summary>
        /// Indexes the unlock flags by the difficulty level cast to int. The setter ignores its
        /// value.
        /// </summary>
        public bool IsUnlockedMission
        {
            get { return MissionVO.Unlocked[(int)DifficultyVO.Level]; }
            set { }
        }
        /// <summary>
        /// Gates the over, out, press and release tweens. RefreshDisplay overwrites it on every
        /// refresh.
        /// </summary>
        public bool AnimationEnabled { get; set; } = true;
        public int PressAnimationDuration { get; set; } = 200;
        public int ReleaseAnimationDuration { get; set; } = 80;
        public int OverAnimationDuration { get; set; } = 200;
        public int OutAnimationDuration { get; set; } = 80;

        /// <summary>
        /// Target scales for the press and release tweens. Values below 1 shrink the disc and
        /// values above 1 grow it.
        /// </summary>
        public float PressAnimationScale { get; set; } = 0.95f;
        public float ReleaseAnimationScale { get; set; } = 1.05f;

        /// <summary>
        /// Set when a chest trigger clip starts on a current mission. It is cleared only in
        /// OnOpenChestClipEndHandler once the mission is claimable. While it is set, new touches
        /// skip starting the chest clip.
        /// </summary>
        private bool _isChestOpening;

        // tweens
        private ITween tween_press;
        /// <summary>
        /// Each of the four fields is nulled when its tween is killed, and the press and release
        /// fields also clear themselves in OnComplete.
        /// </summary>
        private ITween tween_release;
        private ITween tween_over;
        private ITween tween_out;

        //graphics

        // animator layers
        private Sprite mc_discHolder;
        /// <summary>
        /// Sits inside mc_discAnimationHolder, so the progression node VFX placed here scales
        /// together with the disc during press and release tweens.
        /// </summary>
        private WorldDisplay mc_discVfxHolder;
        private Sprite mc_discAnimationHolder;
        private AssetBase mc_disc;
        private AssetBase mc_upperDisc;
        private AssetBase mc_discNumber;
        private Sprite mc_iconsHolder;
        /// <summary>
        /// The selection VFX from Select, kept so that Deselect can release exactly that instance.
        /// </summary>
        private VFX selectedVFX;

        private WorldDisplay mc_underBaseVfxHolder;
        private WorldDisplay mc_championModelHolder;

        private WorldDisplay mc_onIconVfxHolder;
        private WorldDisplay mc_underIconVfxHolder;
        /// <summary>
        /// Every VFX made by CreateVFX, in creation order. ReleaseVFX walks it to return instances
        /// to the manager, and the chest logic scans it by filename.
        /// </summary>
        private List<VFX> list_vfxInstances;

        #region lifecycle
        /// <summary>
        /// Builds the layer stack once. The holders are added to mc_content in this order, so under
        /// the Flash-style display list later layers sit above earlier ones: under-base VFX,
        /// animated disc, champion model, under-icon VFX, icons, on-icon VFX.
        /// </summary>
        public AdventureMapNode()
        {
            list_vfxInstances = new List<VFX>();

            // Lowest layer. The selection VFX goes here, and Show hides this layer while a
            // tutorial runs.
            mc_underBaseVfxHolder = new WorldDisplay();
            mc_underBaseVfxHolder.Name = "mc_underBaseVfxHolder";
            mc_content.AddChild(mc_underBaseVfxHolder);

            // The press and release tweens scale and move this holder, which carries both the disc
            // images and mc_discVfxHolder.
            mc_discAnimationHolder = new Sprite();
            mc_discAnimationHolder.Name = "mc_discAnimationHolder";
            mc_content.AddChild(mc_discAnimationHolder);
            
            // Holds the base disc, upper disc and mission number. RefreshDisplay centres it on the
            // node origin.
            mc_discHolder = new Sprite();
            mc_discHolder.Name = "discHolder";
            mc_discAnimationHolder.AddChild(mc_discHolder);

            mc_discVfxHolder = new WorldDisplay();
            mc_discVfxHolder.Name = "mc_discVfxHolder";
            mc_discAnimationHolder.AddChild(mc_discVfxHolder);

            mc_disc = new AssetBase();
            mc_disc.Name = "mc_disc";
            mc_discHolder.AddChild(mc_disc);

            mc_upperDisc = new AssetBase();
            mc_upperDisc.Name = "mc_upperDisc";
            mc_discHolder.AddChild(mc_upperDisc);

            mc_discNumber = new AssetBase();
            mc_discNumber.Name = "mc_discNumber";
            mc_discHolder.AddChild(mc_discNumber);

            // The 0.01 camera scale makes the 3D champion models loaded by Play3DCharacter fit the
            // 2D layout.
            mc_championModelHolder = new WorldDisplay();
            mc_championModelHolder.Name = "mc_championModelHolder";
            mc_championModelHolder.CameraScale = 0.01f;
            mc_content.AddChild(mc_championModelHolder);

            mc_underIconVfxHolder = new WorldDisplay();
            mc_underIconVfxHolder.Name = "mc_underIconVfxHolder";
            mc_content.AddChild(mc_underIconVfxHolder);

            // With mouse input off on this holder and its children, icons and portraits do not
            // receive touch events.
            mc_iconsHolder = new Sprite();
            mc_iconsHolder.Name = "mc_iconsHolder";
            mc_iconsHolder.MouseChildren = false;
            mc_iconsHolder.MouseEnabled = false;
            mc_content.AddChild(mc_iconsHolder);

            // Top layer, and the default parent for the short PlayVFX overload.
            mc_onIconVfxHolder = new WorldDisplay();
            mc_onIconVfxHolder.Name = "mc_onIconVfxHolder";
            mc_content.AddChild(mc_onIconVfxHolder);
        }

        protected override void Init()
        {
            base.Init();

            // Takes the root's VFX manager. PlayVFX and Play3DCharacter may later replace it when
            // a manager is passed in.
            VfxManager = Root.VfxManager;
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            // Only the node's own touch events are registered here. The stage capture handlers are
            // added later, and only during an edit-mode drag.
            TouchBegin += TouchBeginHandler;
            TouchEnd += TouchEndHandler;
            TouchOver += TouchOverHandler;
            TouchOut += TouchOutHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            // Removes the drag handlers as well, in case the node is unregistered in the middle of
            // a drag.
            Stage.CaptureTouchMove -= StageTouchMoveHandler;
            Stage.CaptureTouchEnd -= StageTouchEndHandler;

            TouchBegin -= TouchBeginHandler;
            TouchEnd -= TouchEndHandler;
            TouchOver -= TouchOverHandler;
            TouchOut -= TouchOutHandler;
        }

        private void TouchOverHandler(object sender, TouchEventArgs touchEvent)
        {
            // Hovering plays the same shrink as a press.
            if (AnimationEnabled)
            {
                OverAnimation();
            }
        }

        private void TouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            if (AnimationEnabled)
            {
                OutAnimation();
            }
        }

        /// <summary>
        /// In EDIT_IDLE a touch starts a drag. Stage-level capture handlers then track the finger
        /// even after it leaves the node, until the next touch end anywhere on the stage.
        /// </summary>
        private void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            if (GetCurrentMenuState?.Invoke() == AdventureMenuState.EDIT_IDLE)
            {
                UpdateMenuState?.Invoke(AdventureMenuState.EDIT_NODE_MOVING_START);

                // These are removed in StageTouchEndHandler and in UnregisterEventListeners.
                Stage.CaptureTouchMove += StageTouchMoveHandler;
                Stage.CaptureTouchEnd += StageTouchEndHandler;
            }
            if (AnimationEnabled)
            {
                PressAnimation();
            }
        }

        /// <summary>
        /// Converts the stage point into the parent's space and places the node origin there. For
        /// example, a parent at stage (100, 50) and a touch at (160, 90) puts the node at (60, 40).
        /// </summary>
        private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            Vector2 localPos = Parent.GlobalToLocal(touchEvent.StagePos);
            X = localPos.X;
            Y = localPos.Y;
        }

        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Unsubscribes first, so the drag ends whatever state the menu is in.
            Stage.CaptureTouchMove -= StageTouchMoveHandler;
            Stage.CaptureTouchEnd -= StageTouchEndHandler;
            // Only a drag the menu has moved on to EDIT_NODE_MOVING_RUN returns to EDIT_IDLE and
            // redraws the pathways. In other states the node keeps its new position without those
            // calls.
            if (GetCurrentMenuState?.Invoke() == AdventureMenuState.EDIT_NODE_MOVING_RUN)
            {
                UpdateMenuState?.Invoke(AdventureMenuState.EDIT_IDLE);
                UpdatePathways?.Invoke();
            }
        }

        /// <summary>
        /// Mission actions run only in NORMAL_IDLE or MISSION_POPUP_IDLE. If GetCurrentMenuState is
        /// unset, state is null and only the release animation plays.
        /// </summary>
        private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var state = GetCurrentMenuState?.Invoke();
            if (state == AdventureMenuState.NORMAL_IDLE || state == AdventureMenuState.MISSION_POPUP_IDLE)
            {
                // A mission completed at this difficulty reacts only when it is repeatable.
                if (!MissionVO.IsCompleted[DifficultyVO.Level.ToInt()] || MissionVO.IsRepeatable)
                {
					MissionBridge missionBridge = Root.GetBridge<MissionBridge>();
                    // Reward stages are handled through the chest and claim flow. Any other stage
                    // type sets the gameplay target and opens the mission popup.
                    if (DifficultyVO.StageType == StageType.Rewards)
                    {
                        // The current mission, unlocked and not completed, is set as the gameplay
                        // target before any dialog or chest.
                        if (IsCurrentMission)
                        {
                            GameplayBridge.ScenarioID = ScenarioVO.ScenarioID;
                            GameplayBridge.MissionID = MissionVO.Mission;
                            GameplayBridge.Difficulty = DifficultyVO.Level;
                            Root.ActiveGameMode = RootManager.MenuGameMode.Scenario;

                            // start dialog?
                            if (missionBridge.HasNewDialog("unassigned", "unassigned") && missionBridge.GetMissionDialogs("unassigned", "unassigned", DialogComponent.DialogTrigger.StartMission).Count > 0)
                            {
                                // A pending start-mission dialog takes priority over the chest.
                                UpdateMenuState?.Invoke(AdventureMenuState.DIALOG_START);
                            }
                            else
                            {
                                // open chest
                                var is_chest = false;
                                // Only chest VFX are touched. If none exists, is_chest stays false
                                // and the menu goes straight to OPEN_CHEST_START.
                                list_vfxInstances.ForEach(x =>
                                {
                                    // When _isChestOpening is already set, the chest is skipped
                                    // and is_chest stays false, so the state change below still
                                    // fires.
                                    if (x.Filename.Contains("chest") && !_isChestOpening)
                                    {
                                        // if the chest is already opened (on a previous app run), skip this function
                                        if (x.AnimatorComponent.CurrentClipName == "trigger")
                                            return;

                                        // Marks the opening so that repeated taps do not restart
                                        // the clip. OnOpenChestClipEndHandler resets it.
                                        _isChestOpening = true;

                                        Root?.GetBridge<SoundBridge>()?.PlaySFX("sfx_chest_open");

                                        x.AnimatorComponent.CurrentClipName = "trigger";
                                        x.AnimatorComponent.EventHandlers += OnOpenChestClipEndHandler;
                                        is_chest = true;
                                    }
                                });

                                // Also reached when the chest was already in its trigger clip,
                                // because the early return leaves is_chest false.
                                if (!is_chest)
                                {
                                    UpdateMenuState?.Invoke(AdventureMenuState.OPEN_CHEST_START);
                                }
                            }
                        }
                        else
                        {
                            // open chest
                            var is_chest = false;
                            // For a reward node that is not current, tapping a chest replays its
                            // trigger clip once (Loop false). OnClipEndHandler then puts it back
                            // into its looping idle.
                            list_vfxInstances.ForEach(x =>
                            {
                                if (x.Filename.Contains("chest"))
                                {
                                    x.Loop = false;
                                    x.AnimatorComponent.CurrentClipName = "trigger";

                                    Root?.GetBridge<SoundBridge>()?.PlaySFX("sfx_ui_item_select");

                                    // The handler removes itself at clipEnd, so each tap adds one
                                    // subscription that lasts a single clip.
                                    x.AnimatorComponent.EventHandlers += OnClipEndHandler;
                                    is_chest = true;
                                }
                            });

                            if (!is_chest)
                            {
                                // With no chest VFX, only a claimable reward moves the menu to
                                // CHAMPION_ADS_START.
                                if (missionBridge.IsMissionClaimable(ScenarioVO.ScenarioID, MissionVO.Mission, DifficultyVO.Level))
                                {
                                    UpdateMenuState?.Invoke(AdventureMenuState.CHAMPION_ADS_START);
                                }
                            }
                        }
                    }
                    else
                    {
						// For non-reward stages, the gameplay target is set unconditionally before
						// the popup opens. The node passes itself as the second argument.
						GameplayBridge.ScenarioID = ScenarioVO.ScenarioID;
						GameplayBridge.MissionID = MissionVO.Mission;
						GameplayBridge.Difficulty = DifficultyVO.Level;
						Root.ActiveGameMode = RootManager.MenuGameMode.Scenario;

                        Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                        UpdateMenuState?.Invoke(AdventureMenuState.MISSION_POPUP_START, this);
                    }
                }
            }

            // Runs for every touch end, whatever the menu state.
            if (AnimationEnabled)
            {
                ReleaseAnimation();
            }
        }

        /// <summary>
        /// Reacts only to the clipEnd event while a chest is in "trigger". It then switches to the
        /// looping "idleon" clip and unsubscribes.
        /// </summary>
        private void OnClipEndHandler(object sender, AnimatorEventArgs e)
        {
            list_vfxInstances.ForEach(x =>
            {
                if (x.Filename.Contains("chest"))
                {
                    if (x.AnimatorComponent.CurrentClipName == "trigger" && e.Name == "clipEnd")
                    {
                        x.AnimatorComponent.EventHandlers -= OnClipEndHandler;
                        x.AnimatorComponent.CurrentClipName = "idleon";
                        x.Loop = true;
                    }
                }
            });
        }

        /// <summary>
        /// Ends a current-mission chest opening by leaving the chest in a looping "idletriggered"
        /// clip.
        /// </summary>
        private void OnOpenChestClipEndHandler(object sender, AnimatorEventArgs e)
        {
            list_vfxInstances.ForEach(x =>
            {
                if (x.Filename.Contains("chest"))
                {
                    if (x.AnimatorComponent.CurrentClipName == "trigger" && e.Name == "clipEnd")
                    {
                        x.AnimatorComponent.EventHandlers -= OnOpenChestClipEndHandler;
                        x.AnimatorComponent.CurrentClipName = "idletriggered";
                        x.AnimatorComponent.Loop = true;
                    }

                    // This check runs for every animator event on each chest, not only clipEnd.
                    // While the mission is not claimable, _isChestOpening stays set.
                    if (Root.GetBridge<MissionBridge>().IsMissionClaimable(ScenarioVO.ScenarioID, MissionVO.Mission, DifficultyVO.Level))
                    {
                        UpdateMenuState?.Invoke(AdventureMenuState.OPEN_CHEST_START);
                        _isChestOpening = false;
                    }
                }
            });
        }

        /// <summary>
        /// Show is where the visual rebuild happens, so any VO change needs another Show to appear.
        /// </summary>
        public override void Show()
        {
            base.Show();

            RefreshDisplay();

            // Hides the layer that holds the selection VFX while a tutorial is running.
            if (this.GetRoot()?.GetBridge<UserInterface.Bridges.Tutorial.TutorialBridge>().IsTutorialRunning ?? false)
            {
                mc_underBaseVfxHolder.Visible = false;
            }
        }

        public override Rectangle UpdateLocalBounds()
        {
            // we can not use the default implementation because mc_content has no visual content to evaluate
            return HitRect;
        }
        #endregion

        /// <summary>
        /// Each call creates a new non-looping selection VFX. Only the latest one is kept in
        /// selectedVFX; earlier ones stay in the list until ReleaseVFX.
        /// </summary>
        public void Select()
        {
            selectedVFX = PlayVFX("3d/VFX/menus/worldmap/vfx_menus_worldmap_selection.bdae", mc_underBaseVfxHolder, -13, -10, 100, 0, 0, false);
        }

        /// <summary>
        /// Does nothing off-stage, without a root or manager, or with no selection. In that case
        /// selectedVFX keeps its value.
        /// </summary>
        public void Deselect()
        {
            if (Stage != null && Root != null && VfxManager != null && selectedVFX != null)
            {
                VfxManager.ReleaseInstance(selectedVFX);
                mc_underBaseVfxHolder.RemoveChild(selectedVFX);
                list_vfxInstances.Remove(selectedVFX);
                selectedVFX = null;
            }            
        }

        /// <summary>
        /// Returns null and creates nothing when no manager is available. A manager passed in
        /// replaces VfxManager for all later calls.
        /// </summary>
        public VFX PlayVFX(string filename, WorldDisplay parent, float posX, float posY, float scale, float rotationX, float rotationY, bool loop, VFXManager vfxManager = null)
        {
            VfxManager = vfxManager != null ? vfxManager : VfxManager;

            VFX vfx = null;

            if (VfxManager != null)
            {
                vfx = CreateVFX(filename, posX, posY, scale, rotationX, rotationY, loop);
                vfx.Visible = true;

                // With a null parent the VFX is still tracked in the list but never attached.
                parent?.AddChild(vfx);
            }

            return vfx;
        }

        /// <summary>
        /// Shorthand for a non-looping VFX on the top layer, mc_onIconVfxHolder.
        /// </summary>
        public void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
        {
            PlayVFX(filename, mc_onIconVfxHolder, posX, posY, scale, rotationX, rotationY, false, vfxManager);
        }

        /// <summary>
        /// Hides each VFX's parent holder rather than the VFX, so every other child of those
        /// holders is hidden as well.
        /// </summary>
        public void HideVFXs()
        {
            list_vfxInstances.ForEach(x => { x.Parent.Visible = false; });

            // A current mission shows its glow VFX instead of the static disc images, so hiding
            // the VFX brings those images back. ShowVFXs reverses both.
            if (IsCurrentMission)
            {
                mc_disc.Visible = true;
                mc_upperDisc.Visible = true;
            }
        }

        public void ShowVFXs()
        {
            list_vfxInstances.ForEach(x => { x.Parent.Visible = true; });

            if (IsCurrentMission)
            {
                mc_disc.Visible = false;
                mc_upperDisc.Visible = false;
            }
        }

        /// <summary>
        /// Loads a 3D model through the VFX manager, so the model is tracked in list_vfxInstances
        /// and released with the other VFX.
        /// </summary>
        public void Play3DCharacter(string filename, WorldDisplay parent, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
        {
            VfxManager = vfxManager != null ? vfxManager : VfxManager;

            // In the China world, a "_dialog.tx" path is swapped for its "_dialog_chn.tx" variant,
            // but only when that file exists. Otherwise the original path is kept.
            if (Game.PlayerProfileWorldExt.IsChina(Stage.World, false))
            {
                var file = filename.Replace("_dialog.tx", "_dialog_chn.tx");
                if (TalrolinStream.Exists(file))
                {
                    filename = file;
                }
            }
            // Requires VfxManager to be set, since CreateVFX calls it directly; CreateVFX also
            // lists the instance for ReleaseVFX.
            VFX vfx = CreateVFX(filename, posX, posY, scale, rotationX, rotationY, false);

            parent?.AddChild(vfx);
            vfx.Visible = true;

            // Applies the menu-hierarchy skin and VFX setup to the model's game object.
            MainMenuRoomComponent.SetupSkinAndVFXForMenuHierarchy(vfx.GameObject, true);
        }

        /// <summary>
        /// Scale is a percentage: 100 means 1.0.
        /// </summary>
        public void AddIconImage(string assetPath, float offsetX, float offsetY, float scale, float rotationX, float rotationY)
        {
            var icon = new AssetBase(assetPath);
            icon.Name = "mc_icon";
            // Anchors the icon at bottom centre. These offsets use the size read before scaling.
            // For example, an icon 80 by 60 with offsets (10, 0) lands at (-30, -60).
            icon.X = icon.Width * -0.5f + offsetX;
            icon.Y = -icon.Height + offsetY;
            icon.ScaleX = scale * 0.01f;
            icon.ScaleY = scale * 0.01f;

            icon.RotationX = rotationX;
            icon.RotationY = rotationY;

            mc_iconsHolder.AddChild(icon);
        }

        /// <summary>
        /// Used for both champion and boss portraits. The portrait data comes from the inventory
        /// preview for heroId.
        /// </summary>
        private AdventureChampionPortrait AddChampionPortrait(string heroId, float posX, float posY, float scale, float rotationX, float rotationY)
        {
            ChampionVO championVO = Root.GetBridge<InventoryBridge>().GetPreviewChampion(heroId);

            var portrait = new AdventureChampionPortrait();
            portrait.Name = "mc_portrait";
            portrait.ChampionVO = championVO;

            // Unlike AddIconImage, scale is set before Width and Height are read for the
            // bottom-centre anchor.
            portrait.ScaleX = scale * 0.01f;
            portrait.ScaleY = scale * 0.01f;

            portrait.X = portrait.Width * -0.5f + posX;
            portrait.Y = portrait.Height * -1 + posY;

            portrait.RotationX = rotationX;
            portrait.RotationY = rotationY;

            mc_iconsHolder.AddChild(portrait);

            return portrait;
        }

        /// <summary>
        /// Does nothing off-stage, without a root or without a manager. In that case the list and
        /// selectedVFX are left unchanged.
        /// </summary>
        public void ReleaseVFX()
        {
            if (Stage != null && Root != null && VfxManager != null)
            {
                foreach (VFX vfx in list_vfxInstances)
                {
                    VfxManager.ReleaseInstance(vfx);

                    if (vfx.Parent != null)
                        vfx.Parent.RemoveChild(vfx);
                }
                // The list is cleared after the loop rather than during it, so the foreach never
                // iterates a list that is being modified.
                list_vfxInstances.Clear();

                selectedVFX = null;
            }
        }

        /// <summary>
        /// Removes icons and portraits. These are plain display objects, so no manager release is
        /// needed.
        /// </summary>
        public void ReleaseIcons()
        {
            mc_iconsHolder.RemoveAllChildren();
        }

        #region animations
        /// <summary>
        /// Hover reuses the press shrink.
        /// </summary>
        private void OverAnimation()
        {
            PressAnimation();
        }

        /// <summary>
        /// Kills all four tweens, then eases the holder back to scale 1 at the origin.
        /// </summary>
        private void OutAnimation()
        {
            if (tween_release != null)
            {
                tween_release.Kill();
            }
            tween_release = null;

            if (tween_press != null)
            {
                tween_press.Kill();
            }
            tween_press = null;

            if (tween_out != null)
            {
                tween_out.Kill();
            }
            tween_out = null;

            if (tween_over != null)
            {
                tween_over.Kill();
            }
            tween_over = null;

            // Out restores position (0, 0), whereas the press and release tweens start from (1,
            // 1).
            tween_out = TweenLite.To(mc_discAnimationHolder, this.OutAnimationDuration, new TweenLiteArgs
            {
                ScaleX = 1f,
                ScaleY = 1f,
                X = 0,
                Y = 0
            });
        }

        /// <summary>
        /// Each press first kills every running tween and snaps the holder to scale 1. This keeps a
        /// new animation from stacking on a half-finished one.
        /// </summary>
        private void PressAnimation()
        {
            if (tween_press != null)
            {
                tween_press.Kill();
            }
            tween_press = null;

            if (tween_release != null)
            {
                tween_release.Kill();
            }
            tween_release = null;

            if (tween_out != null)
            {
                tween_out.Kill();
            }
            tween_out = null;

            if (tween_over != null)
            {
                tween_over.Kill();
            }
            tween_over = null;

            //inner animator
            mc_discAnimationHolder.ScaleX = 1f;
            mc_discAnimationHolder.ScaleY = 1f;
            mc_discAnimationHolder.X = 1f;
            mc_discAnimationHolder.Y = 1f;

            // AnimationBounds, if set, overrides the measured bounds, which are taken in this
            // node's space.
            var bounds = AnimationBounds != null ? AnimationBounds.Value : mc_discAnimationHolder.GetBounds(this);

            // The X and Y offsets keep the bounds centre fixed while scaling about the holder
            // origin: offset = (Left + Width/2)(1 - s). With Width 100 and Left 0 at 0.95, X
            // becomes 2.5. With Left -50 the content is already centred, and X stays 0.
            tween_press = TweenLite.To(mc_discAnimationHolder, this.PressAnimationDuration, new TweenLiteArgs
            {
                ScaleX = this.PressAnimationScale,
                ScaleY = this.PressAnimationScale,
                X = (mc_discAnimationHolder.Width + bounds.Left * 2) * (1 - this.PressAnimationScale) * 0.5f,
                Y = (mc_discAnimationHolder.Height + bounds.Top * 2) * (1 - this.PressAnimationScale) * 0.5f,
                OnComplete = (tween, param) =>
                {
                    tween_press = null;
                }
            });
        }

        /// <summary>
        /// Same reset and centring as the press, but at the release scale. Yoyo with one repeat
        /// grows to that scale and then returns to the start.
        /// </summary>
        private void ReleaseAnimation()
        {
            if (tween_release != null)
            {
                tween_release.Kill();
            }
            tween_release = null;

            if (tween_press != null)
            {
                tween_press.Kill();
            }
            tween_press = null;

            if (tween_out != null)
            {
                tween_out.Kill();
            }
            tween_out = null;

            if (tween_over != null)
            {
                tween_over.Kill();
            }
            tween_over = null;

            //inner animator
            mc_discAnimationHolder.ScaleX = 1f;
            mc_discAnimationHolder.ScaleY = 1f;
            mc_discAnimationHolder.X = 1f;
            mc_discAnimationHolder.Y = 1f;

            var bounds = AnimationBounds != null ? AnimationBounds.Value : mc_discAnimationHolder.GetBounds(this);

            // At 1.05 the factor (1 - s) is negative. With Width 100 and Left 0, X becomes -2.5,
            // shifting left so the growth stays centred.
            tween_release = TweenLite.To(mc_discAnimationHolder, this.ReleaseAnimationDuration, new TweenLiteArgs
            {
                Yoyo = true,
                RepeatCount = 1,

                ScaleX = this.ReleaseAnimationScale,
                ScaleY = this.ReleaseAnimationScale,
                X = (mc_discAnimationHolder.Width + bounds.Left * 2) * (1 - this.ReleaseAnimationScale) * 0.5f,
                Y = (mc_discAnimationHolder.Height + bounds.Top * 2) * (1 - this.ReleaseAnimationScale) * 0.5f,
                OnComplete = (tween, param) =>
                {
                    tween_release = null;
                }
            });
        }
        #endregion

        /// <summary>
        /// Releases VFX first, while the manager reference still exists; ReleaseVFX is a no-op once
        /// VfxManager is null.
        /// </summary>
        public override void Dispose()
        {
            ReleaseVFX();

            VfxManager = null;
            // Dropping the delegates stops a disposed node from calling back into the menu.
            GetCurrentMenuState = null;
            UpdateMenuState = null;
            UpdatePathways = null;

            base.Dispose();
        }

        /// <summary>
        /// Requires a non-null VfxManager. Instances use manual delete, so they stay alive until
        /// ReleaseInstance is called through ReleaseVFX or Deselect.
        /// </summary>
        private VFX CreateVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, bool loop)
        {
            VFX vfx = VfxManager.GetInstance(filename, VFXManager.ReleaseMode.ManualDelete);
            // Names come from the current list count. After Deselect shrinks the list, a later VFX
            // can reuse an earlier name.
            vfx.Name = "mc_vfx_" + list_vfxInstances.Count;
            vfx.UniformScale = scale;
            vfx.X = posX;
            vfx.Y = posY;
            vfx.Loop = loop;
            // Chest VFX start in their "idle" clip. The touch handlers later switch them to
            // "trigger".
            if (filename.Contains("chest"))
            {
                vfx.AnimatorComponent.CurrentClipName = "idle";
            }
            vfx.RotationX = rotationX;
            vfx.RotationY = rotationY;

            // Tracks the instance so that ReleaseVFX, the chest scans and the Hide/Show methods
            // can reach it.
            list_vfxInstances.Add(vfx);

            return vfx;
        }

        /// <summary>
        /// Rebuilds everything from scratch, so repeated Show calls never duplicate VFX or icons.
        /// </summary>
        private void RefreshDisplay()
        {
            ReleaseVFX();
            ReleaseIcons();

            // set main conditions
            if (AdventureMapNodeVO == null || MissionVO == null)
            {
                // Leaves the node empty, as it was just cleared, until both VOs exist.
                return;
            }

            // The node's map position comes from its VO on every refresh, which overrides any drag
            // position not written back to the VO.
            X = AdventureMapNodeVO.X;
            Y = AdventureMapNodeVO.Y;

            // Yellow and purple nodes use the blue progression VFX files.
            var finalColor = AdventureMapNodeVO.NodeColor == "yellow" || AdventureMapNodeVO.NodeColor == "purple" ? "blue" : AdventureMapNodeVO.NodeColor;
            // A completed repeatable mission counts as not completed here, so it keeps the
            // interactive layout.
            bool isCompleted = MissionVO.IsCompleted[DifficultyVO.Level.ToInt()] && !MissionVO.IsRepeatable;
            bool isUnlocked = MissionVO.Unlocked[(int)DifficultyVO.Level];

            // load disk image
            var diskImagePath = isCompleted ? AdventureMapNodeVO.NodeOffImg : AdventureMapNodeVO.NodeOnImg;

            // Locked nodes load the "_off" disc variant, except on the last mission. For example,
            // "node.png" becomes "node_off.png".
            if (!isUnlocked && !isCompleted && !MissionVO.IsLastMission)
            {
                diskImagePath = diskImagePath.Replace(".png", "_off.png");
            }

            mc_disc.LoadBitmap(diskImagePath);

            // Completed nodes show only the off disc, without animation. The early return skips
            // the hit rect update and all decorations below.
            if (isCompleted)
            {
                AnimationEnabled = false;

                mc_upperDisc.Visible = false;
                mc_discNumber.Visible = false;

                if (MissionVO.IsLastMission)
                {
                    mc_disc.X = -14;
                    mc_disc.Y = -58;
                }
                else
                {
                    mc_disc.X = -9;
                    mc_disc.Y = -39;
                }

                mc_discHolder.X = mc_discHolder.Width * -0.5f;
                mc_discHolder.Y = mc_discHolder.Height * -0.5f;
                return;
            }
            else
            {
                var missionBridge = Root.GetBridge<MissionBridge>();
                // Animation is off only for a locked mission that is already claimable.
                AnimationEnabled = !missionBridge.IsMissionClaimable(ScenarioVO.ScenarioID, MissionVO.Mission, DifficultyVO.Level) || isUnlocked;

                // The number asset uses two digits, so NodeNum 7 loads "node_mission_07.png".
                mc_discNumber.LoadBitmap(string.Format("menuWorldMap_v2/node_mission_{0}.png", this.AdventureMapNodeVO.NodeNum.ToString("D2")));

                diskImagePath = AdventureMapNodeVO.NodeUpperImg;
                // The upper disc also switches to its "_off" variant while locked.
                if (!isUnlocked && !isCompleted && AdventureMapNodeVO.NodeUpperImg != null)
                {
                    diskImagePath = diskImagePath.Replace(".png", "_off.png");
                }
                mc_upperDisc.LoadBitmap(diskImagePath);
                
                mc_upperDisc.X = 6;
                mc_upperDisc.Y = -8;
                mc_discNumber.Visible = true;

                // The last mission moves its number and hides the upper disc.
                if (MissionVO.IsLastMission)
                {
                    mc_discNumber.X = 80;
                    mc_discNumber.Y = 41;
                    mc_upperDisc.Visible = false;
                }
                else
                {
                    mc_discNumber.X = 32;
                    mc_discNumber.Y = 13;
                    mc_upperDisc.Visible = true;
                }

                // Centring happens after the children are placed, so their offsets count in the
                // holder size.
                mc_discHolder.X = mc_discHolder.Width * -0.5f;
                mc_discHolder.Y = mc_discHolder.Height * -0.5f;

                // The current mission replaces its static disc with glow and node progression VFX
                // in the mapped colour.
                if (IsCurrentMission)
                {
                    var bridge = Root.GetBridge<GameplayBridge>();
                    PlayVFX(string.Format("Templates/vfx/menus/worldmap/visual/v_vfx_menus_worldmap_progression_{0}_glow.tx", finalColor), mc_underIconVfxHolder, -13, -2, 90, 0, 0, false);
                    PlayVFX(string.Format("Templates/vfx/menus/worldmap/visual/v_vfx_menus_worldmap_progression_{0}_node.tx", finalColor), mc_discVfxHolder, -13, -2, 90, 0, 0, false);

                    // mc_discHolder is already a child here. In the Flash-style display list,
                    // adding it again moves it to the top of the holder, above mc_discVfxHolder.
                    mc_discAnimationHolder.AddChild(mc_discHolder);

                    mc_disc.Visible = false;
                    mc_upperDisc.Visible = false;
                }

                // Yellow nodes hide the number, but a tint is still applied to it.
                if (mc_discNumber.Visible)
                {
                    uint tintColor;
                    switch (AdventureMapNodeVO.NodeColor)
                    {
                        case "red":
                            tintColor = 0xcc282b;
                            break;
                        case "yellow":
                            mc_discNumber.Visible = false;
                            tintColor = 0x2089c4;
                            break;
                        default:
                            tintColor = 0x2089c4;
                            break;
                    }

                    Colorize.Tint(mc_discNumber, tintColor, 30);
                }
            }

            // The touch area follows the disc bounds, because UpdateLocalBounds returns HitRect.
            HitRect = mc_disc.GetBounds(this);

            // load decorations
            foreach (var nodeAsset in AdventureMapNodeVO.NodeAssets)
            {
                AdventureMapNodeAssetData.NodeAssetTrigger triggerState;

                // Unlocked and completed picks Completed, unlocked and open picks Unlocked, locked
                // picks Locked. This uses the raw completion flag, so repeatable missions count
                // as completed here.
                if (isUnlocked)
                {
                    triggerState = MissionVO.IsCompleted[(int)DifficultyVO.Level] ? AdventureMapNodeAssetData.NodeAssetTrigger.Completed : AdventureMapNodeAssetData.NodeAssetTrigger.Unlocked;
                }
                else
                {
                    triggerState = AdventureMapNodeAssetData.NodeAssetTrigger.Locked;
                }

                // Only assets matching both the current difficulty and the computed trigger state
                // are created.
                if (DifficultyVO.Level == nodeAsset.DifficultyType && triggerState == nodeAsset.ConditionType)
                {
                    switch (nodeAsset.AssetType)
                    {
                        case AdventureMapNodeAssetData.NodeAssetCategory.ChampionCharacter:
                            Play3DCharacter(nodeAsset.AssetPath, mc_championModelHolder, nodeAsset.OffsetX, nodeAsset.OffsetY, nodeAsset.Scale, nodeAsset.RotationX, nodeAsset.RotationY);
                            // Rebuilds the hit rect from the disc bounds with Expand so that
                            // touches over the model also count. A later character asset replaces
                            // this rect.
                            var bounds = mc_disc.GetBounds(this);
                            bounds.Expand(bounds.X, bounds.Y - bounds.Height);
                            HitRect = bounds;
                            break;
                        case AdventureMapNodeAssetData.NodeAssetCategory.ChampionPortrait:
                            AddChampionPortrait(nodeAsset.AssetPath, nodeAsset.OffsetX, nodeAsset.OffsetY, nodeAsset.Scale, nodeAsset.RotationX, nodeAsset.RotationY);
                            break;
                        case AdventureMapNodeAssetData.NodeAssetCategory.BossPortrait:
                            AddChampionPortrait(nodeAsset.AssetPath, nodeAsset.OffsetX, nodeAsset.OffsetY, nodeAsset.Scale, nodeAsset.RotationX, nodeAsset.RotationY);
                            break;
                        case AdventureMapNodeAssetData.NodeAssetCategory.VFX:
                            // IsOnIcon picks the layer above the icons, and otherwise the one
                            // beneath them. Looping comes from the asset data.
                            PlayVFX(nodeAsset.AssetPath, nodeAsset.IsOnIcon ? mc_onIconVfxHolder : mc_underIconVfxHolder, nodeAsset.OffsetX, nodeAsset.OffsetY, nodeAsset.Scale, nodeAsset.RotationX, nodeAsset.RotationY, nodeAsset.AnimationLoop);
                            break;
                        case AdventureMapNodeAssetData.NodeAssetCategory.IconImage:
                            AddIconImage(nodeAsset.AssetPath, nodeAsset.OffsetX, nodeAsset.OffsetY, nodeAsset.Scale, nodeAsset.RotationX, nodeAsset.RotationY);
                            break;
                    }
                }
            }

        }
    }
}
