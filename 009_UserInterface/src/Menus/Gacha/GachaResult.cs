/*
 * Drives the gacha reward reveal: when pushed with a HeroReward it readies the 3D gacha room,
 * plays a tier-dependent video over the menu, and schedules tweens that play sound cues, spawn the
 * hero model and later start a GachaResultAnimation, whose completion pops the menu. The two
 * timing offsets are shared state. SpawnChampion reads them when it runs, and the skip handler
 * shortens them before it kills pending tweens and forces the spawn tween to finish. Popping or
 * destroying the menu kills tweens keyed to this menu, restores music and notifications, and
 * detaches the animation's completion handler.
 */
using Ixtarex.Engine.UI.Flash.Display;
using System.Runtime.CompilerServices;
using System;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Animation.Easing;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Geom;

using UserInterface.Menus.Gacha.Controls;
using UserInterface.Config;
using UserInterface.Controls.Background;
using UserInterface.Components;
using UserInterface.Bridges.Gacha;
using Ixtarex.Engine;
using Game;
using UserInterface.Bridges.Animation;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Assets;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Controls.CommonMisc;
using UserInterface.Bridges.NotificationBridge;

namespace UserInterface.Menus.Gacha
{
    public class GachaResult : MenuBase
    {
        /// <summary>
        /// The tween that calls SpawnChampion. It is assigned only in OnGachaResultHandler, and the
        /// skip handler casts it to TweenMax to force it to finish.
        /// </summary>
        private ITween tween_video;
        private HeroReward _heroReward;
        private PlayerProfileBridge _playerProfileBridge;
        private GachaBridge _gachaBridge;
        private AnimationBridge _animationBridge;
        /// <summary>
        /// Set before the awaited VFX spawn in the timed disc tween, so a second trigger while the
        /// spawn is still pending sees the flag and does not spawn another disc.
        /// </summary>
        private bool _isDiscAnimationOn = false;
        private EmbeddedAnimatorComponent _discAnimation = null;
        /// <summary>
        /// Delays that SpawnChampion reads when it runs. They are reset from the defaults on each
        /// push, and skipping lowers them to 300 and 0.
        /// </summary>
        private int _timeSlideOffset;
        private int _timeInfoOffset;
        private Video mc_video;
        private GachaResultAnimation _gachaAnimation;
        private Sprite _flash;
        private SlideZone mc_modelHitzone;
        private SimpleButton btn_skipTransition;
        /// <summary>
        /// Default delays, in the same units as the other TweenMax durations here, measured from
        /// the moment the champion spawns.
        /// </summary>
        private int DefaultTimeSlideOffset { get; set; } = 2500;
        private int DefaultTimeInfoOffset { get; set; } = 1800;
        public GachaResult() : base()
        {
            Name = "menu_gacha";
            ViewId = "menu_gacha_result";
            ShowFreemiumBar = false;
            BackgroundType = BackgroundType.SeeThrough;
            Mockup = "dh6_gacha_result_screen.png";
        }

        protected override void Init()
        {
            base.Init();
            _playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
            _gachaBridge = Root.GetBridge<GachaBridge>();
            _animationBridge = Root.GetBridge<AnimationBridge>();

            // An 800x950 touch area over the model. It starts non-interactive and is enabled only
            // in SpawnChampion's tweenShowScreen step when a tutorial bridge exists.
            mc_modelHitzone = new SlideZone(800, 950);
            mc_modelHitzone.Name = "mc_championHitzone";
            mc_modelHitzone.X = 1220;
            mc_modelHitzone.Y = 150;
            mc_modelHitzone.MouseChildren = false;
            mc_modelHitzone.MouseEnabled = false;
            mc_modelHitzone.MoveMethod = ModelTouchMoveHandler;

            // A white rectangle the size of the master area, kept hidden. tweenShowScreen hides it
            // again.
            _flash = Draw.DrawRectangle(0, 0, Global.Master.Width, Global.Master.Height, 0xffffff);
            _flash.Name = "mc_flash";
            _flash.Visible = false;

            AddChild(_flash);

            // The skip button is created here but added to the display list only after
            // OnGachaResultHandler has finished setting the background.
            btn_skipTransition = new SimpleButton(commonButton.btn_large);
            btn_skipTransition.Name = "btn_skipTransition";
            btn_skipTransition.X = 1626f;
            btn_skipTransition.Y = 1005f;
            btn_skipTransition.LabelID = "hud.hud_skip";
            btn_skipTransition.Visible = false;
        }

        protected override void Destroy()
        {
            Root.GetBridge<NotificationBridge>().ResumeNotifications(Name);
            base.Destroy();

            _playerProfileBridge = null;
            _gachaBridge = null;

            // OnPop runs the same teardown. Clearing the field to null means a second run neither
            // unsubscribes nor kills twice.
            if (_gachaAnimation != null)
            {
                _gachaAnimation.AnimationComplete -= OnAnimationCompleteHandler;
                _gachaAnimation.Kill();
                _gachaAnimation = null;
            }

            if (mc_video != null)
            {
                RemoveChild(mc_video);
                mc_video = null;
            }
        }
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // Touch handlers are attached only while the menu has focus and are detached in
            // UnregisterFocusedListeners.
            mc_modelHitzone.TouchTap += ModelTouchTapHandler;
            btn_skipTransition.TouchEnd += SkipTransitionTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            mc_modelHitzone.TouchTap -= ModelTouchTapHandler;
            btn_skipTransition.TouchEnd -= SkipTransitionTouchEndHandler;
        }

        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // Any other parameter, including null, shows a generic alert and pops the menu
            // straight away.
            if (e.Param is HeroReward)
            {
                OnGachaResultHandler(e.Param as HeroReward);
            }
            else
            {
                Root.UnknownAlert();
                MenuStack.Pop();
            }
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);

            _animationBridge.PlayAnimationAt(MorphemeMessage.drop_floor, 0);
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);

            // Kills every tween created with this menu as its token, such as a pending
            // SpawnChampion or the delayed sound cues, so none of them fires after the room is
            // torn down below.
            TweenMax.KillAllByCancelationToken(this);

            Root.GetBridge<SoundBridge>().StopMusic("m_ui_gacha");
            Root.GetBridge<SoundBridge>().ResumeMusic();

            Root.GetBridge<NotificationBridge>().ResumeNotifications(Name);

            TutorialBridgeRef.DispatchExitView("menu_gacha_result");

            // Removes the hero from slot 0, leaves the gacha room state, and puts the room back on
            // its predefined default background.
            _animationBridge.UnspawnCharacterAt(0);
            _animationBridge.SetCurrentRoom(RoomTypes.Gacha, false);
            _animationBridge.Room.BackgroundType = MainMenuRoomComponent.RoomBackgroundType.Predefined;
            _animationBridge.Room.ChangeBackgroundScene("default");

            if (_gachaAnimation != null)
            {
                _gachaAnimation.AnimationComplete -= OnAnimationCompleteHandler;
                _gachaAnimation.Kill();
                _gachaAnimation = null;
            }
        }

        private async void OnGachaResultHandler(HeroReward heroReward)
        {
            _heroReward = heroReward;

            // Start getting the world ready

            _animationBridge.SetCurrentRoom(RoomTypes.Gacha, true);
            _animationBridge.PlayCameraAnimation("idleon");

            if (mc_video != null) RemoveChild(mc_video);

            // On screens wider than the master area, the video keeps the master aspect ratio at
            // stage width, is enlarged by (1 + (1 - AbsoluteScale.X)), and is centred. For
            // example, a master size of 1920x1080 with StageWidth 2400 and scale 0.8 gives factor
            // 1.2, w 2880 and ratio 1620, so X is -480 and Y is -270.
            if (Root.IsWiderThanMaster)
            {
                var ratio = Global.Master.Height * Stage.StageWidth / Global.Master.Width * (1f + (1f - AbsoluteScale.X));
                var w = Stage.StageWidth * (1f + (1f - AbsoluteScale.X));

                mc_video = new Video((int)w, (int)ratio);
                mc_video.X = (Global.Master.Width - w) * 0.5f;
                mc_video.Y = (Global.Master.Height - ratio) * 0.5f;
            }
            else
            {
                mc_video = new Video((int)Global.Master.Width, (int)Global.Master.Height);
            }

            mc_video.Name = "mc_video";
            mc_video.PlaybackChanged += VideoPlaybackHandler;

            AddChild(mc_video);


            _gachaAnimation = new GachaResultAnimation(this, _heroReward);
            _gachaAnimation.AnimationComplete += OnAnimationCompleteHandler;
            // The hitzone sits beneath the animation's other children. Its alpha is nearly zero,
            // so it stays a display object while being effectively invisible.
            _gachaAnimation.AddChildAt(mc_modelHitzone, 0);
            mc_modelHitzone.Alpha = 0.0001f;

            // Stars of 5 or more share the tier-4 branch. Star 3 uses the tier4 video, and
            // anything below 3 uses the default tier3 video. For example, Star 5 clamps to 4, so
            // the spawn fires at 8100 and the disc at 6000.
            int tier = _heroReward.Star;
            if (tier > 4)
                tier = 4; // TIER 5+ IS FOR NOW JUST A VIDEO WITH TIER5

            // Subtracted from each branch's spawn time, so the champion appears that much before
            // the fixed video timings.
            int autoplayDelay = 200;

            int switchToResultScreenDelay = 0;

            Root.GetBridge<SoundBridge>().PlayLoopedSFX("sfx_gacha_anim_step_1");

            _timeSlideOffset = DefaultTimeSlideOffset;
            _timeInfoOffset = DefaultTimeInfoOffset;

            switch (tier)
            {
                case 3:
                    mc_video.File = "Menus/video/gacha/gacha_tier4.ivf";
                    TweenMax.To(this, 2500, (t, param) => { Root.GetBridge<SoundBridge>().PlaySFX("sfx_gacha_anim_step_2"); });
                    // The tier is passed as the tween parameter. SpawnChampion unboxes it to pick
                    // the music state.
                    tween_video = TweenMax.To(this, 6300 - autoplayDelay, new TweenDelegate(SpawnChampion), tier);
                    switchToResultScreenDelay = 4000;
                    break;
                case 4:
                    mc_video.File = "Menus/video/gacha/gacha_tier5.ivf";
                    TweenMax.To(this, 2500, (t, param) => { Root.GetBridge<SoundBridge>().PlaySFX("sfx_gacha_anim_step_2"); });
                    TweenMax.To(this, 4800, (t, param) => { Root.GetBridge<SoundBridge>().PlaySFX("sfx_gacha_anim_step_3"); });
                    tween_video = TweenMax.To(this, 8300 - autoplayDelay, new TweenDelegate(SpawnChampion), tier);
                    switchToResultScreenDelay = 6000;
                    break;
                default:
                    mc_video.File = "Menus/video/gacha/gacha_tier3.ivf";
                    tween_video = TweenMax.To(this, 4100 - autoplayDelay, new TweenDelegate(SpawnChampion), tier);
                    switchToResultScreenDelay = 2000;
                    break;
            }

            // Place a spining disc background animation behind the character
            TweenMax.To(this, switchToResultScreenDelay, async (t, param) =>
            {
                if (_discAnimation == null && !_isDiscAnimationOn && _animationBridge.DebugIsBetaGacha != true)
                {
                    _isDiscAnimationOn = true;

                    GameObject vfxDisc = await _animationBridge.SpawnVFXAt(1, "Templates/vfx/menus/gacha/001_vfx_gacha_summon_common/vfx_gacha_summon_common.tx", new Vector3(0, -0.01f, -0.6f));
                    _discAnimation = vfxDisc.GetComponent<EmbeddedAnimatorComponent>();
                    _discAnimation.Loop = false;
                    _discAnimation.CurrentClipName = "end";
                    _discAnimation.Time = 1.0f;
                }
            });

            // The skip button becomes visible only after the background change completes.
            await Root.GetControl<Background>().SetBackground(BackgroundType.SeeThrough);

            btn_skipTransition.Visible = true;
            AddChild(btn_skipTransition);
        }

        private void VideoPlaybackHandler(object sender, VideoPlaybackEventArgs videoEvent)
        {
            // When the video finishes on its own it is removed. The skip handler instead
            // unsubscribes before removing it.
            if (videoEvent.Code == VideoPlaybackEventArgs.StatusCode.PlayComplete)
            {
                RemoveChild(mc_video);
                mc_video = null;
            }
        }

        private async void SkipTransitionTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Because SpawnChampion reads these fields when it runs, a skip moves the camera 300
            // after the spawn and starts the result animation with no delay.
            _timeSlideOffset = 300;
            _timeInfoOffset = 0;

            // Kills the pending sound-cue and disc tweens. It then marks the spawn tween complete
            // and updates it, so the spawn step runs now instead of after its remaining delay.
            TweenMax.KillAllByCancelationToken(this);

            TweenMax twTmp = tween_video as TweenMax;
            twTmp.IsComplete = true;
            twTmp.Update();

            if (mc_video != null)
            {
                mc_video.PlaybackChanged -= VideoPlaybackHandler;
                RemoveChild(mc_video);
                mc_video = null;
            }

            // The timed disc tween was just killed, so the disc is spawned here directly under the
            // same conditions.
            if (_discAnimation == null && !_isDiscAnimationOn && _animationBridge.DebugIsBetaGacha != true)
            {
                GameObject vfxDisc = await _animationBridge.SpawnVFXAt(1, "Templates/vfx/menus/gacha/001_vfx_gacha_summon_common/vfx_gacha_summon_common.tx", new Vector3(0, -0.01f, -0.6f));
                _discAnimation = vfxDisc.GetComponent<EmbeddedAnimatorComponent>();
                _discAnimation.Loop = false;
                _discAnimation.CurrentClipName = "end";
                _discAnimation.Time = 1.0f;
            }
            
            
        }

        /// <summary>
        /// Popping hands teardown to OnPop, which also unsubscribes this handler.
        /// </summary>
        private void OnAnimationCompleteHandler(GachaResultAnimation animation)
        {
            MenuStack.Pop();
        }

        /// <summary>
        /// The drag's horizontal value rotates the model in slot 0.
        /// </summary>
        private void ModelTouchMoveHandler(Vector2 obj)
        {
            _animationBridge.RotatePositionAt(0, obj.X);
        }

        private void ModelTouchTapHandler(object sender, TouchEventArgs touchEvent)
        {
            _animationBridge.PlayAnimationAt(MorphemeMessage.swing, 0);
        }

        private void SpawnChampion(ITween t, object parameter)
        {
            // Returns early if the menu has already lost its root or bridge by the time the tween
            // fires.
            if (Root == null || _animationBridge == null) return;

            Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_gacha_anim_step_1");

            var heroData = Root.GameDataBase.GetHeroData(_heroReward.Id);
            // The voice line name is built as "vo_" plus the hero's group in lower case plus
            // "_rt_summon".
            Root.GetBridge<SoundBridge>().PlaySFX("vo_" + heroData.Group.ToString().ToLower() + "_rt_summon");

            _animationBridge.SpawnCharacterAt(_heroReward.Id, 0, MorphemeMessage.drop_animation);

            btn_skipTransition.Visible = false;

            int tier = (int)parameter;
            // The music state is "outro" plus tier + 1. For example, Star 2 gives outro3, Star 3
            // gives outro4, and a clamped tier 4 gives outro5.
            Root.GetBridge<SoundBridge>().SetMusicState("outro" + (tier + 1));

            // Each update nudges slot 0 by +0.025 and slot 1 by -0.025 on X. The shift accumulates
            // over every update of the tween.
            TweenDelegate onIphoneOffsetUpdate = (tween, param) =>
            {
                _animationBridge.AddOffsetAt(0, new Vector3(0.025f, 0f, 0f));
                _animationBridge.AddOffsetAt(1, new Vector3(-0.025f, 0f, 0f));
            };

            TweenDelegate tweenShowAnimationScreen = (tween, param) =>
            {
                _animationBridge.PlayCameraAnimation("cam_to_side", false);

                if (Root.IsDeviceIphoneX)
                {
                    // Runs for 300 after a 200 delay and is keyed to this menu, so OnPop's kill
                    // also stops it.
                    TweenMax.To(this, 300, new { delay = 200, onUpdate = onIphoneOffsetUpdate }, int.MinValue, this);
                }
            };

            TweenDelegate tweenShowScreen = (tween, param) =>
            {
                if (_gachaAnimation != null)
                {
                    _gachaAnimation.Start();
                }
                // The flash is hidden, the hitzone enabled and the tutorial view switched only
                // when a tutorial bridge is present. The animation starts in either case.
                if (TutorialBridgeRef != null)
                {
                    _flash.Visible = false;

                    mc_modelHitzone.MouseChildren = true;
                    mc_modelHitzone.MouseEnabled = true;
                    mc_modelHitzone.Visible = true;

                    TutorialBridgeRef.DispatchExitView("menu_gacha_animation");
                    TutorialBridgeRef.DispatchEnterView("menu_gacha_result");
                }
            };

            // Both delays count from the spawn. With the defaults, the result animation starts at
            // 1800, before the side camera move at 2500.
            TweenMax.To(this, _timeSlideOffset, tweenShowAnimationScreen);
            TweenMax.To(this, _timeInfoOffset, tweenShowScreen);
        }

        public override void OnBackKeyPress()
        {
            // _gachaAnimation is set on push and cleared only by OnPop or Destroy, so once a
            // reward has been handled the back key always shows the cannot-go-back notice.
            if (_gachaAnimation != null)
            {
                MenuManager.ShowCannotGoBack();
                return;
            }

            // Back closes the topmost popup child of this menu first. Failing that, it closes a
            // NotEnoughCurrencyPopUp on top of the popup layer. Otherwise it passes the key to the
            // freemium bar, but only when ShowFreemiumBar is true, which the constructor sets to
            // false.
            if (GetChildAt(NumChildren - 1) is PopUp)
            {
                RemoveChildAt(NumChildren - 1);
            }
            else if (Root.LayerPopUps.GetChildAt(Root.LayerPopUps.NumChildren - 1) is NotEnoughCurrencyPopUp)
            {
                Root.LayerPopUps.RemoveChildAt(Root.LayerPopUps.NumChildren - 1);
            }
            else
            {
                FreemiumBar freemium = Root.GetControl<FreemiumBar>();
                if (freemium != null && ShowFreemiumBar)
                {
                    freemium.OnBackKeyPress();
                }
            }
        }
    }
}
