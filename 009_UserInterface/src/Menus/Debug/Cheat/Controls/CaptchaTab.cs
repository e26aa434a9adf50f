/*
 * Debug screen for fetching a captcha puzzle from the captcha bridge and sending back the player's
 * chosen heroes as the answer. The Captcha button requests a puzzle. On a valid session it stores
 * the captcha id, shows the question and fills the horizontal hero list. Selecting or deselecting
 * portraits adds or removes (hero id, level) pairs in _answer. The Validate button sends the
 * stored id and _answer, then clears the list. RefreshData is the only place that replaces
 * _championList and _answer, so both stay aligned with the list's item count.
 */
using Game;
using UserInterface.Bridges.Captcha;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Assets;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Util;

namespace UserInterface.Menus.Debug.Cheat.Controls
{
    /// <summary>
    /// Debug tab to request a captcha puzzle and validate an answer
    /// </summary>
    class CaptchaTab : ContainerBase
    {
        /// <summary>
        /// Backing data for list_champions: item index N in the list reads element N here, so it
        /// must only be swapped together with ItemCount in RefreshData.
        /// </summary>
        protected List<ChampionVO> _championList;
        private CaptchaBridge _captchaBridge;
        protected InventoryBridge _inventoryBridge;
        protected ChampionFilter _championFilter;
        /// <summary>
        /// Id of the puzzle currently on screen; set from a successful request and sent unchanged
        /// with the answer. It is reset to an empty string when no puzzle is active.
        /// </summary>
        private string _captchaId;
        /// <summary>
        /// Pairs of hero id and one-based level built from the selected portraits; recreated empty
        /// every time RefreshData runs.
        /// </summary>
        protected List<KeyValuePair<string, int>> _answer;

        //Sub-Controls
        protected ScrollableListBase list_champions;
        private SimpleButton btn_getCaptcha;
        private SimpleButton btn_validate;
        private TextBase tf_question;

        /// <summary>
        /// Player profile read once in Init and passed to both bridge calls.
        /// </summary>
        PlayerProfileComponent _profile;

        #region construct
        public CaptchaTab()
        {
            Name = "menu_captcha";
            ViewId = "menu_guide";
        }
        #endregion

        #region IControl functions
        /// <summary>
        /// Creates the bridges and all sub-controls; RegisterEventListeners depends on
        /// list_champions and both buttons being built here first.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            _captchaBridge = Root.GetBridge<CaptchaBridge>();
            _inventoryBridge = Root.GetBridge<InventoryBridge>();
            _championFilter = new ChampionFilter { Elements = null };
            // Horizontal list of captcha portraits, at most 8 selectable, where a further
            // selection drops the oldest and touching a selected item deselects it. Its width
            // follows the master stage width minus 100.
            list_champions = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(UserInterface.Controls.ChampionPortraitItem.ChampionCaptchaPortraitView), new Rectangle(0, 0, Global.Master.Width - 100, 400), new Rectangle(0, 0, Global.Master.Width - 100, 400))
            {
                Name = "list_champions",
                X = 0,
                Y = 230,
                MaxSelectableItems = 8,
                DeselectOldest = true,
                DeselectWhenSelected = true,
            };
            mc_content.AddChild(list_champions);

            tf_question = new TextBase
            {
                Name = "tf_gameLabel",
                MouseEnabled = false,
                FontName = "BebasNeue",
                FontSize = 80,
                X = 350,
                Y = 550f,
                Width = 800,
                IsUpperCase = true,
                Multiline = true
            };
            mc_content.AddChild(tf_question);

            btn_getCaptcha = new SimpleButton(commonButton.btn_large_blue)
            {
                Name = "btn_ascentionFilter",
                Label = "Captcha",
                X = 115,
                Y = 1055,
                ScaleX = 0.8f,
                SfxTouchEnd = "sfx_ui_tabs",
            };
            btn_getCaptcha.Textfield.Filters = TextColors.BasicShadow;
            mc_content.AddChild(btn_getCaptcha);

            btn_validate = new SimpleButton(commonButton.btn_large_blue)
            {
                Name = "btn_ascentionFilter",
                Label = "Validate",
                X = 515,
                Y = 1055,
                ScaleX = 0.8f,
                SfxTouchEnd = "sfx_ui_tabs",
            };

            btn_validate.Textfield.Filters = TextColors.BasicShadow;
            mc_content.AddChild(btn_validate);

            _profile = Stage.World.GetProfile();
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            // Each subscription here is removed one-for-one in UnregisterEventListeners, so a
            // handler added in one method must be removed in the other.
            list_champions.ItemData += OnChampionsItemDataRefreshed;
            list_champions.ItemSelect += OnChampionsItemSelected;
            list_champions.ItemDeselect += OnChampionsItemDeselected;

            btn_getCaptcha.TouchEnd += CaptchaBtnTouchEndHandler;
            btn_validate.TouchEnd += ValidateBtnTouchEndHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            list_champions.ItemData -= OnChampionsItemDataRefreshed;
            list_champions.ItemSelect -= OnChampionsItemSelected;
            list_champions.ItemDeselect -= OnChampionsItemDeselected;

            btn_getCaptcha.TouchEnd -= CaptchaBtnTouchEndHandler;
            btn_validate.TouchEnd -= ValidateBtnTouchEndHandler;
        }
        #endregion

        //// rendering
        #region rendering

        void OnChampionsItemDataRefreshed(object sender, ListViewItemEventArgs e)
        {
            // Called per visible item after ItemCount changes; the index maps directly into
            // _championList.
            ChampionVO data = _championList[e.ItemIndex];
            UserInterface.Controls.ChampionPortraitItem.ChampionCaptchaPortraitView item = (UserInterface.Controls.ChampionPortraitItem.ChampionCaptchaPortraitView)e.DisplayItem;
            item.ChampionVO = data;
            // Views are reset to unselected whenever data is bound, so a reused view does not show
            // a previous selection.
            item.IsSelected = false;
        }

        void OnChampionsItemSelected(object sender, ListViewItemEventArgs e)
        {
            UserInterface.Controls.ChampionPortraitItem.ChampionCaptchaPortraitView item = (UserInterface.Controls.ChampionPortraitItem.ChampionCaptchaPortraitView)e.DisplayItem;
            if (item == null) return;

            item.IsSelected = true;
            ChampionVO data = _championList[e.ItemIndex];
            // Level + 1 mirrors the e.Value - 1 passed to MakeHeroDef in RefreshData, so the
            // answer pair is in the same form as the puzzle entry. For example, entry ("x", 3)
            // builds a def with 2, and the selection records ("x", 2 + 1).
            _answer.Add(new KeyValuePair<string, int>(data.HeroID, data.Level + 1));

            Rectangle itemBounds = item.GetBounds(mc_content);
        }

        void OnChampionsItemDeselected(object sender, ListViewItemEventArgs e)
        {
            UserInterface.Controls.ChampionPortraitItem.ChampionCaptchaPortraitView item = (UserInterface.Controls.ChampionPortraitItem.ChampionCaptchaPortraitView)e.DisplayItem;
            if (item == null) return;

            item.IsSelected = false;
            ChampionVO data = _championList[e.ItemIndex];
            // KeyValuePair compares by key and value, so this removes the first pair equal to the
            // one added on selection. If the same hero and level appear twice, only one copy is
            // removed.
            _answer.Remove(new KeyValuePair<string, int>(data.HeroID, data.Level + 1));
        }

        #endregion

        //// buttons events
        #region buttons events

        void CaptchaBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Started without awaiting; all errors are handled inside CaptchaRequest, and the
            // level cancellation token ties the request to the current level.
            CaptchaRequest(Stage.World.LevelCancellationToken).FireAndForgetTask();
        }

        /// <summary>
        /// Shows the throbber under the key "CaptchaRequest" for the whole request, and the finally
        /// block ends it with the same key on every path.
        /// </summary>
        async Task CaptchaRequest(CancellationToken ct)
        {
            Root?.GetControl<Throbber>().TransactionBegin("CaptchaRequest");
            try
            {
                var localResult = await _captchaBridge.GetCaptcha(ct, _profile, false);
                // A cancellation during the await raises here and lands in the catch, which shows
                // the unknown-error alert rather than updating the tab.
                ct.ThrowIfCancellationRequested();

                switch (localResult.Status)
                {
                    case UserInterfaceRequestResponse.RequestStatus.Success:
                        {
                            if (localResult.SessionStatus == CaptchaComponent.CaptchaSessionStatus.Valid)
                            {
                                _captchaId = localResult.Captcha.Id;
                                // The question text is built from a localization key filled with
                                // the puzzle's element and parity.
                                tf_question.StringID = LocalizationManager.ParseStringID("events.captcha_body", localResult.Captcha.Question.Element, localResult.Captcha.Question.Parity);
                                RefreshData(localResult.Captcha.Puzzle);
                            }
                            else if (localResult.SessionStatus == CaptchaComponent.CaptchaSessionStatus.Banned)
                            {
                                // A banned session and any other non-valid session both clear the
                                // id, question and list before alerting, so no old puzzle remains
                                // answerable.
                                _captchaId = "";
                                tf_question.StringID = "";
                                RefreshData();
                                Root.GetControl<GenericAlert>().Alert("You are banned", "Captcha", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
                            }
                            else {
                                _captchaId = "";
                                tf_question.StringID = "";
                                RefreshData();
                                Root.GetControl<GenericAlert>().Alert("The captcha is still valid", "Captcha", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
                            }
                            break;
                        }
                    // Timeouts go to the root's shared timeout alert with the bridge's handled
                    // flag; any other status shows the generic cancelled-transaction alert.
                    case UserInterfaceRequestResponse.RequestStatus.Timeout:
                        {
                            Root.TimeoutAlert(isTimeoutHandled: localResult.TimeoutHandled);
                            break;
                        }
                    default:
                        {
                            Root.GetControl<GenericAlert>().Alert("menu.error_transaction_canceled_body", "menu.error_shop_title_generic", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
                            break;
                        }
                }
            }
            catch
            {
                Root?.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
            }
            finally
            {
                Root?.GetControl<Throbber>().TransactionEnd("CaptchaRequest");
            }
        }
        void ValidateBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Same fire-and-forget pattern as the Captcha button, with its own throbber key
            // "ValidateAnswer".
            ValidateAnswerRequest(Stage.World.LevelCancellationToken).FireAndForgetTask();
        }

        async Task ValidateAnswerRequest(CancellationToken ct)
        {
            Root.GetControl<Throbber>().TransactionBegin("ValidateAnswer");
            try
            {
                // Sends whatever _captchaId and _answer hold at this moment.
                var localResult = await _captchaBridge.ValidateAnswer(ct, _profile, _captchaId, _answer);
                ct.ThrowIfCancellationRequested();

                switch (localResult.Status)
                {
                    case UserInterfaceRequestResponse.RequestStatus.Success:
                        {
                            
                            // On a successful call the question and list are cleared whether the
                            // answer was right or wrong, so each puzzle is submitted once from
                            // this tab.
                            tf_question.StringID = "";
                            RefreshData();
                            if (localResult.isValidAnswer)
                            {
                                Root.GetControl<GenericAlert>().Alert("Valid!", "Answer Result", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
                            }
                            else
                            {
                                Root.GetControl<GenericAlert>().Alert("Invalid!", "Answer Result", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
                            }
                            break;
                        }
                    case UserInterfaceRequestResponse.RequestStatus.Timeout:
                        {
                            Root.TimeoutAlert(isTimeoutHandled: localResult.TimeoutHandled);
                            break;
                        }
                    default:
                        {
                            Root.GetControl<GenericAlert>().Alert("menu.error_transaction_canceled_body", "menu.error_shop_title_generic", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
                            break;
                        }
                }
            }
            catch
            {
                Root?.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_body", "menu.error_transaction_unknown_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
            }
            finally
            {
                Root?.GetControl<Throbber>().TransactionEnd("ValidateAnswer");
            }
        }
        #endregion

        /// <summary>
        /// With no argument, clears the list; with a puzzle, builds one ChampionVO per entry, where
        /// the key is a hero id and the value a one-based level.
        /// </summary>
        private void RefreshData(List<KeyValuePair<string, int>> heroesPuzzle = null)
         {
            _championList = new List<ChampionVO>();
            _answer = new List<KeyValuePair<string, int>>();

            if (heroesPuzzle != null)
            {
                heroesPuzzle.ForEach(e =>
                {
                    var heroData = Root.Stage.World.GetGameDatabase().GetHeroData(e.Key);
                    // The entry's value is lowered by one before being passed as the level, and
                    // the hero's minimum star is taken from its data.
                    var heroDef = Root.Stage.World.GetGameDatabase().MakeHeroDef(heroData.HeroID, heroData.ZeroBasedMinStar, e.Value-1);
                    _championList.Add(_inventoryBridge.CreateChampionVO(heroData, heroDef, true));
                });
            }
            // Setting ItemCount makes the list request item data, which triggers
            // OnChampionsItemDataRefreshed for the new entries.
            list_champions.ItemCount = _championList.Count();
        }
    }
}
