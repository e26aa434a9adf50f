/*
 * Builds and runs the pop-up shown once a multiplayer match is found: a countdown, a ready
 * counter, two team portrait lists, a ready button, a close button and debug team-switch buttons.
 * Init builds the display tree. OnPush stores the parameters that OnFocusIn later reads to decide
 * whether the ready button still takes input. OnFocusIn resets both lists, subscribes to the
 * bridge's match-cancel event, requests room info when the state lies in the match range, and
 * starts the intro tweens. The room-info callback fills the lists through RefreshLoadout and
 * updates the counter and timer; Destroy and OnPop release the pooled effect and kill the looping
 * tween.
 */
using System;
using System.Collections.Generic;
using Game;
using UserInterface.Assets;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.MOBA.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;
using UserInterface.Controls;
using Ixtarex.Aspects;

namespace UserInterface.Menus.MOBA
{
    /// <summary>
    /// A pop-up menu whose children all hang under mc_content, which Init centers on the screen
    /// from the background size.
    /// </summary>
    [ImplementFastAccess]
    public class MobaMatchmaking : PopUpMenu
    {
        
        /// <summary>
        /// Set in OnPush only when the pushed parameter is a MobaMatchmakingParams; while it is
        /// null, OnFocusIn leaves the ready button's input state untouched.
        /// </summary>
        private MobaMatchmakingParams _param;
        /// <summary>
        /// Fetched at the end of Init; every request and player list in this menu goes through it,
        /// and Destroy sets it to null.
        /// </summary>
        private MultiplayerBridge _mobaBridge;

        /// <summary>
        /// Last countdown value read from the bridge in the room-info handler, used there only to
        /// format the timer text.
        /// </summary>
        private TimeSpan remainedTime;

        #region UI Variable Declaration

        private BitmapBase mc_background;
        private BitmapBase mc_timerDecoLeft;
        private BitmapBase mc_timerDecoRight;

        private TextBase tf_title;
        private TextBase tf_timer;
        private TextBase tf_ready;
        private TextBase tf_debug;

        private MobaTeamLoadoutList list_team;
        private MobaTeamLoadoutList list_opponent;
        
        private SimpleButton btn_ready;
        private SimpleButton btn_team1;
        private SimpleButton btn_team2;
        private SimpleButton btn_close;
        #endregion

        private Sprite mc_vs;

        private VFXPool cmp_vfxPool;
        private VFX vfx_burning;
        private BitmapBase vfx_vs;
        private ITween tween_vs;

        public MobaMatchmaking()
        {
            Name = "menu_mobaMatchmaking";
            Mockup = "dh6_multi_queue_02.png";
        }

        protected override void Init()
        {
            base.Init();
            
            mc_background = new BitmapBase(menuMoba.moba_queuePopup);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            mc_timerDecoRight = new BitmapBase(menuMoba.moba_queuePopup_timer);
            mc_timerDecoRight.Name = "mc_timerDecoRight";
            // The right decoration sits 50 units right of the background center, and the left one
            // 50 units left of it.
            mc_timerDecoRight.X = mc_background.Width * 0.5f + 50;
            mc_timerDecoRight.Y = 191;
            mc_content.AddChild(mc_timerDecoRight);

            mc_timerDecoLeft = new BitmapBase(menuMoba.moba_queuePopup_timer);
            mc_timerDecoLeft.Name = "mc_timerDecoLeft";
            mc_timerDecoLeft.X = mc_background.Width * 0.5f - 50;
            mc_timerDecoLeft.Y = 191;
            // Negating the width mirrors the shared timer asset, so one bitmap serves both sides.
            mc_timerDecoLeft.Width = -mc_timerDecoLeft.Width;
            mc_content.AddChild(mc_timerDecoLeft);

            btn_ready = new SimpleButton(commonButton.btn_large_orange, false, 0.74f);
            btn_ready.Name = "btn_ready";
            // Centers the ready button by its background asset width: for a 1000-wide background
            // and a 400-wide asset, X = 500 - 200 = 300.
            btn_ready.X = mc_background.Width * 0.5f - btn_ready.AssetBackground.Width * 0.5f;
            btn_ready.Y = 910;
            btn_ready.Textfield.Y = 64;
            btn_ready.LabelID = "menu.common_btn_ready";
            btn_ready.Textfield.Filters = TextColors.BasicShadow;
            mc_content.AddChild(btn_ready);

            btn_team1 = new SimpleButton(commonButton.btn_large_blue);
            btn_team1.Name = "btn_team1";
            btn_team1.ScaleX = btn_team1.ScaleY = 0.65f;
            // The team buttons sit 5 units to the left and right of the ready button, placed after
            // their 0.65 scale is set.
            btn_team1.X = btn_ready.X - btn_team1.Width - 5;
            btn_team1.Y = 940;
            btn_team1.Textfield.Text = "Team1";
            btn_team1.Textfield.Filters = TextColors.BasicShadow;
            mc_content.AddChild(btn_team1);

            btn_team2 = new SimpleButton(commonButton.btn_large_blue);
            btn_team2.Name = "btn_team2";
            btn_team2.ScaleX = btn_team2.ScaleY = 0.65f;
            btn_team2.X = btn_ready.X + btn_ready.Width + 5;
            btn_team2.Y = 940;
            btn_team2.Textfield.Text = "Team2";
            btn_team2.Textfield.Filters = TextColors.BasicShadow;
            mc_content.AddChild(btn_team2);

            list_opponent = new MobaTeamLoadoutList();
            list_opponent.Name = "list_opponent";
            list_opponent.X = 1405f;
            list_opponent.Y = 650f;
            // RefreshLoadout branches on this Type: only the PlayerTeam list gets champion data
            // copied, and only the NPCTeam list switches to the ready portrait.
            list_opponent.Type = UserInterface.Controls.TeamLoadoutList.LoadoutTypes.NPCTeam;
            // Input is disabled on both lists, so they only display.
            list_opponent.MouseChildren = false;
            list_opponent.MouseEnabled = false;
            mc_content.AddChild(list_opponent);

            list_team = new MobaTeamLoadoutList();
            list_team.Name = "list_team";
            list_team.X = 500f;
            list_team.Y = 650f;
            list_team.Type = UserInterface.Controls.TeamLoadoutList.LoadoutTypes.PlayerTeam;
            list_team.MouseChildren = false;
            list_team.MouseEnabled = false;
            mc_content.AddChild(list_team);

            tf_timer = new TextBase();
            tf_timer.Name = "tf_timer";
            tf_timer.X = 0;
            tf_timer.Y = 250;
            tf_timer.Width = mc_background.Width;
            tf_timer.FontName = "BebasNeue";
            tf_timer.FontSize = 100;
            tf_timer.TextColor = 0xCADEFEu;
            tf_timer.Filters = TextColors.LightBlueShadowLarge;
            tf_timer.AntiSpillType = default(AntiSpillType);
            mc_content.AddChild(tf_timer);

            tf_debug = new TextBase();
            tf_debug.Name = "tf_debug";
            tf_debug.X = 130;
            tf_debug.Y = 90;
            tf_debug.Width = 650;
            tf_debug.Height = 80;
            tf_debug.Align = default(TextFormatAlign);
            // Shown only to developer profiles; OnMobaRoomInfoHandler also checks the developer
            // flag before writing to it.
            tf_debug.Visible = Root.Profile.IsDeveloper;
            mc_content.AddChild(tf_debug);

            tf_ready = new TextBase();
            tf_ready.Name = "tf_ready";
            tf_ready.X = 0;
            tf_ready.Y = 310;
            tf_ready.Width = mc_background.Width;
            tf_ready.FontName = "Roboto";
            tf_ready.FontSize = 35;
            tf_ready.TextColor = 0xA1BFFEu;
            tf_ready.AntiSpillType = default(AntiSpillType);
            mc_content.AddChild(tf_ready);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.X = 0;
            tf_title.Y = 122;
            tf_title.Width = mc_background.Width;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 0xEAECF6u;
            tf_title.Filters = TextColors.DeepBlueShadowLarge;
            mc_content.AddChild(tf_title);

            #region Vs Ashes & Burning

            mc_vs = new Sprite();
            mc_vs.Name = "mc_vs";
            mc_vs.X = 939f;
            mc_vs.Y = 549f;
            mc_vs.ScaleX = 0.63f;
            mc_vs.ScaleY = 0.63f;
            mc_vs.MouseChildren = false;
            mc_vs.MouseEnabled = false;
            // mc_vs holds two copies of the vs icon: this static one and vfx_vs, which starts
            // transparent and is the target of the looping tween in OnIntroCompleteHandler.
            BitmapBase bitmap = new BitmapBase(menuTeamSelection.icon_vs);
            bitmap.Center(0.5f);
            mc_vs.AddChild(bitmap);

            vfx_vs = new BitmapBase(menuTeamSelection.icon_vs);
            vfx_vs.Center(0.5f);
            vfx_vs.Alpha = 0;
            mc_vs.AddChild(vfx_vs);

            // Hidden until the intro tween in StartIntroAnimation calls OnStartAniVSHandler.
            mc_vs.Visible = false;

            mc_content.AddChild(mc_vs);

            // A pool of size 1 whose single instance is taken just below and given back in Destroy
            // or OnPop.
            cmp_vfxPool = new VFXPool("3d/VFX/menus/teamselection/vfx_menus_teamselect_vs_ashes.bdae", 1);
            cmp_vfxPool.Name = "vfxPool";
            cmp_vfxPool.X = 905;
            cmp_vfxPool.Y = 570;
            cmp_vfxPool.Alpha = 0;
            mc_content.AddChild(cmp_vfxPool);

            vfx_burning = cmp_vfxPool.GetInstance();
            vfx_burning.UniformScale = 10;
            vfx_burning.Loop = true;
            #endregion

            btn_close = new SimpleButton(commonButton.button_close);
            btn_close.Name = "btn_close";
            btn_close.X = 1620;
            btn_close.Y = 78;
            mc_content.AddChild(btn_close);

            BlockerAlpha = 0.9f;
            _mobaBridge = Root.GetBridge<MultiplayerBridge>();
            // Centers the content: X = master center X minus half the background width, for
            // example 960 - 900 = 60 for an 1800-wide background on a 1920-wide master.
            mc_content.X = Global.Master.Center.X - mc_background.Width * 0.5f;
            mc_content.Y = Global.Master.Center.Y - mc_background.Height * 0.5f;
        }

        /// <summary>
        /// OnPop repeats these steps. Because the null checks run and the fields are then nulled,
        /// whichever of the two runs second skips the release and the kill.
        /// </summary>
        protected override void Destroy()
        {
            base.Destroy();
            _mobaBridge = null;

            if(cmp_vfxPool != null)
            {
                cmp_vfxPool.ReleaseInstance(vfx_burning);
            }
            cmp_vfxPool = null;
            vfx_burning = null;
            if (tween_vs != null)
            {
                tween_vs.Kill();
            }
            tween_vs = null;
        }

        /// <summary>
        /// Button handlers are attached only while the menu has focus; each += here has a matching
        /// -= in UnregisterFocusedListeners.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            btn_ready.TouchEnd += ReadyTouchEndHandler;
            btn_close.TouchEnd += CloseTouchEndHandler;
            btn_team1.TouchEnd += Team1TouchEndHandler;
            btn_team2.TouchEnd += Team2TouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_ready.TouchEnd -= ReadyTouchEndHandler;
            btn_close.TouchEnd -= CloseTouchEndHandler;
            btn_team1.TouchEnd -= Team1TouchEndHandler;
            btn_team2.TouchEnd -= Team2TouchEndHandler;
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // The flag gates the one-time steps of a focus: restoring the ready button from _param
            // and playing the match-found sound. It is set true here, so a later focus skips these
            // steps while it stays true.
            if (!IsDataUpToDate)
            {
                if (_param != null)
                {
                    // The button accepts input only if the parameters say it was not pressed yet.
                    btn_ready.MouseChildren = btn_ready.MouseEnabled = !_param.IsReadyBtnPressed;
                }

                IsDataUpToDate = true;
                Root?.GetBridge<SoundBridge>().PlaySFX("sfx_ui_match_found");
            }

            // Team switching needs a root, a profile, the developer flag and the debug tweak
            // together; the null checks come first so the later reads cannot throw.
            bool canSwitchTeam = (null != Root && null != Root.Profile && Root.Profile.IsDeveloper && DebugTweakers.EnableTeamSwitching);
            btn_team1.Visible = canSwitchTeam;
            btn_team2.Visible = canSwitchTeam;
            
            tf_title.StringID = "menu.match_found";
            
            // Both lists are reset on every focus and then refilled by the room-info callback.
            list_team.ResetChampionList();
            list_opponent.ResetChampionList();

            list_team.ItemCount = 5;
            // Opponent slots exist only in MobaMatch mode; otherwise the count is 0 and the loop
            // below does nothing.
            list_opponent.ItemCount = _mobaBridge.Mode == MultiplayerModes.MobaMatch ? 5 : 0;
            // Runs once for each opponent slot from 0 to ItemCount - 1. It gives each slot the
            // empty portrait image, repositioned and centered, and hides its question mark.
            for(int i = 0; i != list_opponent.ItemCount; ++i)
            {
                var item = list_opponent.GetItemByDataIndex(i) as MobaChampionPortraitItem;
                item.AssetEmptyBG.X = -26;
                item.AssetEmptyBG.Y = -30;
                item.AssetEmptyBG.Img = menuMoba.moba_queuePopup_portrait_empty;
                item.AssetEmptyBG.Center(0.5f);
                list_opponent.GetQuestionMark(i).Visible = false;
            }

            // This range check depends on the declared order of MobaStates. Room info is requested
            // only for the match states, from MatchStart up to and including MatchEnd.
            if (_mobaBridge.CurrentMobaState >= MobaStates.MatchStart && _mobaBridge.CurrentMobaState <= MobaStates.MatchEnd)
            {
                _mobaBridge.GetRoomInfoRequest(OnMobaRoomInfoHandler);
            }

            // The same handler is the callback for the close button's CancelQueueRequest, so both
            // paths end by popping this menu.
            _mobaBridge.OnMatchCanceled += OnCancelQueueHandler;

            StartIntroAnimation();
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            // A parameter of any other type leaves _param as it was.
            if (e.Param != null && e.Param is MobaMatchmakingParams)
            {
                _param = e.Param as MobaMatchmakingParams;
            }
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
            // Listeners are released through a fresh GetBridge call instead of _mobaBridge; the
            // effect and tween are then torn down as in Destroy.
            Root.GetBridge<MultiplayerBridge>().ReleaseListeners();

            if (cmp_vfxPool != null)
            {
                cmp_vfxPool.ReleaseInstance(vfx_burning);
            }
            cmp_vfxPool = null;
            vfx_burning = null;
            if (tween_vs != null)
            {
                tween_vs.Kill();
            }
            tween_vs = null;
        }

        /// <summary>
        /// The vs sprite tweens in from x 0, y 250 and scale 8 over 350. A second tween on it
        /// unhides it at its start. The effect pool jumps to its position at once and the burning
        /// effect moves over 300. The whole menu slides in from x 650 over 100 and calls
        /// OnIntroCompleteHandler at the end.
        /// </summary>
        private void StartIntroAnimation()
        {

            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_battle_start");
            TweenMax.From(mc_vs, 350, new{x=0,y=250,scaleX=8f,scaleY=8f,ease=new EaseDelegate(Exponential.EaseIn)});
            TweenMax.To(mc_vs, 250, new { onStart = new TweenDelegate(OnStartAniVSHandler) });

            TweenMax.To(cmp_vfxPool, 0, new { x = 650, y = 1 });
            TweenMax.To(vfx_burning, 300, new { x = 650, y = 180, ease = new EaseDelegate(Back.EaseOut) });
            TweenMax.From(this, 100, new { x = 650, ease = new EaseDelegate(Exponential.EaseIn), onComplete = new TweenDelegate(OnIntroCompleteHandler) });
        }

        private void OnStartAniVSHandler(ITween tween, object param)
        {
            mc_vs.Visible = true;
        }

        private void OnIntroCompleteHandler(ITween tween, object param)
        {
            // repeat = -1 with yoyo makes vfx_vs pulse back and forth endlessly; the handle is
            // kept so Destroy or OnPop can kill it.
            tween_vs = TweenMax.To(vfx_vs, 1000, new { scaleX = 1, scaleY = 0.7f, x = 0.11f, y = 0.1f, repeat = -1, yoyo = true });
        }

        private void Team1TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Debug team switching, reachable only when OnFocusIn has made these buttons visible.
            _mobaBridge.DebugSelectTeamRequest("Player");
        }

        private void Team2TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
           _mobaBridge.DebugSelectTeamRequest("Enemy");
        }
        #region Event Handlers

        /// <summary>
        /// Callback for GetRoomInfoRequest. It returns at once when Root is null and updates the
        /// screen only during the hero selection countdown. For example, 3 of 5 teammates and 2 of
        /// 5 opponents ready gives "5 / 10" followed by the localized label.
        /// </summary>
        private void OnMobaRoomInfoHandler(MobaRoomVO roomVo)
        {
            if (Root == null) return;
            if (_mobaBridge.CurrentLobbyState == Game.GameMatchmakingComponent.MultiplayerLobbyState.HeroSelectionCountdown)
            {
                int readyCnt = 0;

                // Each lambda reassigns the captured counter, adding one for every player whose
                // lobby ready flag is set.
                _mobaBridge.PlayersUserTeam.ForEach( x => readyCnt = x.IsReadyLobby? readyCnt+1: readyCnt);
                _mobaBridge.PlayersOpponent.ForEach(x => readyCnt = x.IsReadyLobby ? readyCnt + 1 : readyCnt);

                RefreshLoadout(list_team, _mobaBridge.PlayersUserTeam, false);
                // isOpponent is true unless the debug tweak for showing opponent names is on.
                RefreshLoadout(list_opponent, _mobaBridge.PlayersOpponent, !DebugTweakers.ShowOpponentName);

                tf_ready.Text = readyCnt + " / " + (_mobaBridge.PlayersUserTeam.Count + _mobaBridge.PlayersOpponent.Count).ToString() + " " + LocalizationManager.FromStringID("menu.moba_ready_adj");

                // A negative remaining time is clamped to zero before formatting.
                remainedTime = Root.GetBridge<MultiplayerBridge>().TimeSpanForCurrentLobbyState;
                var time = remainedTime.TotalMilliseconds;
                tf_timer.HtmlText = TextUtilities.FormatTime(Math.Max( 0, time));

                // Cleared on each call so the room lines are not appended again; each line is
                // added only when its value is non-null.
                tf_debug.Text = "";
                if (_mobaBridge.Profile.IsDeveloper == true)
                {
                    if(roomVo.RoomId != null)
                    {
                        tf_debug.Text += "RoomId: " + roomVo.RoomId;
                    }
                    if(roomVo.OwnerName != null)
                    {
                        tf_debug.Text += "\nRoomOwner: " + roomVo.OwnerName;
                    }
                }
            }
        }

        /// <summary>
        /// Syncs a list with the bridge's players. It counts the non-null champion slots and calls
        /// ClearPlayers when that count differs from the player count. It then updates each item
        /// whose player has the same FedId, or adds an item when none matches. For example, 4
        /// filled slots and 5 players differ, so ClearPlayers runs before the matching.
        /// </summary>
        private void RefreshLoadout(MobaTeamLoadoutList loadout, List<PlayerVO> players, bool isOpponent=false)
        {
            if (Root == null) return;
            int championCnt = 0;
            for (int i = 0; i < loadout.Champions.Count; ++i)
            {
                if (loadout.Champions[i] != null)
                {
                    ++championCnt;
                }
            }
            if (players.Count != championCnt)
            {
                loadout.ClearPlayers();
            }
            
            for(int j = 0; j< players.Count; ++j)
            {
                var player = players[j];
                // Stays true while no item matches this player; true after the inner loop means
                // the player is added below.
                bool foundSource = true;
                for (int i = 0; i < loadout.Champions.Count; ++i)
                {
                    var championInfo = loadout.GetItem(i) as MobaChampionPortraitItem;
                    // Matching is by FedId, and null items, null players and items without a
                    // player are skipped. The loop does not stop at a match, so every item with
                    // that FedId is updated.
                    if (championInfo != null && player !=null && championInfo.PlayerVo != null && championInfo.PlayerVo.FedId == player.FedId)
                    {
                        // Only the player's own team gets the champion data copied; opponent items
                        // keep their champion.
                        if (loadout.Type == UserInterface.Controls.TeamLoadoutList.LoadoutTypes.PlayerTeam)
                        {
                            championInfo.ChampionVO = player.PlayerChampionVo;
                        }
                        championInfo.PlayerVo = player;

                        // Only a change from not ready to ready plays the connect sound. If that
                        // player is the local profile, the ready button is disabled so the request
                        // cannot be sent again.
                        if (!championInfo.IsReady && player.IsReadyLobby)
                        {
                            if (player.FedId == (string)(_mobaBridge.Profile?.FedId ?? (Ixtarex.OnlinePlatform.Credential)""))
                            {
                                btn_ready.MouseEnabled = false;
                                btn_ready.MouseChildren = false;
                            }
                            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_online_player_connect");
                        }
                        championInfo.IsReady = player.IsReadyLobby;
                        loadout.GetQuestionMark(i).Visible = false;

                        foundSource = false;
                        // Opponent slots switch to the ready portrait once the player is ready;
                        // this code does not switch them back when the flag clears.
                        if (loadout.Type == UserInterface.Controls.TeamLoadoutList.LoadoutTypes.NPCTeam && player.IsReadyLobby)
                        {
                            championInfo.AssetEmptyBG.Img = menuMoba.moba_queuePopup_portrait_ready;
                            championInfo.AssetEmptyBG.Center(0.5f);
                        }
                    }

                }
                if (foundSource)
                {
                    // New items take their ready state from IsReadyToPlay, while matched items
                    // above use IsReadyLobby.
                    var championItem = loadout.AddPlayer(player, isOpponent);
                    if (championItem != null)
                    {
                        championItem.IsReady = player.IsReadyToPlay;
                    }
                }
            }
        }

        private void TeamItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
        }
        private void OpponentItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {

        }

        /// <summary>
        /// Sends the ready request. The button is disabled later, by RefreshLoadout, once the local
        /// player shows as ready.
        /// </summary>
        private void ReadyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            _mobaBridge.ReadyRequest();
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Asks to leave the queue and passes OnCancelQueueHandler as the callback, which pops
            // this menu.
            _mobaBridge.CancelQueueRequest(false, OnCancelQueueHandler);
        }
        private void OnCancelQueueHandler()
        {
            // The Root check keeps a callback that arrives after the menu has lost its root from
            // popping the stack.
            if(Root != null)
                MenuStack.Pop();
        }

        /// <summary>
        /// Sends the same cancel request as the close button, but pops at once instead of waiting
        /// for the callback.
        /// </summary>
        private void OnMatchmakingCanceled(object response)
        {
            _mobaBridge.CancelQueueRequest(false, OnCancelQueueHandler);
            MenuStack.Pop();
        }

        /// <summary>
        /// The back key does not leave this menu and only shows the cannot-go-back notice; leaving
        /// goes through the close button's cancel request.
        /// </summary>
        public override void OnBackKeyPress()
        {
            MenuManager.ShowCannotGoBack();
        }
        #endregion
    }
}
