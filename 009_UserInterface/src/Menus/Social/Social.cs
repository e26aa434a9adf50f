/*
 * Builds and drives a tabbed social menu covering friends, pending and sent friend requests,
 * friend search, a near-me panel, a recruitment panel and guild invitations. Init creates every
 * widget up front, and most of them stay hidden until RefreshDisplay shows the ones the selected
 * tab needs. Whenever IsDataUpToDate is false, OnFocusIn builds the _tabs list, the reward lists
 * and the social-code text, then asks SocialBridge to refresh friends. Selecting a tab runs
 * RefreshData, then RefreshDisplay, then RefreshInputState. Each server call opens a named
 * Throbber transaction, and its callback closes that transaction, shows an alert on failure and
 * otherwise calls RefreshData again. The IFastAccess members read and write the fields by integer
 * token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using static Ixtarex.Engine.UI.Controls.ListView;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using static Ixtarex.OnlinePlatform.SocialApi;
using Newtonsoft.Json.Linq;
using UserInterface.Bridges;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Social;
using UserInterface.Bridges.Social.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Social;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Menus.Guild;
using UserInterface.Menus.Help;
using UserInterface.Menus.Inbox;
using UserInterface.Menus.Social.Controls;
using UserInterface.Utilities;
using UserInterface.Menus.Quest.Controls;

namespace UserInterface.Menus.Social
{
    /// <summary>
    /// The position of each SocialCategory in _tabs is the item index of list_tabs, so
    /// list_tabs.SelectedIndex always indexes _tabs. list_socialItems is shared: on the
    /// guild-invite tab it reads from _guildComponent by index, and on every other list tab it
    /// reads from SocialList.
    /// </summary>
    public class Social : MenuBase, IFastAccess
    {
        /// <summary>
        /// Built lazily by bas. It maps a (type key, member name) pair to tokens 1 through 44, and
        /// those are the same numbers the switch cases in SetFastValue and GetFastValue use.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap = null;

        /// <summary>
        /// On a static method, Synchronized locks on the type, so concurrent first calls cannot
        /// build the map twice. A member found here returns its token with level packed into the
        /// top byte. A member not found is passed to MenuBase.dsl with level + 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        static protected int bas(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                // The capacity of 44 equals the number of entries that follow, so filling the map
                // does not force the dictionary to resize.
                __FastAccessMap = new Dictionary<FastTokenKey, int>(44)
                {
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "LastRequestId"), 1 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "_param"), 2 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "_captchaResult"), 3 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "_socialBridge"), 4 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "_guildComponent"), 5 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "SocialList"), 6 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "_tabs"), 7 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "_recruiteeRewards"), 8 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "_recruiterRewards"), 9 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "mc_searchBg"), 10 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "mc_searchLabel"), 11 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "tf_inputLabel"), 12 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "tf_input"), 13 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "mc_inputHitzone"), 14 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "btn_search"), 15 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "tf_desc"), 16 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "mc_separator"), 17 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "tf_emptyList"), 18 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "list_socialItems"), 19 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "list_tabs"), 20 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "btn_manage"), 21 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "mc_nearMeHolder"), 22 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "tf_nearMeProximityDesc"), 23 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "btn_nearMeHelp"), 24 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "list_nearMeProximities"), 25 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "mc_recruitmentHolder"), 26 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "tf_socialCodeLabel"), 27 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "tf_socialCodeValue"), 28 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "tf_socialCodeDesc"), 29 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "tf_recruitRewardLabel"), 30 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "tf_recruiterRewardLabel"), 31 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "tf_socialCodeInputLabel"), 32 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "list_recruiteeReward"), 33 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "list_recruiterReward"), 34 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "mc_recruitHolder"), 35 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "tf_socialCodeInput"), 36 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "mc_socialCodeInputHitzone"), 37 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "btn_recruit"), 38 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "btn_social"), 39 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "btn_socialCodeHelp"), 40 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "btn_copy"), 41 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "list_patronageItems"), 42 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "IsManagingFriends"), 43 },
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Social.Social", "CurrentGuildInfo"), 44 },
                };
            }
            // Example of the packing: "SocialList" has token 6, so at level 1 the result is 6 | (1
            // << 24) = 6 | 0x01000000 = 16777222. At level 0 the result is just 6.
            var fastToken = default(int);
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out fastToken))
                fastToken = MenuBase.dsl(fastTokenKey, level + 1);
            else
                fastToken |= (level << 0x18);
            return fastToken;
        }
        #pragma warning disable 0219

        /// <summary>
        /// FedId passed to the most recent SendRequest. SendRequestCallback reads it to undo the
        /// locally recorded sent request when the call times out, fails or returns an unexpected
        /// status.
        /// </summary>
        private string LastRequestId = "";

        /// <summary>
        /// Assigned in OnPush only when a param is supplied. A param of another type becomes null
        /// through the as-cast. It is read only when OnFocusIn picks the initial tab.
        /// </summary>
        private SocialMenuParam _param;

        /// <summary>
        /// The same object is pushed to CaptchaPopUp and kept here. Once its Validated flag is set,
        /// later recruit taps skip the captcha and go straight to RecruitCallback.
        /// </summary>
        private CaptchaPopUpParam _captchaResult;

        /// <summary>
        /// Obtained in Init and set to null in Destroy. ValidateRecruitmentCodeCallback checks it
        /// for null and returns early if the menu has been torn down.
        /// </summary>
        private SocialBridge _socialBridge;

        /// <summary>
        /// The clan component of the current profile's FedId. It supplies the pending guild
        /// invitations, the membership checks for the guild-invite button and the join requests.
        /// getInvitationCallBack returns early if Destroy has already cleared it.
        /// </summary>
        private GameClanComponent _guildComponent;

        /// <summary>
        /// The manage button toggles this flag, and every tab selection resets it to false.
        /// SocialItemDataHandler copies it into each SocialItem as that item is populated.
        /// </summary>
        public bool IsManagingFriends { get; set; } = false;

        /// <summary>
        /// Sorted items for the current friend-style tab. RefreshData reassigns it and then sets
        /// list_socialItems.ItemCount to its Count, so that SocialItemDataHandler can index it by
        /// item index. On the guild-invite and recruitment tabs it keeps the previous tab's
        /// contents.
        /// </summary>
        private List<SocialItemVO> SocialList;

        /// <summary>
        /// Only categories enabled at focus time are added. IndexOf returns -1 for a missing
        /// category, and the red-dot code relies on a later null check for that case.
        /// </summary>
        private List<SocialCategory> _tabs;

        /// <summary>
        /// Filled in OnFocusIn from the achievement component. RecruiteeRewardItemDataHandler and
        /// RecruiterRewardItemDataHandler index these lists, and their counts set the matching list
        /// ItemCount.
        /// </summary>
        private List<RewardVO> _recruiteeRewards;
        private List<RewardVO> _recruiterRewards;

        private Sprite mc_searchBg;

        private Sprite mc_searchLabel;

        private TextBase tf_inputLabel;

        private TextBase tf_input;

        private Sprite mc_inputHitzone;

        private SimpleButton btn_search;

        private TextBase tf_desc;

        private AssetBase mc_separator;

        private TextBase tf_emptyList;

        /// <summary>
        /// One scrollable two-column list shared by all tabs except Recruitment. RefreshDisplay
        /// rewrites its view bounds and mask for each tab.
        /// </summary>
        private ScrollableListBase list_socialItems;

        private ScrollableListBase list_tabs;
        private SimpleButton btn_manage;

        private Sprite mc_nearMeHolder;
        private TextBase tf_nearMeProximityDesc;
        private SimpleButton btn_nearMeHelp;
        /// <summary>
        /// A plain ListBase whose three items come from NearMeProximityItemCreationHandler.
        /// </summary>
        private ListBase list_nearMeProximities;

        /// <summary>
        /// Parent of every recruitment widget. It starts hidden, and RefreshDisplay shows it only
        /// on the Recruitment tab.
        /// </summary>
        private Sprite mc_recruitmentHolder;
        private TextBase tf_socialCodeLabel;
        private TextBase tf_socialCodeValue;
        private TextBase tf_socialCodeDesc;
        private TextBase tf_recruitRewardLabel;
        private TextBase tf_recruiterRewardLabel;
        private TextBase tf_socialCodeInputLabel;
        private ScrollableListBase list_recruiteeReward;
        private ScrollableListBase list_recruiterReward;

        /// <summary>
        /// Child of the recruitment holder that groups the code input, its hitzone and btn_recruit.
        /// OnFocusIn and the recruitment success callback hide it as one unit.
        /// </summary>
        private Sprite mc_recruitHolder;
        private TextBase tf_socialCodeInput;
        private Sprite mc_socialCodeInputHitzone;
        private SimpleButton btn_recruit;

        private SimpleButton btn_social;
        private SimpleButton btn_socialCodeHelp;
        /// <summary>
        /// Its X is recalculated in OnFocusIn from the width of the rendered code text.
        /// </summary>
        private ButtonBase btn_copy;

        /// <summary>
        /// A two-column list of PatronageItem. RefreshData sets its count from QuestBridge, and
        /// PatronageItemDataHandler fills it.
        /// </summary>
        private ScrollableListBase list_patronageItems;

        /// <summary>
        /// The guild info of the last accepted guild invitation
        /// </summary>
        public SocialRequestObject CurrentGuildInfo { get; private set; }

        #pragma warning restore 0219

        /// <summary>
        /// Only names and title ids are set here. Widgets are created later, in Init.
        /// </summary>
        public Social()
        {
            Name = "menu_social";

            TitleStrId = "menu.main_btn_friends";
            Mockup = "dh6_friends_nearme.png";
        }

        /// <summary>
        /// Adds children in draw order: near-me holder, recruitment holder, social list, empty-list
        /// text, search widgets, bottom frame, tab list and manage button. Later children sit above
        /// earlier ones. The bridge and clan component are fetched last, and OnFocusIn and the
        /// listeners depend on both.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // The near-me holder has no Visible setting here. It stays visible until the first
            // RefreshDisplay hides it on any tab other than NearMe.
            mc_nearMeHolder = new Sprite();
            mc_nearMeHolder.Name = "mc_nearMeHolder";
            AddChild(mc_nearMeHolder);
            {
                AssetBase mc_mockup = new AssetBase(Assets.menuFriends.patronage_bg);
                mc_mockup.Name = "mc_nearMeBg";
                mc_mockup.Y = 102;
                mc_nearMeHolder.AddChild(mc_mockup);

                // Two white 254 × 87 rectangles side by side at Y 244. The first is at X 1024 and
                // the second 276 pixels to the right, at X 1300.
                Sprite mc_coordbg = Draw.DrawRectangle(0, 0, 254, 87, (uint)GlobalColor.White);
                mc_coordbg.Name = "mc_nearMeCoordbg_1";
                mc_coordbg.X = 1024;
                mc_coordbg.Y = 244;
                mc_nearMeHolder.AddChild(mc_coordbg);

                mc_coordbg = Draw.DrawRectangle(0, 0, 254, 87, (uint)GlobalColor.White);
                mc_coordbg.Name = "mc_nearMeCoordbg_2";
                mc_coordbg.X = 1300;
                mc_coordbg.Y = 244;
                mc_nearMeHolder.AddChild(mc_coordbg);

                // Setting ItemCount to 3 after assigning CreateItemFunction makes the list build
                // three buttons through NearMeProximityItemCreationHandler.
                list_nearMeProximities = new ListBase();
                list_nearMeProximities.Name = "list_nearMeProximities";
                list_nearMeProximities.X = 50;
                list_nearMeProximities.Y = 258;
                list_nearMeProximities.CreateItemFunction = NearMeProximityItemCreationHandler;
                list_nearMeProximities.ItemCount = 3;
                mc_nearMeHolder.AddChild(list_nearMeProximities);

                btn_nearMeHelp = new SimpleButton(Assets.commonButton.button_help);
                btn_nearMeHelp.Name = "btn_nearMeHelp";
                btn_nearMeHelp.SfxTouchEnd = null;
                btn_nearMeHelp.X = 1930;
                btn_nearMeHelp.Y = 144;
                mc_nearMeHolder.AddChild(btn_nearMeHelp);

                tf_nearMeProximityDesc = new TextBase();
                tf_nearMeProximityDesc.Name = "tf_nearMeProximityDesc";
                tf_nearMeProximityDesc.X = 45;
                tf_nearMeProximityDesc.Y = 146;
                tf_nearMeProximityDesc.Width = 900;
                tf_nearMeProximityDesc.Height = 100;
                tf_nearMeProximityDesc.FontName = "Roboto";
                tf_nearMeProximityDesc.FontSize = 30;
                tf_nearMeProximityDesc.TextColor = 0x9698F4;
                tf_nearMeProximityDesc.Align = TextFormatAlign.LEFT;
                tf_nearMeProximityDesc.VAlign = TextFormatVAlign.MIDDLE;
                tf_nearMeProximityDesc.Multiline = true;
                tf_nearMeProximityDesc.StringID = "!TODO";
                mc_nearMeHolder.AddChild(tf_nearMeProximityDesc);
            }

            // Created hidden so the first frame shows nothing from the recruitment panel before
            // RefreshDisplay runs.
            mc_recruitmentHolder = new Sprite();
            mc_recruitmentHolder.Name = "mc_recruitmentHolder";
            mc_recruitmentHolder.Visible = false;
            AddChild(mc_recruitmentHolder);
            {
                BitmapBase mc_bg = new BitmapBase(Assets.menuFriends.patronage_bg);
                mc_bg.Name = "mc_recruitmentBg";
                mc_bg.Y = 102;
                mc_recruitmentHolder.AddChild(mc_bg);

                tf_socialCodeLabel = new TextBase();
                tf_socialCodeLabel.Name = "tf_socialCodeLabel";
                tf_socialCodeLabel.Width = 10;
                tf_socialCodeLabel.Align = TextFormatAlign.LEFT;
                // The label has a narrow Width of 10 with LEFT anti-spill, and the value field's X
                // is derived from that Width a few lines below.
                tf_socialCodeLabel.AntiSpillType = AntiSpillType.LEFT;
                tf_socialCodeLabel.FontName = "BebasNeue";
                tf_socialCodeLabel.FontSize = 50;
                tf_socialCodeLabel.TextColor = 0x9698F4;
                tf_socialCodeLabel.X = 48;
                tf_socialCodeLabel.Y = 174;
                tf_socialCodeLabel.StringID = "china.recruitment_your_code";
                mc_recruitmentHolder.AddChild(tf_socialCodeLabel);

                tf_socialCodeValue = new TextBase();
                tf_socialCodeValue.Name = "tf_socialCodeValue";
                tf_socialCodeValue.Align = TextFormatAlign.LEFT;
                tf_socialCodeValue.FontName = "BebasNeue";
                tf_socialCodeValue.FontSize = 80;
                tf_socialCodeValue.TextColor = 0xEAECF6;
                tf_socialCodeValue.Filters = TextColors.LightBlueShadowLarge;
                tf_socialCodeValue.Width = 260;
                // Places the code value just after the label using the label's Width as read at
                // this point. If Width still reads the 10 set above, X = 48 + 10 + 15 = 73.
                tf_socialCodeValue.X = tf_socialCodeLabel.X + tf_socialCodeLabel.Width + 15;
                tf_socialCodeValue.Y = 174;
                mc_recruitmentHolder.AddChild(tf_socialCodeValue);

                // This X of 425 is only a starting value. For profiles at level 10 or above,
                // OnFocusIn moves the button to the right of the rendered code.
                btn_copy = new SimpleButton(Assets.commonButton.button_copyPaste, true);
                btn_copy.Name = "btn_copy";
                btn_copy.X = 425;
                btn_copy.Y = 175;
                mc_recruitmentHolder.AddChild(btn_copy);

                tf_socialCodeDesc = new TextBase();
                tf_socialCodeDesc.Name = "tf_socialCodeDesc";
                tf_socialCodeDesc.Width = 450;
                tf_socialCodeDesc.Height = 80;
                tf_socialCodeDesc.Multiline = true;
                tf_socialCodeDesc.Align = TextFormatAlign.LEFT;
                tf_socialCodeDesc.FontName = "Roboto";
                tf_socialCodeDesc.FontSize = 30;
                tf_socialCodeDesc.TextColor = 0x9698F4;
                tf_socialCodeDesc.AntiSpillType = AntiSpillType.NONE;
                tf_socialCodeDesc.X = 48;
                tf_socialCodeDesc.Y = 230;
                mc_recruitmentHolder.AddChild(tf_socialCodeDesc);

                tf_recruitRewardLabel = new TextBase();
                tf_recruitRewardLabel.Name = "tf_recruitRewardLabel";
                tf_recruitRewardLabel.Width = 380;
                tf_recruitRewardLabel.Height = 80;
                tf_recruitRewardLabel.FontName = "Roboto";
                tf_recruitRewardLabel.FontSize = 30;
                tf_recruitRewardLabel.TextColor = 0x9698F4;
                tf_recruitRewardLabel.X = 1425;
                tf_recruitRewardLabel.Y = 145;
                tf_recruitRewardLabel.AntiSpillType = AntiSpillType.NONE;
                tf_recruitRewardLabel.Multiline = true;
                tf_recruitRewardLabel.StringID = "china.recruitment_recruit_reward";
                mc_recruitmentHolder.AddChild(tf_recruitRewardLabel);

                tf_recruiterRewardLabel = new TextBase();
                tf_recruiterRewardLabel.Name = "tf_recruiterRewardLabel";
                tf_recruiterRewardLabel.Width = 380;
                tf_recruiterRewardLabel.Height = 80;
                tf_recruiterRewardLabel.FontName = "Roboto";
                tf_recruiterRewardLabel.FontSize = 30;
                tf_recruiterRewardLabel.TextColor = 0x9698F4;
                tf_recruiterRewardLabel.X = 575;
                tf_recruiterRewardLabel.Y = 145;
                tf_recruiterRewardLabel.AntiSpillType = AntiSpillType.NONE;
                tf_recruiterRewardLabel.Multiline = true;
                tf_recruiterRewardLabel.StringID = "china.recruitment_recruiter_reward";
                mc_recruitmentHolder.AddChild(tf_recruiterRewardLabel);

                // Two reward backgrounds share one variable and one Name. The first sits under the
                // recruitee reward list at X 1410 and the second under the recruiter list at X
                // 560.
                AssetBase mc_rewardBg = new AssetBase(Assets.menuFriends.patronage_bg_rewards);
                mc_rewardBg.Name = "mc_rewardBg";
                mc_rewardBg.X = 1410;
                mc_rewardBg.Y = 240;
                mc_recruitmentHolder.AddChild(mc_rewardBg);

                mc_rewardBg = new AssetBase(Assets.menuFriends.patronage_bg_rewards);
                mc_rewardBg.Name = "mc_rewardBg";
                mc_rewardBg.X = 560;
                mc_rewardBg.Y = 240;
                mc_recruitmentHolder.AddChild(mc_rewardBg);

                btn_socialCodeHelp = new SimpleButton(Assets.commonButton.button_help);
                btn_socialCodeHelp.Name = "btn_help";
                btn_socialCodeHelp.SfxTouchEnd = null;
                btn_socialCodeHelp.X = 1930;
                btn_socialCodeHelp.Y = 144;
                mc_recruitmentHolder.AddChild(btn_socialCodeHelp);

                // The container spans Y -20 to 680, the view is 680 tall from 0, and the mask is
                // 690 tall from -38. All three are 1550 wide.
                Rectangle container_bounds = new Rectangle(0,-20, 1550, 700);
                Rectangle view_bounds = new Rectangle(0, 0, 1550, 680);
                Rectangle mask_bounds = new Rectangle(0, -38, 1550, 690);
                list_patronageItems = new ScrollableListBase(ListStrategies.TWO_COLUMN, typeof(PatronageItem), container_bounds, view_bounds, 1.0f, 1, 15, 0, false, 0.1f, 0.1f);
                list_patronageItems.Name = "list_patronageItems";
                list_patronageItems.X = 230;
                list_patronageItems.Y = 397;
                list_patronageItems.AddMask(mask_bounds);
                mc_recruitmentHolder.AddChild(list_patronageItems);

                // Both reward lists use one 500 × 100 item rectangle and are locked and scaled to
                // 0.95. OnFocusIn shifts their X when exactly one reward is shown.
                Rectangle itemRect = new Rectangle(0, 0, 500, 100);
                list_recruiteeReward = new ScrollableListBase(ListStrategies.SIMPLE, typeof(QuestRewardItem), itemRect, itemRect, 1.0f, 1, 0, 15);
                list_recruiteeReward.IsLocked = true;
                list_recruiteeReward.Name = "list_recruiteeReward";
                list_recruiteeReward.X = 1475;
                list_recruiteeReward.Y = 245;
                list_recruiteeReward.ScaleX = 0.95f;
                list_recruiteeReward.ScaleY = 0.95f;
                mc_recruitmentHolder.AddChild(list_recruiteeReward);

                list_recruiterReward = new ScrollableListBase(ListStrategies.SIMPLE, typeof(QuestRewardItem), itemRect, itemRect, 1.0f, 1, 0, 15);
                list_recruiterReward.IsLocked = true;
                list_recruiterReward.Name = "list_recruiterReward";
                list_recruiterReward.X = 625;
                list_recruiterReward.Y = 245;
                list_recruiterReward.ScaleX = 0.95f;
                list_recruiterReward.ScaleY = 0.95f;
                mc_recruitmentHolder.AddChild(list_recruiterReward);

                mc_recruitHolder = new Sprite();
                mc_recruitHolder.Name = "mc_recruitHolder";
                mc_recruitmentHolder.AddChild(mc_recruitHolder);
                {
                    // White 255 × 80 field background at (1045, 155). The hitzone drawn below
                    // reuses its bounds.
                    Sprite mc_inputBg = Draw.DrawRectangle(255, 80, (uint)GlobalColor.White);
                    mc_inputBg.Name = "mc_inputBg";
                    mc_inputBg.X = 1045;
                    mc_inputBg.Y = 155;
                    mc_recruitHolder.AddChild(mc_inputBg);

                    tf_socialCodeInputLabel = new TextBase();
                    tf_socialCodeInputLabel.Name = "tf_socialCodeInputLabel";
                    tf_socialCodeInputLabel.Width = 255;
                    tf_socialCodeInputLabel.FontName = "Roboto";
                    tf_socialCodeInputLabel.FontSize = 30;
                    tf_socialCodeInputLabel.TextColor = 0x5D6C9F;
                    tf_socialCodeInputLabel.X = 1045;
                    tf_socialCodeInputLabel.Y = 192;
                    tf_socialCodeInputLabel.StringID = "china.recruitment_btn_recruit";
                    mc_recruitHolder.AddChild(tf_socialCodeInputLabel);

                    tf_socialCodeInput = new TextBase();
                    tf_socialCodeInput.Name = "tf_socialCodeInput";
                    tf_socialCodeInput.Width = 255;
                    tf_socialCodeInput.FontName = "Roboto";
                    tf_socialCodeInput.FontSize = 50;
                    tf_socialCodeInput.TextColor = 0x3A3532;
                    tf_socialCodeInput.X = 1045;
                    tf_socialCodeInput.Y = 168;
                    tf_socialCodeInput.Height = 39;
                    tf_socialCodeInput.TextfieldType = TextfieldType.Input;
                    // Accepts at most 8 letters or digits. RefreshSocialCodeInputState enables
                    // recruiting once the trimmed text reaches 4 characters.
                    tf_socialCodeInput.Restrict = "0-9a-zA-Z";
                    tf_socialCodeInput.MaxChars = 8;
                    mc_recruitHolder.AddChild(tf_socialCodeInput);

                    mc_socialCodeInputHitzone = new Sprite();
                    mc_socialCodeInputHitzone.Name = "mc_socialCodeInputHitzone";
                    mc_socialCodeInputHitzone.Graphics.BeginFill((uint)GlobalColor.Red);
                    // The rectangle is the background's bounds measured in mc_recruitmentHolder
                    // coordinates, so the red fill covers the input background.
                    mc_socialCodeInputHitzone.Graphics.DrawRect(mc_inputBg.GetBounds(mc_recruitmentHolder));
                    mc_socialCodeInputHitzone.Graphics.EndFill();
                    // Alpha 0.001 leaves the red fill practically invisible. The sprite keeps its
                    // filled area for the TouchEnd handler that moves focus into
                    // tf_socialCodeInput.
                    mc_socialCodeInputHitzone.Alpha = 0.001f;
                    mc_recruitHolder.AddChild(mc_socialCodeInputHitzone);

                    btn_recruit = new SimpleButton(Assets.commonButton.btn_large_orange, true, true, true, 0.74f);
                    btn_recruit.Name = "btn_validate";
                    btn_recruit.Textfield.Y = -20;
                    btn_recruit.Textfield.FontSize = 70;
                    btn_recruit.ScaleX = btn_recruit.ScaleY = 0.58f;
                    btn_recruit.X = 1173;
                    btn_recruit.Y = 300;
                    btn_recruit.LabelID = "menu.social_validate";
                    // Recruiting starts disabled. It is enabled only by
                    // RefreshSocialCodeInputState, which runs whenever the code text changes.
                    btn_recruit.MouseEnabled = false;
                    mc_recruitHolder.AddChild(btn_recruit);
                }
            }

            #region Social List

            // Two-column SocialItem list. The container is 1955 × 928 starting at (-3, -50) and
            // the view is 1952 × 875. RefreshDisplay later overrides the view bounds and mask per
            // tab.
            list_socialItems = new ScrollableListBase(ListStrategies.TWO_COLUMN, typeof(SocialItem), new Rectangle(-3, -50, 1955, 928), new Rectangle(0, 0, 1952, 875), 1.0f, 2, 15, 32);
            list_socialItems.Name = "list_socialItems";
            list_socialItems.X = 48;
            list_socialItems.Y = 176;
            list_socialItems.AddMask();
            AddChild(list_socialItems);

            #endregion

            #region TEXT - EMPTY LIST

            // Its string id is chosen per tab in RefreshDisplay. It is shown by
            // SocialItemCountSetHandler or getInvitationCallBack when the list is empty.
            tf_emptyList = new TextBase();
            tf_emptyList.Name = "tf_emptyList";
            tf_emptyList.X = 50;
            tf_emptyList.Y = 500;
            tf_emptyList.Width = 1998;
            tf_emptyList.FontName = "BebasNeue";
            tf_emptyList.FontSize = 50;
            tf_emptyList.TextColor = 0xEAECF6;
            tf_emptyList.Visible = false;
            AddChild(tf_emptyList);

            #endregion

            #region INPUT

            // Every search widget in this region starts hidden. RefreshDisplay shows them together
            // only on the AddFriend tab.
            mc_searchBg = Draw.DrawRectangle(0, 0, 1550, 89, (uint)GlobalColor.White);
            mc_searchBg.Name = "mc_searchBg";
            mc_searchBg.X = 48;
            mc_searchBg.Y = 176;
            mc_searchBg.Visible = false;
            AddChild(mc_searchBg);

            mc_separator = new AssetBase(Assets.menuFriends.friends_addFriends_separator);
            mc_separator.Name = "mc_separator";
            mc_separator.X = 48;
            mc_separator.Y = 349;
            mc_separator.Visible = false;
            AddChild(mc_separator);

            tf_desc = new TextBase();
            tf_desc.Name = "tf_desc";
            tf_desc.X = 33;
            tf_desc.Y = 320;
            tf_desc.TextColor = 0x9698F4;
            tf_desc.FontName = "BebasNeue";
            tf_desc.FontSize = 50;
            tf_desc.StringID = "menu.social_search_results";
            tf_desc.Visible = false;
            AddChild(tf_desc);

            btn_search = new SimpleButton(Assets.commonButton.btn_large);
            btn_search.Name = "btn_search";
            btn_search.X = 1633;
            btn_search.Y = 168;
            btn_search.LabelID = "menu.social_btn_search";
            btn_search.Visible = false;
            AddChild(btn_search);

            mc_searchLabel = new Sprite();
            mc_searchLabel.Name = "mc_searchLabel";
            mc_searchLabel.X = 94;
            mc_searchLabel.Y = 219;
            // Mouse is disabled on the search label so touches fall through it to mc_inputHitzone
            // underneath.
            mc_searchLabel.MouseChildren = false;
            mc_searchLabel.MouseEnabled = false;

            tf_inputLabel = new TextBase();
            tf_inputLabel.Name = "tf_searchLabel";
            tf_inputLabel.FontName = "Roboto";
            tf_inputLabel.FontSize = 30;
            tf_inputLabel.TextColor = 0x909090;
            tf_inputLabel.X = 30;
            tf_inputLabel.StringID = "menu.social_search_label";
            mc_searchLabel.AddChild(tf_inputLabel);

            BitmapBase mc_icon = new BitmapBase(Assets.menuFriends.friends_icon_search);
            mc_icon.Name = "mc_icon";
            mc_icon.Center();
            mc_icon.Y += 2;
            mc_searchLabel.AddChild(mc_icon);

            AddChild(mc_searchLabel);
            mc_searchLabel.Visible = false;

            tf_input = new TextBase();
            tf_input.Name = "tf_input";
            tf_input.FontName = "Roboto";
            tf_input.FontSize = 50;
            tf_input.TextColor = 0x3A3532;
            tf_input.Align = TextFormatAlign.LEFT;
            tf_input.X = 144;
            tf_input.Y = 198;
            tf_input.Width = 1400;
            tf_input.Height = 39;
            // The search field has no Restrict, unlike the social code input, and is limited to 12
            // characters.
            tf_input.MaxChars = 12;
            tf_input.TextfieldType = TextfieldType.Input;
            AddChild(tf_input);

            mc_inputHitzone = new Sprite();
            mc_inputHitzone.Name = "mc_inputHitzone";
            mc_inputHitzone.Graphics.BeginFill((uint)GlobalColor.Red);
            // Bounds of mc_searchBg in this menu's coordinates, the rectangle at (48, 176) sized
            // 1550 × 89, so the hitzone covers the whole search bar.
            mc_inputHitzone.Graphics.DrawRect(mc_searchBg.GetBounds(this));
            mc_inputHitzone.Graphics.EndFill();
            mc_inputHitzone.Alpha = 0.001f;
            AddChild(mc_inputHitzone);


            // The frame's Y is measured from Global.Master.Bottom. Its mouse handling is disabled
            // so it does not block touches to the tabs and manage button drawn over it.
            Sprite mc_bottom = new BitmapBase(Assets.commonMisc.bottom_frame);
            mc_bottom.Name = "mc_bottom";
            mc_bottom.MouseChildren = false;
            mc_bottom.MouseEnabled = false;
            mc_bottom.Y = Global.Master.Bottom - 108;
            AddChild(mc_bottom);
            {
                // Inside this block, list_tabs and btn_manage are added to the menu itself, not to
                // the bottom frame.
                Rectangle itemRect = new Rectangle(0, 0, 1952, 144);
                list_tabs = new ScrollableListBase(ListStrategies.SIMPLE, typeof(CommonTabButton), itemRect, itemRect, 1.0f, 1, 0, 0);
                list_tabs.Name = "list_tabs";
                list_tabs.Y = 1018;
                list_tabs.AddMask();
                list_tabs.SfxItemTap = "sfx_ui_tabs";
                AddChild(list_tabs);

                btn_manage = new SimpleButton(Assets.commonButton.btn_large);
                btn_manage.Name = "btn_manage";
                btn_manage.X = 1720;
                btn_manage.Y = 1060;
                btn_manage.ScaleX = btn_manage.ScaleY = 0.8f;
                btn_manage.LabelID = "menu.social_btn_manage";
                AddChild(btn_manage);
            }
            #endregion

            // Both references are needed before focus: OnFocusIn reads IsPatronageEnabled and
            // HasClan, and RegisterFocusedListeners subscribes to SocialDataRefreshed.
            _socialBridge = Root.GetBridge<SocialBridge>();
            _guildComponent = Stage.World.Clan.GetUserComponent<GameClanComponent>(Root.Profile.FedId);

            RegisterTutorialTarget("social_list_tabs", list_tabs, 20);
        }

        /// <summary>
        /// The searched FedId on the shared bridge is cleared before the reference is dropped, so a
        /// search result does not linger into a later opening of the menu. Callbacks that
        /// null-check Root, _guildComponent or _socialBridge return early after this.
        /// </summary>
        protected override void Destroy()
        {
            _socialBridge.SearchedFriendFedId = null;
            _socialBridge = null;
            _guildComponent = null;

            base.Destroy();
        }

        /// <summary>
        /// Each subscription here has a matching removal in UnregisterFocusedListeners. Any handler
        /// added here must also be removed there, or it would keep firing while the menu is
        /// unfocused.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            list_recruiteeReward.ItemData += RecruiteeRewardItemDataHandler;
            list_recruiteeReward.ItemTap += RecruitRewardItemTapHandler;

            list_recruiterReward.ItemData += RecruiterRewardItemDataHandler;
            list_recruiterReward.ItemTap += RecruitRewardItemTapHandler;

            list_tabs.ItemData += TabsItemDataHandler;
            list_tabs.ItemSelect += TabsItemSelectHandler;
            list_tabs.ItemDeselect += TabsItemDeselectionHandler;

            list_socialItems.ItemData += SocialItemDataHandler;
            list_socialItems.ItemCountSet += SocialItemCountSetHandler;

            list_patronageItems.ItemData += PatronageItemDataHandler;

            // Hitzone management
            Stage.CaptureTouchBegin += HitzoneTouchBeginHandler;

            mc_inputHitzone.TouchEnd += HitzoneTouchEndHandler;
            tf_input.TextChanged += InputTextChangedHandler;

            btn_search.TouchEnd += SearchTouchEndHandler;
            btn_manage.TouchEnd += ManageTouchEndHandler;

            btn_recruit.TouchEnd += RecruitTouchEndHandler;
            btn_copy.TouchEnd += CopyTouchEndHandler;
            btn_socialCodeHelp.TouchEnd += SocialCodeHelpTouchEndHandler;
            mc_socialCodeInputHitzone.TouchEnd += SocialCodeTouchEndHandler;
            tf_socialCodeInput.TextChanged += SocialCodeTextChangedHandler;

            // SocialDataRefreshed is a second place where the "RefreshFriends" throbber
            // transaction is ended, alongside RefreshCallback.
            _socialBridge.SocialDataRefreshed += OnSocialRefreshedHandler;
        }

        /// <summary>
        /// Removes exactly the handlers added in RegisterFocusedListeners, including the stage-wide
        /// CaptureTouchBegin handler.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            list_recruiteeReward.ItemData -= RecruiteeRewardItemDataHandler;
            list_recruiteeReward.ItemTap -= RecruitRewardItemTapHandler;

            list_recruiterReward.ItemData -= RecruiterRewardItemDataHandler;
            list_recruiterReward.ItemTap -= RecruitRewardItemTapHandler;

            list_tabs.ItemData -= TabsItemDataHandler;
            list_tabs.ItemSelect -= TabsItemSelectHandler;
            list_tabs.ItemDeselect -= TabsItemDeselectionHandler;

            list_socialItems.ItemData -= SocialItemDataHandler;
            list_socialItems.ItemCountSet -= SocialItemCountSetHandler;

            list_patronageItems.ItemData -= PatronageItemDataHandler;

            // Hitzone management
            Stage.CaptureTouchBegin -= HitzoneTouchBeginHandler;

            mc_inputHitzone.TouchEnd -= HitzoneTouchEndHandler;
            tf_input.TextChanged -= InputTextChangedHandler;

            btn_search.TouchEnd -= SearchTouchEndHandler;
            btn_manage.TouchEnd -= ManageTouchEndHandler;

            btn_recruit.TouchEnd -= RecruitTouchEndHandler;
            btn_copy.TouchEnd -= CopyTouchEndHandler;
            btn_socialCodeHelp.TouchEnd -= SocialCodeHelpTouchEndHandler;
            mc_socialCodeInputHitzone.TouchEnd -= SocialCodeTouchEndHandler;
            tf_socialCodeInput.TextChanged -= SocialCodeTextChangedHandler;

            _socialBridge.SocialDataRefreshed -= OnSocialRefreshedHandler;
        }

        /// <summary>
        /// Keeps the previous _param when the push carries no param.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            if (e.Param != null)
            {
                _param = e.Param as SocialMenuParam;
            }
        }

        /// <summary>
        /// When IsDataUpToDate is false, the tab list is rebuilt in a fixed order: Friend,
        /// RequestPending, optional RequestSent, AddFriend, optional NearMe, optional Recruitment,
        /// then GuildInvite for a player without a clan. Otherwise, only a return from
        /// PlayerProfilePopUp triggers a refresh that keeps the scroll position.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            if (!IsDataUpToDate)
            {
                IsDataUpToDate = true;

                _tabs = new List<SocialCategory> { SocialCategory.Friend, SocialCategory.RequestPending };
                if (DebugTweakers.EnableSocialSentRequests)
                {
                    _tabs.Add(SocialCategory.RequestSent);
                }
                _tabs.Add(SocialCategory.AddFriend);
                if (DebugTweakers.EnableNearMe)
                {
                    _tabs.Add(SocialCategory.NearMe);
                }

                if (_socialBridge.IsPatronageEnabled)
                {
                    _tabs.Add(SocialCategory.Recruitment);
                }

                if (_guildComponent.HasClan == false) // Player is not in a guild
                {
                    _tabs.Add(SocialCategory.GuildInvite);
                }

                list_tabs.ItemCount = _tabs.Count;
                // Example: with neither debug tweaker set, patronage enabled and no clan, _tabs is
                // Friend, RequestPending, AddFriend, Recruitment, GuildInvite. A param asking for
                // Recruitment selects index 3, and a param asking for a category not in the list
                // falls back to index 0.
                list_tabs.SelectedIndex = (_param != null && _tabs.Any(x => x == _param.TabIndex)) ? _tabs.IndexOf(_param.TabIndex) : 0;

                AchievementComponent rc = Stage.World.GetGlobalComponent<AchievementComponent>();
                InventoryBridge inventoryBridge = Root.GetBridge<InventoryBridge>();

                _recruiteeRewards = new List<RewardVO>();
                _recruiterRewards = new List<RewardVO>();
                // The ?. means a null reward list from the component leaves the matching VO list
                // empty, and the reward list count then becomes 0.
                rc.GetRecruitRewards()?.ForEach(x => _recruiteeRewards.Add(new RewardVO(x, inventoryBridge)));
                rc.GetRecruiterRewards()?.ForEach(x => _recruiterRewards.Add(new RewardVO(x, inventoryBridge)));

                list_recruiteeReward.ItemCount = _recruiteeRewards.Count;
                list_recruiterReward.ItemCount = _recruiterRewards.Count;

                // Center content when only one row is showed
                list_recruiteeReward.X = list_recruiteeReward.ItemCount == 1 ? 1555 : 1475;
                list_recruiterReward.X = list_recruiterReward.ItemCount == 1 ? 705 : 625;

                tf_socialCodeDesc.Text = LocalizationManager.ParseStringID("china.recruitment_recruiter_desc", Root.Profile.GetMaxRecruits());
                // At level 10 or above, the player's Alias is shown as the code, and the copy
                // button is placed 62 pixels past the end of the rendered text. Below level 10,
                // the value shows a locked message, the description is replaced with an unlock
                // hint naming level 10, and copying is hidden.
                if (_socialBridge.Profile.GetPlayerLevel() >= 10)
                {
                    tf_socialCodeValue.Text = _socialBridge.Profile.Alias;
                    btn_copy.X = tf_socialCodeValue.X + tf_socialCodeValue.TextWidth + 62;
                }
                else
                {
                    tf_socialCodeValue.StringID = "china.recruitment_your_code_locked";
                    tf_socialCodeDesc.Text = LocalizationManager.ParseStringID("china.recruitment_your_code_unlock_desc", 10);
                    btn_copy.Visible = false;
                }

                // Only profiles that can be recruited see the code input and validate button.
                mc_recruitHolder.Visible = Root.Profile.CanBeRecruited;

                // The transaction opened here is ended either by RefreshCallback or by
                // OnSocialRefreshedHandler.
                Root.GetControl<Throbber>().TransactionBegin("RefreshFriends");
                _socialBridge.RefreshFriends(RefreshCallback);
            }
            else
            {
                // Update current Menu after a Friend detailed require
                var popupMenu = MenuStack.TargetMenu as PlayerProfilePopUp;
                if (popupMenu != null)
                {
                    // Clears any searched friend so the AddFriend tab does not keep showing it
                    // after the profile popup closes.
                    Root.GetBridge<SocialBridge>().SearchedFriendFedId = null;

                    // Scroll restore: with more than 10 items and a Value above 1, the index of
                    // the third displayed item is kept, and DisplayList reopens the list at that
                    // index after RefreshData. Otherwise the list redisplays from index 0.
                    int previousScrollPos = 0;
                    if (list_socialItems.ItemCount > 10)
                    {
                        if (list_socialItems.Value > 1)
                        {
                            previousScrollPos = list_socialItems.GetItemIndex(list_socialItems.GetAllDisplayItems()[2]);
                        }
                    }

                    RefreshData();
                    list_socialItems.DisplayList(previousScrollPos);
                }
            }
        }

        /// <summary>
        /// On WIN_PHONE, a synthetic stage TouchEnd is sent to the input field. Other platforms get
        /// a FocusIn event instead.
        /// </summary>
        private void SocialCodeTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (Ixtarex.Engine.PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.WIN_PHONE)
            {
                // Allows input from the soft keyboard
                tf_socialCodeInput.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.STAGE, true, true));
            }
            else
            {
                tf_socialCodeInput.DispatchFocusIn(new FocusEventArgs(true, false));
            }
        }

        private void SocialCodeTextChangedHandler(object sender, EventArgs args)
        {
            RefreshSocialCodeInputState();
        }

        /// <summary>
        /// Example: "  ab " trims to 2 characters, so the placeholder label hides and the button
        /// stays disabled. "abcd" has 4, which enables the button only if the profile can still be
        /// recruited. MouseChildren is tied to MouseEnabled so the label inside the button follows
        /// the same state.
        /// </summary>
        private void RefreshSocialCodeInputState()
        {
            // Prevents input only composed of empty characters
            int socialCodeLength = tf_socialCodeInput.PlainText.Trim().Length;
            tf_socialCodeInputLabel.Visible = socialCodeLength == 0;
            btn_recruit.MouseEnabled = btn_recruit.MouseChildren = socialCodeLength >= 4 && Root.Profile.CanBeRecruited;
        }

        /// <summary>
        /// ItemCount was set from _recruiteeRewards.Count in OnFocusIn, so each item index is
        /// within that list.
        /// </summary>
        private void RecruiteeRewardItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as QuestRewardItem).RewardVO = _recruiteeRewards[e.ItemIndex];
        }

        /// <summary>
        /// Mirrors the recruitee handler, reading the recruiter reward list built in the same
        /// OnFocusIn pass.
        /// </summary>
        private void RecruiterRewardItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as QuestRewardItem).RewardVO = _recruiterRewards[e.ItemIndex];
        }

        /// <summary>
        /// Both reward lists share this handler. The tapped item's RewardVO goes to
        /// PlayerProfileBridge, which opens the reward details.
        /// </summary>
        private void RecruitRewardItemTapHandler(object sender, ListViewItemEventArgs e)
        {
            QuestRewardItem item = e.DisplayItem as QuestRewardItem;

            PlayerProfileBridge playerBridge = Root.GetBridge<PlayerProfileBridge>();
            playerBridge.ShowRewardDetails(item.RewardVO);
        }

        /// <summary>
        /// Subscribed to stage-wide touch capture. Any touch outside the two hitzones, or a null
        /// event, removes focus from both text inputs. Touches on a hitzone return early so the
        /// matching TouchEnd handler can give focus instead.
        /// </summary>
        private void HitzoneTouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent != null)
            {
                if (touchEvent.Target as Sprite == mc_inputHitzone || touchEvent.Target as Sprite == mc_socialCodeInputHitzone)
                {
                    return;
                }
            }
            tf_input.DispatchFocusOut(new FocusEventArgs(true, false));
            tf_socialCodeInput.DispatchFocusOut(new FocusEventArgs(true, false));
        }

        /// <summary>
        /// Same platform split as SocialCodeTouchEndHandler, applied to the friend search field.
        /// </summary>
        private void HitzoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (Ixtarex.Engine.PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.WIN_PHONE)
            {
                // Allows input from the soft keyboard
                tf_input.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.STAGE, true, true));
            }
            else
            {
                tf_input.DispatchFocusIn(new FocusEventArgs(true, false));
            }
        }

        /// <summary>
        /// Called as each tab button is populated. The label comes from the bridge's string id for
        /// the category at the same index in _tabs.
        /// </summary>
        private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton btn_tab = e.DisplayItem as CommonTabButton;
            btn_tab.IsSelected = (list_tabs.SelectedIndex == e.ItemIndex);
            btn_tab.SfxTouchEnd = null;
            btn_tab.LabelID = _socialBridge.GetCategoryStringId(_tabs[e.ItemIndex]);
        }

        /// <summary>
        /// RefreshData has to run before RefreshDisplay because the Friend case in RefreshDisplay
        /// reads SocialList.Count, which RefreshData has just rebuilt. Opening the pending-request
        /// tab clears its red dot right away.
        /// </summary>
        private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            CommonTabButton btn_tab = e.DisplayItem as CommonTabButton;
            btn_tab.IsSelected = true;

            IsManagingFriends = false;
            if (e.ItemIndex == _tabs.IndexOf(SocialCategory.RequestPending))
            {
                btn_tab.ShowRedDot = false;
            }

            RefreshData();
            RefreshDisplay();
            RefreshInputState();
        }

        private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as CommonTabButton).IsSelected = false;
        }

        /// <summary>
        /// Nothing is filled on the Recruitment tab, where the list is hidden. On the guild-invite
        /// tab, each item gets the clan's pending invitation at the same index and
        /// GuildInvitationRequestAnswer as its answer callback.
        /// </summary>
        private void SocialItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            SocialItem item = e.DisplayItem as SocialItem;
            int selectedIndex = list_tabs.SelectedIndex;
            SocialCategory selectedTab = _tabs[selectedIndex];

            if (selectedTab != SocialCategory.Recruitment)
            {
                if (selectedTab == SocialCategory.GuildInvite)
                {
                    item.IsGuild = true;
                    item.GuildData = _guildComponent.GetPendingInvitationAtIndex(e.ItemIndex);
                    item.GuildInvitationMethod = GuildInvitationRequestAnswer;

                    // Joining is allowed only while the player has no clan.
                    item.AssetAddBtn.MouseEnabled = !_guildComponent.HasClan;
                    item.RefreshDisplay();
                }
                else
                {
                    item.IsGuild = false;
                    item.ItemVO = SocialList[e.ItemIndex];
                    item.IsManaging = IsManagingFriends;

                    // Adding is enabled only below the friend limit. The second line also disables
                    // it for a search or suggestion entry (FriendAddVO) whose FedID is already a
                    // friend.
                    item.AssetAddBtn.MouseEnabled = !_socialBridge.HasMaximumFriends();
                    item.AssetAddBtn.MouseEnabled = item.AssetAddBtn.MouseEnabled && (!(item.ItemVO is FriendAddVO) || !_socialBridge.IsFriend(item.ItemVO.FedID));

                    item.RefreshDisplay();

                    // The action callbacks are assigned on each population, so a recycled
                    // SocialItem always calls back into this menu.
                    item.PendingRequestMethod = SendPendingRequestAnswer;
                    item.CancelSentRequestMethod = CancelSentRequest;
                    item.SendRequestMethod = SendRequest;
                    item.GiftMethod = SendGift;
                    item.RemoveFriendMethod = RemoveFriend;
                    item.ShowProfileMethod = ShowProfile;

                    if (item.ItemVO is FriendAddVO)
                    {
                        // The guild-invite button shows only when the player has a clan that can
                        // accept requests, is not full, and the profile is not under legal
                        // restrictions.
                        item.AssetAddGuildBtn.Visible = (_guildComponent.HasClan && _guildComponent?.CanAcceptRequests() == true && _guildComponent?.IsClanFull() == false && Root?.Profile?.IsUnderLegalRestrictions == false);
                        // The button is enabled only when no invite has been sent to this FedID,
                        // the player has not asked to join, and no clan member has this FedId. A
                        // null Members list also counts as "no member". If _guildComponent is
                        // null, the first test evaluates to false and the button is disabled.
                        item.AssetAddGuildBtn.MouseEnabled = !_guildComponent?.HasSentPendingRequest(item.ItemVO.FedID) == true && _guildComponent?.HasPlayerRequestedToJoin(item.ItemVO.FedID) == false && _guildComponent?.Clan?.Members?.Exists(x => (string)x.FedId == item.ItemVO.FedID) != true;
                        item.AssetAddGuildBtn.MouseChildren = item.AssetAddGuildBtn.MouseEnabled;
                    }
                }
            }
        }

        /// <summary>
        /// Reads from QuestBridge with the same first argument, 2, that RefreshData passes to
        /// GetQuestCount and CheckUnclaimedQuest, so item indexes stay within the count set there.
        /// </summary>
        private void PatronageItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var questBrdige = Root.GetBridge<QuestBridge>();
            PatronageItem item = e.DisplayItem as PatronageItem;
            item.ItemVO = questBrdige.GetItem(2, e.ItemIndex);
            item.RefreshDisplay();
        }

        /// <summary>
        /// Items are laid out horizontally 300 pixels apart. Index 2 lands at X 600, and its
        /// background is scaled to 0.75.
        /// </summary>
        private DisplayObject NearMeProximityItemCreationHandler(int itemIndex, object[] args)
        {
            SimpleButton item = new SimpleButton(Assets.commonButton.btn_large);
            item.Name = "item_" + itemIndex;
            item.X = itemIndex * 300;
            item.AssetBackground.ScaleX = item.AssetBackground.ScaleY = 0.75f;

            item.RefreshTextDisplay();
            item.LabelID = "!TODO";

            return item;
        }

        /// <summary>
        /// The Root check lets a callback from a torn-down menu end quietly.
        /// </summary>
        private void ShowProfile(string fedId)
        {
            if (Root != null)
            {
                var bridge = Root.GetBridge<PlayerProfileBridge>();
                bridge.ShowPlayerProfile(fedId);
            }
        }

        /// <summary>
        /// Runs whenever list_socialItems.ItemCount is set, so the empty-state text follows every
        /// recount. getInvitationCallBack also sets the same flag directly.
        /// </summary>
        private void SocialItemCountSetHandler(object sender, EventArgs e)
        {
            tf_emptyList.Visible = list_socialItems.ItemCount <= 0;
        }

        /// <summary>
        /// Editing the search text first updates the placeholder and the search button. If a
        /// previous search result is stored, it is dropped and the list is refreshed so the stale
        /// result disappears.
        /// </summary>
        private void InputTextChangedHandler(object sender, EventArgs args)
        {
            RefreshInputState();

            // Invalidated searched friend
            if (!string.IsNullOrEmpty(_socialBridge.SearchedFriendFedId))
            {
                _socialBridge.SearchedFriendFedId = null;
                RefreshData();
            }
        }

        /// <summary>
        /// Sends the field's plain text as typed. SearchFriendCallback ends the "SearchFriend"
        /// transaction.
        /// </summary>
        private void SearchTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetControl<Throbber>().TransactionBegin("SearchFriend");
            _socialBridge.SearchFriend(tf_input.PlainText, SearchFriendCallback);
        }

        /// <summary>
        /// After the toggle, RefreshData resets list_socialItems.ItemCount, and
        /// SocialItemDataHandler copies the new IsManagingFriends into each item as it is populated
        /// again.
        /// </summary>
        private void ManageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            IsManagingFriends = !IsManagingFriends;
            RefreshData();
        }

        /// <summary>
        /// Until a captcha has been validated, a new CaptchaPopUpParam is stored, the popup is
        /// pushed, and the popup found by type gets RecruitCallback. After validation, recruiting
        /// runs directly.
        /// </summary>
        private void RecruitTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (_captchaResult == null || !_captchaResult.Validated)
            {
                MenuStack.Push(
                    typeof(CaptchaPopUp),
                    _captchaResult = new CaptchaPopUpParam
                    {
                        SkipTimeInterval = true
                    });

                MenuStack.GetMenuByType<CaptchaPopUp>().Callback = RecruitCallback;
            }
            else
            {
                RecruitCallback();
            }
        }

        /// <summary>
        /// The code is lowercased before validation. The "Recruit" transaction stays open through a
        /// successful validation and is ended by ConfirmRecruitmentCodeCallback, or by
        /// ValidateRecruitmentCodeCallback on failure or timeout. With no SocialComponent, nothing
        /// starts.
        /// </summary>
        private void RecruitCallback()
        {
            if (_socialBridge.SocialComponent != null)
            {
                Root.GetControl<Throbber>().TransactionBegin("Recruit");
                string recruiterAlias = tf_socialCodeInput.PlainText.ToLower();
                _socialBridge.SocialComponent.ValidateRecruitmentCode(recruiterAlias, ValidateRecruitmentCodeCallback);
            }
        }

        /// <summary>
        /// Copies the same Alias that OnFocusIn displays as the player's code.
        /// </summary>
        private void CopyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Ixtarex.Engine.PlatformInfo.CopyText(_socialBridge.Profile.Alias);
        }

        /// <summary>
        /// Opens the Hints menu with the "recruit" hint set.
        /// </summary>
        private void SocialCodeHelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            HintParams param = new HintParams("recruit");
            MenuStack.Push(typeof(Hints), param);
        }

        /// <summary>
        /// Ends the same "RefreshFriends" transaction that OnFocusIn opens, then rebuilds the
        /// current tab from the refreshed bridge data.
        /// </summary>
        private void OnSocialRefreshedHandler(object sender, BridgeEventArgs args)
        {
            Root.GetControl<Throbber>().TransactionEnd("RefreshFriends");
            RefreshData();
        }

        /// <summary>
        /// On TIMEOUT, the timeout alert is shown. On Failure, the unknown-error alert appears only
        /// if the bridge is no longer refreshing. Any other status rebuilds the tab.
        /// </summary>
        private void RefreshCallback(UserInterfaceRequestResponse obj)
        {
            // This may happen if the menu has been destroyed and we get a refresh callback
            if (Root == null)
            {
                return;
            }

            Root.GetControl<Throbber>().TransactionEnd("RefreshFriends");

            // Error handling
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.TIMEOUT)
            {
                Root.TimeoutAlert(false, isTimeoutHandled: obj.TimeoutHandled);
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Failure)
            {
                if (_socialBridge.IsRefreshing == false)
                {
                    Root.UnknownAlert();
                }
            }
            else
            {
                RefreshData();
            }
        }

        /// <summary>
        /// Rebuilds the title, loads data for the selected tab and updates the tab red dots. For
        /// example, with 12 friends the title reads the localized friends label followed by " -
        /// 12/30", and the FreemiumBar title is updated to match.
        /// </summary>
        private void RefreshData()
        {
            this.TitleStrId = LocalizationManager.FromStringID("menu.main_btn_friends") + " - " + _socialBridge.GetSocialItemList(SocialCategory.Friend).Count + "/" + 30;

            // Update cached friend count 
            FreemiumBar freemiumBar = Root?.GetControl<FreemiumBar>();
            if (freemiumBar != null)
            {
                freemiumBar.Title = this.TitleStrId;
            }

            switch (_tabs[list_tabs.SelectedIndex])
            {
                // The guild-invite list is filled asynchronously. getInvitationCallBack ends
                // "getInvitation" and sets the item count.
                case SocialCategory.GuildInvite:
                    Root.GetControl<Throbber>().TransactionBegin("getInvitation");
                    _guildComponent.GetPendingInvitations(taskTokenSource.Token, getInvitationCallBack, false);
                    break;
                case SocialCategory.Recruitment:
                    var questBridge = Root.GetBridge<QuestBridge>();
                    // Quest data is parsed on demand the first time it is needed, and only once
                    // the bridge reports IsInit. Before that, the patronage list count is left
                    // unchanged.
                    if (questBridge.IsInit)
                    {
                        if (questBridge.QuestItems == null)
                        {
                            questBridge.ParseRawData();
                        }
                        list_patronageItems.ItemCount = Root.GetBridge<QuestBridge>().GetQuestCount(2);
                    }
                    break;
                case SocialCategory.NearMe:
                    Root.GetControl<GenericAlert>().Alert("!Alert", "!Geolocalisation needs to be enabled for this feature to work");
                    break;
            }

            CommonTabButton tabButton;

            // The sort puts online players first, then the most recent LastLogin, then the highest
            // Level, each descending.
            if (_tabs[list_tabs.SelectedIndex] != SocialCategory.GuildInvite && _tabs[list_tabs.SelectedIndex] != SocialCategory.Recruitment)
            {
                SocialList = _socialBridge.GetSocialItemList(_tabs[list_tabs.SelectedIndex]);

                SocialList = SocialList.OrderByDescending(x => x.IsOnline).ThenByDescending(x => x.LastLogin).ThenByDescending(x => x.Level).ToList();

                // Items sharing a Name get their Alias appended. Two entries named "Nova" with
                // aliases "A1" and "B2" become "Nova-A1" and "Nova-B2", while unique names are
                // unchanged.
                SocialList.GroupBy(g => g.Name).Where(e => e.Skip(1).Any()).SelectMany(e => e).ToList().ForEach(s => s.Name = $"{s.Name}-{s.Alias}");

                list_socialItems.ItemCount = SocialList.Count;
                btn_manage.MouseEnabled = SocialList.Count > 0;

                // The pending-request dot is refreshed only from friend-style tabs, using the
                // bridge's pending state. The null check covers a category with no tab button.
                tabButton = list_tabs.GetItemByDataIndex(_tabs.IndexOf(SocialCategory.RequestPending)) as CommonTabButton;

                if(tabButton != null)
                {
                    tabButton.ShowRedDot = _socialBridge.HasAnyPendingRequest();
                }
            }

            // The guild and recruitment dots are updated on every tab. A null _guildComponent
            // makes the comparison false, and no unclaimed quest is reported until QuestBridge is
            // initialised.
            tabButton = list_tabs.GetItemByDataIndex(_tabs.IndexOf(SocialCategory.GuildInvite)) as CommonTabButton;

            if (tabButton != null)
            {
                tabButton.ShowRedDot = _guildComponent?.GetPendingInvitationCount() > 0;
            }
            tabButton = list_tabs.GetItemByDataIndex(_tabs.IndexOf(SocialCategory.Recruitment)) as CommonTabButton;

            if (tabButton != null)
            {
                tabButton.ShowRedDot = Root.GetBridge<QuestBridge>().IsInit && Root.GetBridge<QuestBridge>().CheckUnclaimedQuest(2);
            }
        }

        /// <summary>
        /// The response status is not examined. The list count, empty-state text and guild red dot
        /// are all derived from the component's current pending invitation count.
        /// </summary>
        private void getInvitationCallBack(ClanOperationRequestResponse obj)
        {
            // This may happen if the menu has been destroyed and we get a refresh callback
            if(Root == null || _guildComponent == null)
            {
                return;
            }

            Root.GetControl<Throbber>().TransactionEnd("getInvitation");

            list_socialItems.ItemCount = _guildComponent.GetPendingInvitationCount();
            tf_emptyList.Visible = list_socialItems.ItemCount == 0;

            CommonTabButton tabButton = list_tabs.GetItemByDataIndex(_tabs.IndexOf(SocialCategory.GuildInvite)) as CommonTabButton;
            if (tabButton != null)
            {
                tabButton.ShowRedDot = list_socialItems.ItemCount > 0;
            }
        }

        /// <summary>
        /// Sets the empty-state text and list geometry for the selected tab, then shows or hides
        /// each panel. AddFriend and NearMe shrink the list view to start at 195 with a height of
        /// 690 and move the mask to Y 220, which leaves room for the search bar above. Other list
        /// tabs get the full layout again.
        /// </summary>
        private void RefreshDisplay()
        {
            DisplayObject mask = list_socialItems.GetChildByName("mask");
            Rectangle rectangle = new Rectangle();

            switch (_tabs[list_tabs.SelectedIndex])
            {
                case SocialCategory.Friend:
                    tf_emptyList.StringID = "menu.social_empty_friends";
                    btn_manage.MouseEnabled = SocialList.Count > 0;
                    break;
                case SocialCategory.RequestPending:
                    tf_emptyList.StringID = "menu.social_empty_requests_pending";
                    break;
                case SocialCategory.RequestSent:
                    tf_emptyList.StringID = "menu.social_empty_requests_sent";
                    break;
                case SocialCategory.AddFriend:
                    // tf_emptyList moves down to 650 on the search-style tabs and back to 500 on
                    // the other list tabs.
                    tf_emptyList.Y = 650;
                    tf_emptyList.StringID = "menu.social_empty_searched_friends";
                    rectangle = list_socialItems.ViewBounds;
                    rectangle.Top = 195;
                    rectangle.Height = 690;
                    list_socialItems.ViewBounds = rectangle;
                    list_socialItems.SetHitzone();
                    mask.Y = 220;
                    mask.Height = 690;
                    // Before any search, the header reads as suggestions. SearchFriendCallback
                    // switches it back to search results.
                    tf_desc.StringID = "menu.social_suggested_friends";
                    break;
                case SocialCategory.NearMe:
                    tf_emptyList.Y = 650;
                    tf_emptyList.StringID = "menu.social_empty_searched_friends";
                    rectangle = list_socialItems.ViewBounds;
                    rectangle.Top = 195;
                    rectangle.Height = 690;
                    list_socialItems.ViewBounds = rectangle;
                    list_socialItems.SetHitzone();
                    mask.Y = 220;
                    mask.Height = 690;
                    break;
                case SocialCategory.Recruitment:
                    // Recruitment hides the empty-state text here, and isListVisible hides the
                    // list further down.
                    tf_emptyList.Visible = false;
                    break;
                case SocialCategory.GuildInvite:
                    tf_emptyList.StringID = "guild.invitation_request_tab";
                    break;
            }

            // Full layout for Friend, RequestPending, RequestSent and GuildInvite: view top 0 and
            // height 905, mask at Y -60 with height 982, list at Y 176. SetHitzone is called after
            // each ViewBounds change so the touch area follows the new bounds.
            if (_tabs[list_tabs.SelectedIndex] != SocialCategory.AddFriend && _tabs[list_tabs.SelectedIndex] != SocialCategory.NearMe && _tabs[list_tabs.SelectedIndex] != SocialCategory.Recruitment)
            {
                tf_emptyList.Y = 500;
                list_socialItems.Y = 176;
                rectangle = list_socialItems.ViewBounds;
                rectangle.Top = 0;
                rectangle.Height = 905;
                list_socialItems.ViewBounds = rectangle;
                list_socialItems.SetHitzone();
                mask.Y = -60;
                mask.Height = 982;
            }

            // The search widgets, including the input hitzone, show only on AddFriend. The manage
            // button shows only on Friend.
            mc_searchBg.Visible = (_tabs[list_tabs.SelectedIndex] == SocialCategory.AddFriend);
            mc_searchLabel.Visible = (_tabs[list_tabs.SelectedIndex] == SocialCategory.AddFriend);
            tf_input.Visible = (_tabs[list_tabs.SelectedIndex] == SocialCategory.AddFriend);
            tf_desc.Visible = (_tabs[list_tabs.SelectedIndex] == SocialCategory.AddFriend);
            mc_separator.Visible = (_tabs[list_tabs.SelectedIndex] == SocialCategory.AddFriend);
            mc_inputHitzone.Visible = (_tabs[list_tabs.SelectedIndex] == SocialCategory.AddFriend);
            btn_search.Visible = (_tabs[list_tabs.SelectedIndex] == SocialCategory.AddFriend);
            btn_manage.Visible = (_tabs[list_tabs.SelectedIndex] == SocialCategory.Friend);

            bool isListVisible = (_tabs[list_tabs.SelectedIndex] != SocialCategory.Recruitment);
            list_socialItems.Visible = isListVisible;

            mc_nearMeHolder.Visible = (_tabs[list_tabs.SelectedIndex] == SocialCategory.NearMe);
            mc_recruitmentHolder.Visible = (_tabs[list_tabs.SelectedIndex] == SocialCategory.Recruitment);
        }

        /// <summary>
        /// Example: "   " trims to empty, so the placeholder shows and search stays disabled. Any
        /// non-space character enables the search button.
        /// </summary>
        private void RefreshInputState()
        {
            tf_inputLabel.Visible = tf_input.PlainText.Trim().Length == 0;
            btn_search.MouseEnabled = btn_search.MouseChildren = !tf_inputLabel.Visible;
        }

        /// <summary>
        /// Accepting stores the invitation's SocialRequestObject in CurrentGuildInfo.
        /// AcceptGuildInvitationCallBack later reads its Clan to find the kick date.
        /// </summary>
        private void GuildInvitationRequestAnswer(RequestOperation operation, SocialRequestObject GuildInfo)
        {
            // This may happen if the menu has been destroyed and we get a refresh callback
            if (Root == null)
            {
                return;
            }

            Root.GetControl<Throbber>().TransactionBegin("GuildInvitationPendingRequest");

            if (operation == RequestOperation.Accept)
            {
                _guildComponent.AcceptPendingInvitation(GuildInfo.Id, AcceptGuildInvitationCallBack);
                CurrentGuildInfo = GuildInfo;
            }
            else
            {
                _guildComponent.DeclinePendingInvitation(GuildInfo.Id, DeclineGuildInvitationCallBack);
            }
        }

        /// <summary>
        /// Accept or decline of a friend request. PendingRequestAnswerCallback ends
        /// "SendFriendPendingRequest".
        /// </summary>
        private void SendPendingRequestAnswer(RequestOperation operation, string id)
        {
            // This may happen if the menu has been destroyed and we get a refresh callback
            if (Root == null)
            {
                return;
            }

            Root.GetControl<Throbber>().TransactionBegin("SendFriendPendingRequest");
            _socialBridge.SendPendingRequestAnswer(operation, id, PendingRequestAnswerCallback);
        }

        /// <summary>
        /// Only SUCCESS refreshes the tab. TIMEOUT shows an alert, and Failure only ends the
        /// throbber.
        /// </summary>
        private void DeclineGuildInvitationCallBack(ClanOperationRequestResponse obj)
        {
            // This may happen if the menu has been destroyed and we get a refresh callback
            if (Root == null)
            {
                return;
            }

            // Error handling
            Root.GetControl<Throbber>().TransactionEnd("GuildInvitationPendingRequest");

            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.SUCCESS:
                    RefreshData();
                    break;
                case UserInterfaceRequestResponse.RequestStatus.TIMEOUT:
                    Root.TimeoutAlert(false, isTimeoutHandled: obj.TimeoutHandled);
                    break;
                case UserInterfaceRequestResponse.RequestStatus.Failure:
                    break;
            }
        }

        /// <summary>
        /// On SUCCESS, the clan name from the component, or an empty string, goes through
        /// ApplyFontAsLengthEncode with "LatinTitle" swapped for "LatinRegular" before being
        /// inserted into the confirmation text. Any answer to that alert runs
        /// JoinSuccessfullPopupCallback.
        /// </summary>
        private void AcceptGuildInvitationCallBack(ClanOperationRequestResponse obj)
        {
            // This may happen if the menu has been destroyed and we get a refresh callback
            if (Root == null)
            {
                return;
            }

            // Error handling
            Root.GetControl<Throbber>().TransactionEnd("GuildInvitationPendingRequest");

            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.SUCCESS:
                    string clanName = LocalizationManager.ApplyFontAsLengthEncode(_guildComponent?.Clan?.Name ?? "");
                    clanName = clanName.Replace("LatinTitle", "LatinRegular");
                    Root.GetControl<GenericAlert>().Alert(
                    LocalizationManager.ParseStringID(
                        "guild.received_invite_confirmation",
                        new Dictionary<string, object>()
                        {
                            { "GuildName", clanName}
                        }),
                        "guild.received_invite_confirmation_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel",
                        JoinSuccessfullPopupCallback);
                    break;
                case UserInterfaceRequestResponse.RequestStatus.Failure:
                    // A full clan gets a fixed alert. Result codes 1001 and 1015 show a wait time.
                    // Any other failure code shows no alert.
                    if(obj.ClanOperationResult == GameClanOperationResult.MaximumNumberOfMembersAttained)
                    {
                        Root.GetControl<GenericAlert>().Alert("guild.join_guild_fail_full_body", "guild.recently_kicked_title");
                    }
                    else if ((int)obj.ClanOperationResult == 1001)
                    {
                        // Remaining wait = kick date + KickHours − server time. Example: kicked at
                        // 10:00 with KickHours 24 and a server time of 16:00 the next day leaves
                        // 18 hours, passed to FormatTime as 64,800,000 ms. A missing entry uses
                        // DateTime.MinValue as the kick date.
                        var kickedMembers = CurrentGuildInfo.Clan.GetClanKickedMembers();
                        DateTime playerKickedDate = kickedMembers[(string)Root.Profile.FedId] != null ? kickedMembers[(string)Root.Profile.FedId].Value<DateTime>() : DateTime.MinValue;
                        TimeSpan joinedTime = playerKickedDate.AddHours(_guildComponent.GetClanSpecs().KickHours) - Root.Profile.GetServerTime();

                        string body = LocalizationManager.FromStringID("guild.recently_kicked_body") + "<br>" + LocalizationManager.FromStringID("menu.ultimateblitz_reset_label") + " " + TextUtilities.FormatTime(joinedTime.TotalMilliseconds);
                        Root.GetControl<GenericAlert>().Alert(body, "guild.recently_kicked_title");
                    }
                    else if ((int)obj.ClanOperationResult == 1015)
                    {
                        // Here the wait is measured from the profile's NextAvailableClanJoin
                        // instead of a kick date.
                        TimeSpan joinedTime = Root.Profile.NextAvailableClanJoin - Root.Profile.GetServerTime();

                        string body = LocalizationManager.FromStringID("guild.recently_kicked_body") + "<br>" + LocalizationManager.FromStringID("menu.ultimateblitz_reset_label") + " " + TextUtilities.FormatTime(joinedTime.TotalMilliseconds);
                        
                        Root.GetControl<GenericAlert>().Alert(body, "guild.recently_kicked_title");
                    }
                    break;
                case UserInterfaceRequestResponse.RequestStatus.TIMEOUT:
                    Root.TimeoutAlert(false, isTimeoutHandled: obj.TimeoutHandled);
                    break;
            }
        }

        /// <summary>
        /// Args are ignored, so confirm and cancel both lead to the guild screen. The local clan is
        /// updated first, every menu above the root is popped, and GuildInfo is pushed.
        /// </summary>
        private void JoinSuccessfullPopupCallback(object sender, PopUpAnswer args)
        {
            // This may happen if the menu has been destroyed and we get a refresh callback
            if (Root == null)
            {
                return;
            }

            Stage.World.Clan.UpdateLocalClan();

            MenuStack menuManager = MenuStack;
            menuManager?.PopAllAbove(Root.RootClass);
            menuManager?.Push(typeof(GuildInfo));
        }

        /// <summary>
        /// A Failure with the TooManyFriends substatus gets its own alert. Any other Failure gets
        /// the unknown-error alert.
        /// </summary>
        private void PendingRequestAnswerCallback(GameSocialComponent.SocialRequestResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("SendFriendPendingRequest");

            // Error handling
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.TIMEOUT)
            {
                Root.TimeoutAlert(false, isTimeoutHandled: obj.TimeoutHandled);
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Failure)
            {
                if (obj.SubStatus == FriendRequestStatus.TooManyFriends)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.error_friends_too_many_friends", "menu.error_friend_request_title");
                }
                else
                {
                    Root.UnknownAlert();
                }
            }
            else
            {
                RefreshData();
            }
        }

        /// <summary>
        /// Cancels a friend request this player sent. CancelSentRequestCallback ends
        /// "CancelSentFriendRequest".
        /// </summary>
        private void CancelSentRequest(string id)
        {
            Root.GetControl<Throbber>().TransactionBegin("CancelSentFriendRequest");
            _socialBridge.CancelSentRequest(id, CancelSentRequestCallback);
        }

        private void CancelSentRequestCallback(GameSocialComponent.SocialRequestResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("CancelSentFriendRequest");

            // Error handling
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.TIMEOUT)
            {
                Root.TimeoutAlert(false, isTimeoutHandled: obj.TimeoutHandled);
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Failure)
            {
                Root.UnknownAlert();
            }
            else
            {
                RefreshData();
            }
        }

        /// <summary>
        /// If a request to this id is already pending, an alert is shown and nothing is sent, so no
        /// throbber or notification suspension is started.
        /// </summary>
        private void SendRequest(string id)
        {
            if (_socialBridge.HasAnyPendingRequest(id))
            {
                Root.GetControl<GenericAlert>().Alert("menu.error_friends_players_already_pending", "menu.error_friend_request_title");
                return;
            }

            // Keep requestId info in cache
            LastRequestId = id;

            // Notifications are suspended under the key "SendFriendRequest". onPopupCloseHandler
            // resumes them on every path through SendRequestCallback: at once on errors, and when
            // the confirmation popup closes on success. The menu's Name is passed as the third
            // argument.
            Root.GetBridge<Bridges.NotificationBridge.NotificationBridge>().SuspendNotifications("SendFriendRequest");
            Root.GetControl<Throbber>().TransactionBegin("SendFriendRequest");
            _socialBridge.SendFriendRequest(id, SendRequestCallback, Name);
        }

        /// <summary>
        /// Every status other than SUCCESS removes LastRequestId from the bridge's sent requests
        /// and resumes notifications before alerting or refreshing. SUCCESS also clears the
        /// searched friend before RefreshData.
        /// </summary>
        private void SendRequestCallback(GameSocialComponent.SocialRequestResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("SendFriendRequest");

            // Error handling
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.TIMEOUT)
            {
                _socialBridge.RemoveSentFriendRequestId(LastRequestId);
                onPopupCloseHandler(null, null);

                Root.TimeoutAlert(false, isTimeoutHandled: obj.TimeoutHandled);
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Failure)
            {
                _socialBridge.RemoveSentFriendRequestId(LastRequestId);
                onPopupCloseHandler(null, null);

                if (obj.SubStatus == FriendRequestStatus.Conflict)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.error_friends_request_already_sent", "menu.error_friend_request_title");
                }
                else if (obj.SubStatus == FriendRequestStatus.TooManyFriends)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.error_friends_too_many_friends", "menu.error_friend_request_title");
                }
                else
                {
                    Root.UnknownAlert();
                }
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.SUCCESS)
            {
                Root.GetControl<GenericAlert>().Alert("menu.social_friend_request_sent_body", "menu.social_friend_request_sent_title", "menu.common_btn_ok", "menu.common_btn_cancel", onPopupCloseHandler);
                Root.GetBridge<SocialBridge>().SearchedFriendFedId = null;
                // Only refresh after the results
                RefreshData();
            }
            else
            {
                _socialBridge.RemoveSentFriendRequestId(LastRequestId);
                onPopupCloseHandler(null, null);

                Root.GetBridge<SocialBridge>().SearchedFriendFedId = null;
                RefreshData();
            }
        }

        /// <summary>
        /// Both arguments are ignored, so it can be called directly with nulls or used as a popup
        /// callback.
        /// </summary>
        private void onPopupCloseHandler(object sender, PopUpAnswer args)
        {
            Root.GetBridge<Bridges.NotificationBridge.NotificationBridge>().ResumeNotifications("SendFriendRequest");
        }

        /// <summary>
        /// GiftCallback ends "SendFriendGift" and refreshes only on success.
        /// </summary>
        private void SendGift(string id)
        {
            Root.GetControl<Throbber>().TransactionBegin("SendFriendGift");
            _socialBridge.SendGift(id, GiftCallback);
        }

        private void GiftCallback(GameSocialComponent.SendGiftResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("SendFriendGift");

            // Error handling
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.TIMEOUT)
            {
                Root.TimeoutAlert(false, isTimeoutHandled: obj.TimeoutHandled);
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Failure)
            {
                Root.UnknownAlert();
            }
            else
            {
                RefreshData();
            }
        }

        /// <summary>
        /// RemoveFriendCallback ends "RemoveFriend" and refreshes only on success.
        /// </summary>
        private void RemoveFriend(string id)
        {
            Root.GetControl<Throbber>().TransactionBegin("RemoveFriend");
            _socialBridge.RemoveFriend(id, RemoveFriendCallback);
        }

        private void RemoveFriendCallback(GameSocialComponent.SocialRequestResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("RemoveFriend");

            // Error handling
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.TIMEOUT)
            {
                Root.TimeoutAlert(false, isTimeoutHandled: obj.TimeoutHandled);
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Failure)
            {
                Root.UnknownAlert();
            }
            else
            {
                RefreshData();
            }
        }

        /// <summary>
        /// Validation is the first of two steps. On success, the returned recruiter credential and
        /// name are confirmed, and the "Recruit" transaction is left open for
        /// ConfirmRecruitmentCodeCallback to end.
        /// </summary>
        private void ValidateRecruitmentCodeCallback(GameSocialComponent.ValidateRecruitmentCodeResponse obj)
        {
            if (Root == null || _socialBridge == null)
            {
                return;
            }

            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.SUCCESS)
            {
                _socialBridge.SocialComponent?.ConfirmRecruitment(obj.credentialRecruiter, obj.recruiterName, ConfirmRecruitmentCodeCallback);
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Failure)
            {
                // Each known error code maps to its own alert. LOW_LEVEL reuses level 10, the same
                // threshold OnFocusIn uses to reveal a player's own code. An unlisted code shows
                // no alert, but the transaction still ends.
                switch (obj.errCode)
                {
                    case GameSocialComponent.ValidateRecruitmentCodeResponse.ERROR_CODE.CODE_NOT_EXIST:
                        Root.GetControl<GenericAlert>().Alert("china.recruitment_validate_fail_notexist", "china.recruitment_validate_fail_title");
                        break;
                    case GameSocialComponent.ValidateRecruitmentCodeResponse.ERROR_CODE.FAILED_SELF_CODE:
                        Root.GetControl<GenericAlert>().Alert("china.recruitment_validate_fail_selfcode", "china.recruitment_validate_fail_title");
                        break;
                    case GameSocialComponent.ValidateRecruitmentCodeResponse.ERROR_CODE.VALIDATED:
                        Root.GetControl<GenericAlert>().Alert("china.recruitment_validate_fail_codealreadyvalidated", "china.recruitment_validate_fail_title");
                        break;
                    case GameSocialComponent.ValidateRecruitmentCodeResponse.ERROR_CODE.OTHER:
                        Root.GetControl<GenericAlert>().Alert("china.recruitment_validate_success_fail", "china.recruitment_validate_fail_title");
                        break;
                    case GameSocialComponent.ValidateRecruitmentCodeResponse.ERROR_CODE.LOW_LEVEL:
                        Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("china.recruitment_validate_fail_recruiter_low_level", 10), "china.recruitment_validate_fail_title");
                        break;
                }

                Root.GetControl<Throbber>().TransactionEnd("Recruit");
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.TIMEOUT)
            {
                Root.TimeoutAlert(false, isTimeoutHandled: obj.TimeoutHandled);
                Root.GetControl<Throbber>().TransactionEnd("Recruit");
            }
        }

        /// <summary>
        /// Success hides the code input so the player cannot recruit again from this screen and
        /// offers a jump to the inbox. Whatever the status, the "Recruit" transaction ends once
        /// Root is present.
        /// </summary>
        private void ConfirmRecruitmentCodeCallback(UserInterfaceRequestResponse obj)
        {
            // This may happen if the menu has been destroyed and we get a refresh callback
            if (Root == null)
            {
                return;
            }

            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.SUCCESS)
            {
                mc_recruitHolder.Visible = false;

                // Open inbox popup upon clicking "Yes"
                Root.GetControl<GenericAlert>().Alert(
                    "china.recruitment_validate_success_body",
                    "china.recruitment_validate_success_title",
                    "menu.main_btn_inbox",
                    "menu.common_btn_cancel",
                    RecruitementGotoInboxConfirm,
                    true);
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Failure)
            {
                Root.GetControl<GenericAlert>().Alert("china.recruitment_validate_fail_unknown", "china.recruitment_validate_fail_title");
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.TIMEOUT)
            {
                Root.TimeoutAlert(false, isTimeoutHandled: obj.TimeoutHandled);
            }

            Root.GetControl<Throbber>().TransactionEnd("Recruit");
        }

        /// <summary>
        /// Only the Confirm action opens the Inbox. Any other answer just closes the alert.
        /// </summary>
        private void RecruitementGotoInboxConfirm(object sender, PopUpAnswer args)
        {
            if (args.Action == PopUpAnswer.PopUpAction.Confirm)
            {
                MenuStack.Push(typeof(Inbox.Inbox));
            }
        }

        /// <summary>
        /// TIMEOUT returns early without refreshing. A NotFound failure shows the empty-search
        /// alert. On success, the first suggested friend's FedId is stored on the bridge and the
        /// tab is rebuilt to show it.
        /// </summary>
        private void SearchFriendCallback(GameSocialComponent.SuggestedFriendListResponse obj)
        {
            Root.GetControl<Throbber>().TransactionEnd("SearchFriend");

            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.TIMEOUT)
            {
                Root.TimeoutAlert(false, isTimeoutHandled: obj.TimeoutHandled);
                return;
            }
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Failure)
            {
                if (obj.SubStatus == FriendRequestStatus.NotFound)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.social_empty_searched_friends", "menu.social_addfriend_error_search_empty_title");
                }
                else
                {
                    Root.UnknownAlert();
                }
            }
            else
            {
                _socialBridge.SearchedFriendFedId = obj.SuggestedFriends?.FirstOrDefault().FedId;

                tf_desc.StringID = "menu.social_search_results";

                RefreshData();
            }
        }

        /// <summary>
        /// A non-zero level is forwarded to the base implementation with level − 1, undoing the
        /// packing done in bas one step at a time. At level 0 each token assigns its field through
        /// a cast, so a value of the wrong type throws InvalidCastException. A null for token 43
        /// throws on unboxing, and an unknown token throws FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }

            switch (token)
            {
                case 1:
                    LastRequestId = (string)value;
                    break;
                case 2:
                    _param = (SocialMenuParam)value;
                    break;
                case 3:
                    _captchaResult = (CaptchaPopUpParam)value;
                    break;
                case 4:
                    _socialBridge = (SocialBridge)value;
                    break;
                case 5:
                    _guildComponent = (GameClanComponent)value;
                    break;
                case 6:
                    SocialList = (List<SocialItemVO>)value;
                    break;
                case 7:
                    _tabs = (List<SocialCategory>)value;
                    break;
                case 8:
                    _recruiteeRewards = (List<RewardVO>)value;
                    break;
                case 9:
                    _recruiterRewards = (List<RewardVO>)value;
                    break;
                case 10:
                    mc_searchBg = (Sprite)value;
                    break;
                case 11:
                    mc_searchLabel = (Sprite)value;
                    break;
                case 12:
                    tf_inputLabel = (TextBase)value;
                    break;
                case 13:
                    tf_input = (TextBase)value;
                    break;
                case 14:
                    mc_inputHitzone = (Sprite)value;
                    break;
                case 15:
                    btn_search = (SimpleButton)value;
                    break;
                case 16:
                    tf_desc = (TextBase)value;
                    break;
                case 17:
                    mc_separator = (AssetBase)value;
                    break;
                case 18:
                    tf_emptyList = (TextBase)value;
                    break;
                case 19:
                    list_socialItems = (ScrollableListBase)value;
                    break;
                case 20:
                    list_tabs = (ScrollableListBase)value;
                    break;
                case 21:
                    btn_manage = (SimpleButton)value;
                    break;
                case 22:
                    mc_nearMeHolder = (Sprite)value;
                    break;
                case 23:
                    tf_nearMeProximityDesc = (TextBase)value;
                    break;
                case 24:
                    btn_nearMeHelp = (SimpleButton)value;
                    break;
                case 25:
                    list_nearMeProximities = (ListBase)value;
                    break;
                case 26:
                    mc_recruitmentHolder = (Sprite)value;
                    break;
                case 27:
                    tf_socialCodeLabel = (TextBase)value;
                    break;
                case 28:
                    tf_socialCodeValue = (TextBase)value;
                    break;
                case 29:
                    tf_socialCodeDesc = (TextBase)value;
                    break;
                case 30:
                    tf_recruitRewardLabel = (TextBase)value;
                    break;
                case 31:
                    tf_recruiterRewardLabel = (TextBase)value;
                    break;
                case 32:
                    tf_socialCodeInputLabel = (TextBase)value;
                    break;
                case 33:
                    list_recruiteeReward = (ScrollableListBase)value;
                    break;
                case 34:
                    list_recruiterReward = (ScrollableListBase)value;
                    break;
                case 35:
                    mc_recruitHolder = (Sprite)value;
                    break;
                case 36:
                    tf_socialCodeInput = (TextBase)value;
                    break;
                case 37:
                    mc_socialCodeInputHitzone = (Sprite)value;
                    break;
                case 38:
                    btn_recruit = (SimpleButton)value;
                    break;
                case 39:
                    btn_social = (SimpleButton)value;
                    break;
                case 40:
                    btn_socialCodeHelp = (SimpleButton)value;
                    break;
                case 41:
                    btn_copy = (ButtonBase)value;
                    break;
                case 42:
                    list_patronageItems = (ScrollableListBase)value;
                    break;
                case 43:
                    IsManagingFriends = (bool)value;
                    break;
                case 44:
                    CurrentGuildInfo = (SocialRequestObject)value;
                    break;
                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Uses the same level forwarding and token numbering as SetFastValue. Token 43 returns
        /// IsManagingFriends boxed as an object, and an unknown token throws FastAccessException.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }

            switch (token)
            {
                case 1:
                    return LastRequestId;
                case 2:
                    return _param;
                case 3:
                    return _captchaResult;
                case 4:
                    return _socialBridge;
                case 5:
                    return _guildComponent;
                case 6:
                    return SocialList;
                case 7:
                    return _tabs;
                case 8:
                    return _recruiteeRewards;
                case 9:
                    return _recruiterRewards;
                case 10:
                    return mc_searchBg;
                case 11:
                    return mc_searchLabel;
                case 12:
                    return tf_inputLabel;
                case 13:
                    return tf_input;
                case 14:
                    return mc_inputHitzone;
                case 15:
                    return btn_search;
                case 16:
                    return tf_desc;
                case 17:
                    return mc_separator;
                case 18:
                    return tf_emptyList;
                case 19:
                    return list_socialItems;
                case 20:
                    return list_tabs;
                case 21:
                    return btn_manage;
                case 22:
                    return mc_nearMeHolder;
                case 23:
                    return tf_nearMeProximityDesc;
                case 24:
                    return btn_nearMeHelp;
                case 25:
                    return list_nearMeProximities;
                case 26:
                    return mc_recruitmentHolder;
                case 27:
                    return tf_socialCodeLabel;
                case 28:
                    return tf_socialCodeValue;
                case 29:
                    return tf_socialCodeDesc;
                case 30:
                    return tf_recruitRewardLabel;
                case 31:
                    return tf_recruiterRewardLabel;
                case 32:
                    return tf_socialCodeInputLabel;
                case 33:
                    return list_recruiteeReward;
                case 34:
                    return list_recruiterReward;
                case 35:
                    return mc_recruitHolder;
                case 36:
                    return tf_socialCodeInput;
                case 37:
                    return mc_socialCodeInputHitzone;
                case 38:
                    return btn_recruit;
                case 39:
                    return btn_social;
                case 40:
                    return btn_socialCodeHelp;
                case 41:
                    return btn_copy;
                case 42:
                    return list_patronageItems;
                case 43:
                    return IsManagingFriends;
                case 44:
                    return CurrentGuildInfo;
                default:
                    throw new FastAccessException(token);
            }
        }
    }
}
