/*
 * Builds and fills one player's row on a MOBA match result screen. The row shows a background, a
 * score inside a grade frame, a portrait, name, level, kill/death/assist counts, gold, a list of
 * action slots and an add-friend button. A caller sets PlayerRecordVo and then calls RefreshData,
 * which copies the record into the texts and images and picks frame art and offsets by team and
 * MVP flag. Stage add and remove handlers attach and detach the add-friend touch handler. That
 * handler sends a friend request through the social bridge, and the response callback shows an
 * alert and ends the throbber transaction that the request started.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.MOBA.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using UserInterface.Assets;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Social;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Menus.ActionResult.Controls {
    [Fast]
    public class MobaPlayerScoreItem: Sprite {
        /// <summary>
        /// Read by RefreshData and by both friend request handlers; its FedId identifies the player
        /// the request goes to.
        /// </summary>
        private PlayerRecordVO _playerRecordVo;
        /// <summary>
        /// Last portrait path set; the setter compares against it so the same path is not loaded
        /// twice.
        /// </summary>
        private string _portrait;
        private BitmapBase mc_background;
        private Sprite mc_grade;
        private TextBase tf_score;
        private AssetBase mc_gradeBg;
        private TextBase tf_playerName;
        private ImageLoaderBase mc_portrait;
        private ListBase list_actionItems;
        private TextBase tf_kill;
        private TextBase tf_death;
        private TextBase tf_assist;
        private TextBase tf_gold;
        private TextBase tf_level;
        private SimpleButton btn_addFriend;
        /// <summary>
        /// Root captured when a request is sent, so the throbber transaction can still be ended if
        /// the row has left the stage before the response arrives.
        /// </summary>
        private RootManager _friendRequestRoot;

        public PlayerRecordVO PlayerRecordVo {
            get { return _playerRecordVo; }
            set { _playerRecordVo = value; }
        }

        /// <summary>
        /// Only a changed value starts a load, so repeated RefreshData calls with the same portrait
        /// do not reload the image.
        /// </summary>
        public String Portrait {
            set {
                if (_portrait != value) {
                    _portrait = value;
                    LoadPortrait();
                }
            }
            get { return _portrait; }
        }

        /// <summary>
        /// Builds the child tree at fixed pixel positions; the frame image and score text sit
        /// inside mc_grade so RefreshData can move them relative to it. Only AddedToStage is wired
        /// here; the touch and removal handlers are attached once the row is on stage.
        /// </summary>
        public MobaPlayerScoreItem () {
            mc_background = new BitmapBase(menuMoba.moba_resultScreen_bg_playerLeft);
            mc_background.Name = "mc_background";
            mc_background.X = 122;
            AddChild(mc_background);
            mc_grade = new Sprite();
            mc_grade.Name = "mc_grade";
            AddChild(mc_grade);
            mc_gradeBg = new AssetBase();
            mc_gradeBg.Name = "mc_gradeBg";
            mc_grade.AddChild(mc_gradeBg);
            tf_score = new TextBase();
            // The score text's display name is "tf_grade", so any lookup by name must use that
            // string.
            tf_score.Name = "tf_grade";
            tf_score.FontName = "LatinTitle";
            tf_score.FontSize = 30;
            tf_score.Width = 112;
            tf_score.UseDefaultShadow = false;
            tf_score.Filters = TextColors.BasicShadow;
            mc_grade.AddChild(tf_score);
            mc_portrait = new ImageLoaderBase(118, 118);
            mc_portrait.Name = "mc_portrait";
            mc_portrait.X = 125;
            mc_portrait.Y = 4;
            AddChild(mc_portrait);
            tf_playerName = new TextBase();
            tf_playerName.Name = "tf_playerName";
            tf_playerName.TextColor = 0xEAECF6;
            tf_playerName.Align = TextFormatAlign.LEFT;
            tf_playerName.FontName = "Roboto";
            tf_playerName.FontSize = 50;
            tf_playerName.Width = 300;
            tf_playerName.X = 260;
            tf_playerName.Y = 45;
            AddChild(tf_playerName);
            tf_level = new TextBase();
            tf_level.Name = "tf_level";
            tf_level.X = 260;
            tf_level.Y = 85;
            tf_level.Width = 600;
            tf_level.FontName = "BebasNeue";
            tf_level.FontSize = 30;
            tf_level.TextColor = 0xA1BFFE;
            tf_level.UseDefaultShadow = false;
            tf_level.IsUpperCase = false;
            // Arabic gets right alignment for the level text, every other language left.
            tf_level.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.RIGHT : TextFormatAlign.LEFT;
            AddChild(tf_level);
            tf_kill = new TextBase();
            tf_kill.Name = "tf_kill";
            tf_kill.FontName = "BebasNeue";
            tf_kill.FontSize = 50;
            tf_kill.Width = 100;
            tf_kill.X = 550;
            tf_kill.Y = 60;
            AddChild(tf_kill);
            tf_death = new TextBase();
            tf_death.Name = "tf_death";
            tf_death.FontName = "BebasNeue";
            tf_death.FontSize = 50;
            tf_death.Width = 100;
            tf_death.X = 630;
            tf_death.Y = 60;
            AddChild(tf_death);
            tf_assist = new TextBase();
            tf_assist.Name = "tf_assist";
            tf_assist.FontName = "BebasNeue";
            tf_assist.FontSize = 50;
            tf_assist.Width = 100;
            tf_assist.X = 710;
            tf_assist.Y = 60;
            AddChild(tf_assist);
            tf_gold = new TextBase();
            tf_gold.Name = "tf_gold";
            tf_gold.FontName = "Roboto";
            tf_gold.FontSize = 35;
            tf_gold.Width = 100;
            tf_gold.X = 737;
            tf_gold.Y = 30;
            list_actionItems = new ListBase();
            list_actionItems.Name = "list_actionItems";
            list_actionItems.X = 263;
            list_actionItems.Y = 59;
            // Each slot in the list is built by ActionItemCreateHandler.
            list_actionItems.CreateItemFunction = ActionItemCreateHandler;
            AddChild(list_actionItems);
            btn_addFriend = new SimpleButton(menuMoba.moba_resultScreen_button_addFriend);
            btn_addFriend.Name = "btn_addFriend";
            btn_addFriend.X = 855;
            btn_addFriend.Y = 25;
            AddChild(btn_addFriend);
            AddedToStage += AddedToStageHandler;
        }

        /// <summary>
        /// Re-arms AddedToStage with a remove before the add, so it is subscribed exactly once, and
        /// detaches the touch handler so an off-stage row ignores taps.
        /// </summary>
        private void RemovedFromStageHandler (Object sender, EventArgs e) {
            AddedToStage -= AddedToStageHandler;
            AddedToStage += AddedToStageHandler;
            RemovedFromStage -= RemovedFromStageHandler;
            btn_addFriend.TouchEnd -= AddFriendTouchEndHandler;
        }

        /// <summary>
        /// Unsubscribes itself and subscribes the removal handler; each -= before += keeps a single
        /// subscription even if the events fire repeatedly.
        /// </summary>
        private void AddedToStageHandler (Object sender, EventArgs e) {
            AddedToStage -= AddedToStageHandler;
            RemovedFromStage -= RemovedFromStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
            btn_addFriend.TouchEnd -= AddFriendTouchEndHandler;
            btn_addFriend.TouchEnd += AddFriendTouchEndHandler;
        }

        /// <summary>
        /// The Portrait setter calls this without awaiting, so the setter returns before the image
        /// has arrived.
        /// </summary>
        private async void LoadPortrait () {
            await mc_portrait.Load(_portrait);
        }

        /// <summary>
        /// A 73x73 outer rectangle with a 67x67 one inset by 3 px leaves a 3 px border. Slots step
        /// by 81 px, leaving an 8 px gap: index 2 sits at X 162.
        /// </summary>
        private DisplayObject ActionItemCreateHandler (int itemIndex, object[] args) {
            Sprite mc_frame = Draw.DrawRectangle(0, 0, 73, 73, 0x3D4284, null);
            mc_frame.Name = "mc_bg";
            Sprite mc_frameHighlight = Draw.DrawRectangle(0, 0, 67, 67, 0x2C2B59, null);
            mc_frameHighlight.Name = "mc_bg";
            mc_frameHighlight.X = 3;
            mc_frameHighlight.Y = 3;
            Sprite item = new Sprite();
            item.Name = "mc_actionItem_"+itemIndex;
            item.AddChild(mc_frame);
            item.AddChild(mc_frameHighlight);
            item.X = itemIndex*81;
            return item;
        }

        public void RefreshData () {
            // Runs even when the record is null; in that case only the action list is cleared and
            // the other fields keep their previous values.
            list_actionItems.ItemCount = 0;
            if (_playerRecordVo != null) {
                // Blue team uses the left-side background art, the other team the right-side art.
                mc_background.Img = _playerRecordVo.IsBlueTeam ? menuMoba.moba_resultScreen_bg_playerLeft : menuMoba.moba_resultScreen_bg_playerRight;
                this.Portrait = _playerRecordVo.Portrait;
                tf_playerName.Text = LocalizationManager.ApplyFontAsLengthEncode(_playerRecordVo.PlayerName);
                tf_kill.Text = _playerRecordVo.KillCount.ToString();
                tf_death.Text = _playerRecordVo.DeathCount.ToString();
                tf_assist.Text = _playerRecordVo.AssistCount.ToString();
                tf_gold.Text = TextUtilities.FormatNumber(_playerRecordVo.GoldAmout, 4, 2, 1);
                // Localized label, a space, then the level number.
                tf_level.Text = LocalizationManager.FromStringID("menu.arena_level") + " " + _playerRecordVo.Level;
                // Every refresh with a record hides the button, whatever its state before.
                btn_addFriend.Visible = false;
                tf_score.Text = _playerRecordVo.Score.ToString();
                if (_playerRecordVo.IsBlueTeam) {
                    mc_gradeBg.Img = _playerRecordVo.IsMvp ? menuMoba.Mvp_frame_blue : menuMoba.victory_screen_frame_blue;
                } else {
                    mc_gradeBg.Img = _playerRecordVo.IsMvp ? menuMoba.Mvp_frame_red : menuMoba.victory_screen_frame_red;
                }
                // MVP frames sit at (-23, -6) instead of (-12, 4), and the score text moves from Y
                // 62 to Y 105 to match the MVP frame art.
                mc_gradeBg.X = _playerRecordVo.IsMvp ? -23 : -12;
                mc_gradeBg.Y = _playerRecordVo.IsMvp ? -6 : 4;
                tf_score.X = _playerRecordVo.IsMvp ? -3.5f : -4;
                tf_score.Y = _playerRecordVo.IsMvp ? 105 : 62;
            }
        }

        /// <summary>
        /// Does nothing when the row is off stage or no RootManager is found under Global.RootName.
        /// Otherwise it starts the "AddFriendRequest" throbber transaction before sending, and
        /// OnFriendRequestSent ends that same transaction when the response comes back.
        /// </summary>
        private void AddFriendTouchEndHandler (object sender, TouchEventArgs touchEvent) {
            if (Stage != null) {
                RootManager root = Stage.GetChildByName(Global.RootName) as RootManager;

                if (root != null) {
                    // Kept so OnFriendRequestSent can end the transaction even when Stage is null
                    // by then.
                    _friendRequestRoot = root;
                    root.GetControl<Throbber>().TransactionBegin("AddFriendRequest");
                    root.GetBridge<SocialBridge>().SendFriendRequest(_playerRecordVo.FedId, OnFriendRequestSent, "MobaScore");
                }
            }
        }

        /// <summary>
        /// Looks up the root from the stage again. On Timeout or Error it first removes the FedId
        /// from the bridge's sent-request ids, then alerts: Conflict and TooManyFriends get their
        /// own messages and any other error the generic one. OK shows a confirmation, and any other
        /// status shows nothing.
        /// </summary>
        private void OnFriendRequestSent (Game.GameSocialComponent.SocialRequestResponse obj) {
            if (Stage != null) {
                RootManager root = Stage.GetChildByName(Global.RootName) as RootManager;

                if (root != null) {
                    if (obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.Timeout) {
                        root.GetBridge<SocialBridge>().RemoveSentFriendRequestId(_playerRecordVo.FedId);
                        root.TimeoutAlert(false, null, null, obj.TimeoutHandled);
                    } else if (obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.Error) {
                        root.GetBridge<SocialBridge>().RemoveSentFriendRequestId(_playerRecordVo.FedId);

                        if (obj.SubStatus == Game.FriendRequestStatus.Conflict) {
                            root.GetControl<GenericAlert>().Alert("menu.error_friends_request_already_sent", "menu.error_friend_request_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                        } else if (obj.SubStatus == Game.FriendRequestStatus.TooManyFriends) {
                            root.GetControl<GenericAlert>().Alert("menu.error_friends_too_many_friends", "menu.error_friend_request_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                        } else {
                            root.UnknownAlert(false);
                        }
                    } else if (obj.Status == Game.UserInterfaceRequestResponse.RequestStatus.OK) {
                        root.GetControl<GenericAlert>().Alert("menu.social_friend_request_sent_body", "menu.social_friend_request_sent_title", "menu.common_btn_ok", "menu.common_btn_cancel", null);
                    }

                    // This runs for every status when the row is still on stage and the root is
                    // found; otherwise the root saved at request time ends the transaction.
                    root.GetControl<Throbber>().TransactionEnd("AddFriendRequest");
                }
            } else if (_friendRequestRoot != null) {
                _friendRequestRoot.GetControl<Throbber>().TransactionEnd("AddFriendRequest");
            }
        }
    }
}
