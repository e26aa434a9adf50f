/*
 * Fills a secondary "extra" display root with match details: element icons for the opponent and
 * the recommended team, enlarged skill descriptions with copies of the live HUD skill buttons, a
 * mirrored champion portrait, and the player's profile popup. ShowExtraSkillDetail reads the
 * current HUD buttons, rebuilds panels on mExtraRoot's menu layer and then starts icon loading.
 * CharacterNullChecker and UpdateBRChecker trigger these rebuilds. The first does so once, when
 * the player character appears. The second sends a profile request whenever battle rating, XP or
 * level differs from its cached values. ShowExtraProfilePopUp pushes the popup and hides its
 * editing controls. RefreshExtraProfilePopUp patches the server reply with local name, clan and
 * guild war data before handing it to the popup.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CampaignMap;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.Social;
using UserInterface.Menus;
using UserInterface.Menus.ChampionsMenu;
using UserInterface.Menus.HUD;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Bridges.Tutorial;
using UserInterface.Bridges.Crafting;
using UserInterface.Bridges.Shop;
using Ixtarex.Engine;

namespace UserInterface.Managers
{
    public partial class RootManager : MovieClip, IFastAccess
    {
        /// <summary>
        /// The four static properties below carry the Debug attribute under "Menu". Because they
        /// are static, each value is shared by every RootManager instance rather than held per
        /// root.
        /// </summary>
        [Debug("Menu")]
        public static bool ShowHUDInterface { get; set; } = true;

        [Debug("Menu")]
        public static bool ShowBossHealthBar { get; set; } = true;

        [Debug("Menu")]
        public static bool ProducerCaptureDisplay { get; set; } = false;
        [Debug("Menu")]
        public static bool VideoCaptureDisplay { get; set; } = false;

        /// <summary>
        /// Adds element icons to the opponent and team holders, based on the opponent loadout. It
        /// never removes existing children, and it shifts the opponent holder relative to its
        /// current X, so it expects empty holders at their base position.
        /// </summary>
        void ShowExtraElementIcons(List<ChampionVO> opponentLoadout)
        {

            // One variable is reused for every icon created below, including inside the ForEach
            // lambdas, which capture it.
            ElementIcon mc_championElement;
            // The tutorial case needs a running tutorial, a profile with zero XP and an empty
            // opponent loadout. The first GetBridge result is null-checked before
            // IsTutorialRunning is read.
            if (GetBridge<TutorialBridge>() != null && GetBridge<TutorialBridge>().IsTutorialRunning && Profile.XP == 0 && opponentLoadout.Count == 0)
            {

                //Harcoding to tween with the tutorial boss name and element Icons
                mc_championElement = new ElementIcon();
                // Every icon in this method gets the same name, "mc_element", so the names do not
                // tell icons apart.
                mc_championElement.Name = "mc_element";
                mc_championElement.Element = Element.Boss;
                // Half scale is used for every icon in this method. X of 0 puts this single icon
                // at the holder's origin, with no centring shift.
                mc_championElement.ScaleX = 0.5f;
                mc_championElement.ScaleY = 0.5f;
                mc_championElement.X = 0;
                mc_opponentElementHolder.AddChild(mc_championElement);


                // In the tutorial the team side shows one Neutral icon, mirroring the single Boss
                // icon on the opponent side.
                mc_championElement = new ElementIcon();
                mc_championElement.Name = "mc_element";
                mc_championElement.Element = Element.Neutral;
                mc_championElement.ScaleX = 0.5f;
                mc_championElement.ScaleY = 0.5f;
                mc_championElement.X = 0;
                mc_teamElementHolder.AddChild(mc_championElement);

                // Both labels are forced visible here because the tutorial always shows exactly
                // one icon per side.
                tf_opponentElementLabel.Visible = true;
                tf_teamElementLabel.Visible = true;
            }

            else
            {
                // PVP and TrainingRoom hide both labels and both holders, then return before any
                // bridge lookup. This is the only place the holders are hidden, so the other paths
                // leave their visibility as it was.
                if (UserInterface.Bridges.Gameplay.GameplayBridge.LevelType == Game.LevelType.PVP ||
                UserInterface.Bridges.Gameplay.GameplayBridge.LevelType == Game.LevelType.TrainingRoom)
                {
                    tf_opponentElementLabel.Visible = false;
                    tf_teamElementLabel.Visible = false;
                    mc_teamElementHolder.Visible = false;
                    mc_opponentElementHolder.Visible = false;
                    return;
                }
                // The loadout is first reduced to its distinct elements. The recommended team
                // elements are then derived from that reduced list, not from the full loadout.
                var mb = GetBridge<MissionBridge>();
                var opponentElements = mb.GetUniqueElements(opponentLoadout);
                // cnt is captured by both ForEach lambdas and goes up once per icon, so icon k
                // sits at X = k * 55.
                var cnt = 0;
                // Icons are drawn only for fewer than three distinct opponent elements; three or
                // more hides both labels and adds nothing. With zero elements the opponent label
                // is hidden, but a team recommendation is still requested.
                if (opponentElements.Count < 3)
                {
                    tf_opponentElementLabel.Visible = opponentElements.Count > 0;
                    opponentElements.ForEach(element =>
                    {
                        mc_championElement = new ElementIcon();
                        mc_championElement.Name = "mc_element";
                        mc_championElement.Element = element;
                        mc_championElement.ScaleX = 0.5f;
                        mc_championElement.ScaleY = 0.5f;
                        // Icons are spaced 55 units apart: the first at 0, the second at 55.
                        mc_championElement.X = cnt * 55.0f;
                        mc_opponentElementHolder.AddChild(mc_championElement);
                        ++cnt;
                    });

                    //center align elements
                    if (opponentElements.Count > 1)
                    {
                        // Centres the row by moving the holder left by half its span. Only one or
                        // two elements reach this branch, so the shift is always 55 * (2 - 1) / 2
                        // = 27.5 when applied.
                        mc_opponentElementHolder.X -= 55.0f * (cnt - 1) / 2.0f;
                    }

                    // cnt is reset so that team icons start again at X 0. The team row gets no
                    // centring shift.
                    var teamElements = mb.GetRecommendedElements(opponentElements);
                    cnt = 0;
                    // The short-circuit && reads teamElements[0] only after the Count check. A
                    // leading Element.None hides the label and suppresses every team icon.
                    tf_teamElementLabel.Visible = teamElements.Count > 0 && teamElements[0] != Element.None;
                    if (tf_teamElementLabel.Visible)
                    {
                        teamElements.ForEach(element =>
                        {
                            mc_championElement = new ElementIcon();
                            mc_championElement.Name = "mc_element";
                            mc_championElement.Element = element;
                            mc_championElement.ScaleX = 0.5f;
                            mc_championElement.ScaleY = 0.5f;
                            mc_championElement.X = cnt * 55.0f;
                            mc_teamElementHolder.AddChild(mc_championElement);
                            ++cnt;
                        });
                    }
                }
                else
                {
                    tf_opponentElementLabel.Visible = false;
                    tf_teamElementLabel.Visible = false;
                }

            }
        }
        /// <summary>
        /// For each slot, finds the matching HUD button and first removes whatever an earlier call
        /// added for that slot. If the button exists and is visible, it then builds a detail panel,
        /// an optional scrolling description and a fake button on mExtraRoot's menu layer.
        /// </summary>
        void ShowExtraSkillDetail()
        {
            // When no HUD menu is on the stack, this is null, every e below is null too, and each
            // slot is only cleared.
            Sprite mc_new_inputsHolder = (MenuStack.GetMenuByType<HUD>()?.GetChildByName("mc_inputsHolder") as Sprite);
            // Takes the first active main-character HUD component, which supplies skill levels and
            // skill constants for the panels.
            MainCharacterHudInterfaceComponent mc = Stage.World.EnumerateActiveComponents<MainCharacterHudInterfaceComponent>().FirstOrDefault();

            for (int j = 0; j < mc_extraSkillDetail.Length; j++)
            {
                string sprite_btn_name = "";
                // Slot 0 maps to btn_attack and slot j to "btn_skill" + j; for example, j = 2
                // gives "btn_skill2".
                if (j == 0)
                {
                    sprite_btn_name = "btn_attack";
                }
                else
                {
                    sprite_btn_name = "btn_skill" + j;
                }
                HUDSkillButton e = (mc_new_inputsHolder?.GetChildByName(sprite_btn_name) as HUDSkillButton);

                // Taking the earlier panel and its scroll off the layer before rebuilding keeps
                // repeated calls from stacking copies.
                if (mc_extraSkillDetail[j] != null)
                {
                    mExtraRoot?.layer_menus.RemoveChild(mc_extraSkillDetail[j]);
                    mExtraRoot?.layer_menus.RemoveChild(scroll_description[j]);
                }

                if (mc_fakeSkillButton[j] != null)
                {
                    mExtraRoot?.layer_menus.RemoveChild(mc_fakeSkillButton[j]);
                }

                if (e != null && e.Visible)
                {
                    // Each panel's X is 25 plus the separator's X times the slot; if
                    // mc_separatorV1.X were 510, slot 2 would sit at 1045. Y is fixed at 700.
                    mc_extraSkillDetail[j] = new HUDSkillDetail(e.SkillData);
                    mc_extraSkillDetail[j].Name = "mc_extraSkillDetail_" + j;
                    mc_extraSkillDetail[j].MouseChildren = false;
                    mc_extraSkillDetail[j].MouseEnabled = false;
                    mc_extraSkillDetail[j].X = 25.0f + mc_separatorV1.X * j;
                    mc_extraSkillDetail[j].Y = 700.0f;
                    mc_extraSkillDetail[j].Level = mc.GetSkillLevel(e.SkillData.SkillID);

                    // Description sources are tried in this order. First a cached _skillDescMap
                    // entry; then ParseStringID with the skill constants, if the component returns
                    // a non-empty list; otherwise plain FromStringID. A null id is looked up as
                    // "".
                    if (_skillDescMap.ContainsKey(e.SkillData.DescriptionLocId ?? ""))
                    {
                        mc_extraSkillDetail[j].SkillDescription = _skillDescMap[e.SkillData.DescriptionLocId];
                    }
                    else
                    {
                        var s = mc.GetSkillConstants(e.SkillData.SkillID);
                        if (s != null && s.Count > 0)
                        {
                            mc_extraSkillDetail[j].SkillDescription = LocalizationManager.ParseStringID(e.SkillData.DescriptionLocId ?? "", s);
                        }
                        else
                        {
                            mc_extraSkillDetail[j].SkillDescription = LocalizationManager.FromStringID(e.SkillData.DescriptionLocId ?? "");
                        }
                    }

                    (mc_extraSkillDetail[j]?.GetChildByName("mc_background")).Visible = false;
                    // The background is hidden just above. Name and description fields are widened
                    // to 450 and justified, so the text fills the enlarged panel.
                    var tf_name = (mc_extraSkillDetail[j]?.GetChildByName("tf_name") as TextBase);
                    tf_name.Width = 450;
                    tf_name.Align = TextFormatAlign.JUSTIFY;

                    var tf_desc = (mc_extraSkillDetail[j]?.GetChildByName("tf_description") as TextBase);
                    tf_desc.Width = 450;
                    tf_desc.Height = 200;
                    tf_desc.Align = TextFormatAlign.JUSTIFY;

                    // When the laid-out text is taller than the 200-high field, the static field
                    // is hidden and replaced by an auto-scrolling list. Otherwise the field stays
                    // and the slot gets no scroll.
                    if (tf_desc.TextHeight > tf_desc.Height)
                    {
                        tf_desc.Visible = false;
                        // Splitting keeps empty entries, so the three trailing breaks become blank
                        // lines before the loop repeats: "a<br>b<br><br><br>" gives
                        // ["a","b","","",""].
                        tf_desc.Text += "<br><br><br>";
                        // The format copies the hidden field's font, size, colour and alignment so
                        // that the scrolled lines look the same. Leading 0 matches LineSpacing 0
                        // below.
                        var tf = new TextFormat();
                        tf.FontName = tf_desc.FontName;
                        tf.FontSize = tf_desc.FontSize;
                        tf.Color = tf_desc.TextColor;
                        tf.Align = tf_desc.Align;
                        tf.Valign = tf_desc.VAlign;
                        tf.Leading = 0;
                        // The clip zone is in layer coordinates: panel X + 10 and panel Y + field
                        // Y, with width 450 and height 350, which is taller than the 200-high
                        // static field. The same rectangle is passed as both areas of
                        // ListSettings.
                        var clipZone = new Rectangle(mc_extraSkillDetail[j].X + 10.0f, mc_extraSkillDetail[j].Y + tf_desc.Y, tf_desc.Width, 350);
                        var lm = new Ixtarex.Engine.UI.Controls.List.TopAlignedList();
                        var ls = new ListSettings(lm, typeof(TextBase), clipZone, clipZone);
                        scroll_description[j] = new ScrollTextBase(ls);
                        scroll_description[j].Name = "scroll_description" + j;
                        scroll_description[j].LineSpacing = 0;
                        scroll_description[j].ScrollTextFormat = tf;
                        scroll_description[j].PreventsTouchEndPropagation = false; //avoid controller to getting hijacked.
                        scroll_description[j].AddMask();
                        // Scrolls at speed 30 with 10 units between rows, and wraps back to the
                        // top because Looped is set.
                        scroll_description[j].AutoScrollSpeed = 30;
                        scroll_description[j].Setting.RowSpacing = 10;
                        scroll_description[j].Setting.Looped = true;
                        scroll_description[j].Lines = tf_desc.Text.Split(new string[] { "<br>" }, System.StringSplitOptions.None);
                        // The scroll is added before the panel at the next AddChild, so the panel
                        // is stacked above it on the layer.
                        mExtraRoot?.layer_menus.AddChild(scroll_description[j]);
                    }
                    else
                    {
                        // Null marks that this slot has no scrolling description.
                        scroll_description[j] = null;
                    }

                    mExtraRoot?.layer_menus.AddChild(mc_extraSkillDetail[j]);

                    // Only slots 0 to 3 get a name and X. Their X values step by 510 (260, 770,
                    // 1280, 1790), and all share Y 550 and scale 0.9.
                    mc_fakeSkillButton[j] = new HUDSkillButton(null);
                    if (j == 0)
                    {
                        mc_fakeSkillButton[j].Name = "fake_btn_attack";
                        mc_fakeSkillButton[j].X = 260;
                    }
                    else if (j == 1)
                    {
                        mc_fakeSkillButton[j].Name = "fake_btn_skill1";
                        mc_fakeSkillButton[j].X = 770;
                    }
                    else if (j == 2)
                    {
                        mc_fakeSkillButton[j].Name = "fake_btn_skill2";
                        mc_fakeSkillButton[j].X = 1280;
                    }
                    else if (j == 3)
                    {
                        mc_fakeSkillButton[j].Name = "fake_btn_skill3";
                        mc_fakeSkillButton[j].X = 1790;
                    }
                    mc_fakeSkillButton[j].Y = 550;
                    mc_fakeSkillButton[j].ScaleX = 0.9f;
                    mc_fakeSkillButton[j].ScaleY = 0.9f;
                    mc_fakeSkillButton[j].Visible = true;
                    // Icon and element are copied from the live button. The fake is shown tinted
                    // but not disabled.
                    mc_fakeSkillButton[j].SkillIcon = e.SkillIcon;
                    mc_fakeSkillButton[j].IsSkillDisabled = false;
                    mc_fakeSkillButton[j].IsSkillTinted = true;
                    mc_fakeSkillButton[j].SkillElement = e.SkillElement;
                    mExtraRoot?.layer_menus.AddChild(mc_fakeSkillButton[j]);

                }
                else
                {
                    // A null entry makes LoadSkillIconAsync skip this slot.
                    mc_fakeSkillButton[j] = null;
                }
            }

            /*For Loading Icons*/
            LoadSkillIconAsync();
        }

        /*Loads the icons for the skill buttons in the extra screen.*/
        private async void LoadSkillIconAsync()
        {

            // Each load is awaited before the next starts, so icons load one after another. Since
            // the method is async void, ShowExtraSkillDetail returns before any load finishes.
            for (int j = 0; j < mc_fakeSkillButton.Length; j++)
            {
                if (mc_fakeSkillButton[j] != null)
                {
                    await mc_fakeSkillButton[j].LoadSkillIcon();
                }
            }
        }



        /// <summary>
        /// Copies hero, element, alive state and game object from the given HUD portrait, then
        /// rebuilds the skill details. Does nothing if the extra portrait has not been created.
        /// </summary>
        public void UpdateExtraChampionPortrait(HUDChampionPortrait item)
        {
            if (mc_extraChampionPortrait == null)
                return;

            mc_extraChampionPortrait.HeroID = item.HeroID;
            mc_extraChampionPortrait.Element = item.Element;
            mc_extraChampionPortrait.IsAlive = item.IsAlive;
            mc_extraChampionPortrait.GameObject = item.GameObject;
            ShowExtraSkillDetail();

        }
        //Get Player profile Information of the additional player
        public void UpdateExtraPlayerProfile()
        {
            // A profile request is sent only while the twin view is connected and the extra root
            // exists. The reply is handled by RefreshExtraProfilePopUp, which refreshes the popup
            // in place.
            if (Ixtarex.Engine.GameApplication.IsTwinViewConnected && mExtraRoot != null)
            {
                Action<MatcherComponent.MatcherPlayerProfileItem> callback = RefreshExtraProfilePopUp;
                // FedId is cast to String for the request.
                GetBridge<PlayerProfileBridge>().GetPlayerProfileRequest((String)mExtraRoot.Profile.FedId, callback);
            }


        }
        //Checks for Player Character Nullity for getting more information
        public override void CharacterNullChecker(int extraScreenID)
        {
            // Matches the tutorial test in ShowExtraElementIcons, without the loadout part: work
            // proceeds unless a tutorial is running on a zero-XP profile.
            var tutorialRunning = GetBridge<TutorialBridge>() != null && GetBridge<TutorialBridge>().IsTutorialRunning;
            if (!tutorialRunning || Profile.XP != 0)
            {
                CharacterComponent cc = _hudComponent.GetPlayerCharacter();
                if (cc != null)
                {
                    // mCharnullcounter is a one-shot flag. Once a character is found it is
                    // cleared, so the portrait and skill details are filled only once until
                    // something sets it true again.
                    if (mCharnullcounter)
                    {
                        mCharnullcounter = false;

                        // Portrait fields come straight from the live character, with the alive
                        // state taken from its health component.
                        HealthComponent hc = cc.Health;

                        mc_extraChampionPortrait.HeroID = cc.HeroID;
                        mc_extraChampionPortrait.Element = cc.Element;
                        mc_extraChampionPortrait.IsAlive = hc.Alive;
                        mc_extraChampionPortrait.GameObject = cc.GameObject;
                        ShowExtraSkillDetail();
                    }
                }
            }
        }

        //Update Player BR
        public override void UpdateBRChecker(int extraScreenID)
        {
            // Each of the three values is checked against its cache separately, and each
            // difference sends its own request. For example, with BR unchanged, XP going from 100
            // to 150 and level from 3 to 4, one call sends two requests.
            int PlayerBR = Profile.GetPlayerProfileBattleRating();
            int PlayerEXP = Profile.XP;
            int PlayerLevel = Profile.GetPlayerLevel();

            // Using > or < is the same test as !=. Each cache is updated after its request, so a
            // later call with unchanged values sends nothing.
            if (mPlayerBR > PlayerBR || mPlayerBR < PlayerBR)
            {
                UpdateExtraPlayerProfile();
                mPlayerBR = PlayerBR;
            }

            if (mPlayerEXP > PlayerEXP || mPlayerEXP < PlayerEXP)
            {
                UpdateExtraPlayerProfile();
                mPlayerEXP = PlayerEXP;
            }


            if (mPlayerLevel > PlayerLevel || mPlayerLevel < PlayerLevel)
            {
                UpdateExtraPlayerProfile();
                mPlayerLevel = PlayerLevel;
            }

        }
        /// <summary>
        /// Pushes a PlayerProfilePopUp onto the extra root's menu stack with the response, guild
        /// war hidden and no group invite handler. It then strips and rearranges that popup for
        /// display on the extra screen.
        /// </summary>
        private void ShowExtraProfilePopUp(MatcherComponent.MatcherPlayerProfileItem response)
        {

            var parameters = new Dictionary<string, object>();
            parameters["Response"] = response;
            parameters["showGuildwar"] = false;
            parameters["onGroupInvite"] = null;
            mExtraRoot?.MenuStack.Push(typeof(PlayerProfilePopUp), parameters);

            // The popup is taken from the top of the stack and stored, so that
            // RefreshExtraProfilePopUp can later update the same instance.
            mProfilePopUp = mExtraRoot?.MenuStack.Top as PlayerProfilePopUp;

            var mc_content = mProfilePopUp;
            var mc_blocker = mc_content?.GetChildByName("mc_blocker") as Sprite;

            if (mc_blocker != null)
            {
                // Hiding the blocker, close and edit controls leaves a read-only view of the
                // profile.
                mc_blocker.Visible = false;
            }

            var mc_profileHolder = ((mc_content?.GetChildByName("mc_content") as Sprite)?.GetChildByName("mc_profileHolder") as Sprite);
            if (mc_profileHolder != null)
            {
                var btn_close = mc_profileHolder.GetChildByName("btn_close");
                if (btn_close != null)
                {
                    btn_close.Visible = false;
                }

                var btn_edit = mc_profileHolder.GetChildByName("btn_edit");
                if (btn_edit != null)
                {
                    btn_edit.Visible = false;
                }

                // Despite its name, this variable holds list_defenseTabs. The sprite named
                // "mc_listsHolder" is fetched below into mc_defenseHolder.
                var mc_listsHolder = mc_profileHolder.GetChildByName("list_defenseTabs") as ListBase;
                
                //reset to Default
                mc_listsHolder.SelectedIndex = 0;
                // Runs after the tab list has been reset to index 0.
                mProfilePopUp.SetExtraProfileTab();

                var mc_defenseHolder = mc_profileHolder.GetChildByName("mc_listsHolder") as Sprite;

                var list_arenaChampions = mc_defenseHolder.GetChildByName("list_arenaChampions") as ListBase;
                // The three champion lists share X 180 and scale 0.4, and are stacked 90 apart at
                // Y 515, 605 and 695.
                list_arenaChampions.X = 180f;
                list_arenaChampions.Y = 515f;
                list_arenaChampions.ScaleX = 0.4f;
                list_arenaChampions.ScaleY = 0.4f;

                var list_guildwar1Champions = mc_defenseHolder.GetChildByName("list_guildwar1Champions") as ListBase;
                list_guildwar1Champions.X = 180f;
                list_guildwar1Champions.Y = 605f;
                list_guildwar1Champions.ScaleX = 0.4f;
                list_guildwar1Champions.ScaleY = 0.4f;

                var list_guildwar2Champions = mc_defenseHolder.GetChildByName("list_guildwar2Champions") as ListBase;
                list_guildwar2Champions.X = 180f;
                list_guildwar2Champions.Y = 695f;
                list_guildwar2Champions.ScaleX = 0.4f;
                list_guildwar2Champions.ScaleY = 0.4f;

                var listMask = mc_profileHolder.GetChildByName("listMask") as Sprite;
                // The mask moves to Y 440, above the first list row.
                listMask.Y = 440f;


                // Here the empty-loadout text is only hidden, when any defense list has entries;
                // it is never made visible in this method.
                if (response.GuildwarDefenseList1.Count > 0 || response.GuildwarDefenseList2.Count > 0 || response.HeroesDefenseList.Count > 0)
                {
                    var tf_emptyLoadout = ((mc_content?.GetChildByName("mc_content") as Sprite)?.GetChildByName("mc_profileHolder") as Sprite)?.GetChildByName("tf_emptyLoadout");
                    if (tf_emptyLoadout != null)
                    {
                        tf_emptyLoadout.Visible = false;
                    }

                }
            }

            // Throbber visibility is restored from the stored value, and the profile area is made
            // visible last.
            layer_throbber.Visible = mThrobberVisibility;
            mProfilePopUpVisibility.Visible = true; //Makes the Screen Visible to add Clickable Perimeter
        }

        /// <summary>
        /// Updates the existing popup with a server reply, after patching that reply with local
        /// data.
        /// </summary>
        private void RefreshExtraProfilePopUp(MatcherComponent.MatcherPlayerProfileItem response)
        {

            if (mProfilePopUp == null)
            {
                // Falls back to the top of the extra menu stack when no popup has been stored.
                mProfilePopUp = mExtraRoot?.MenuStack.Top as PlayerProfilePopUp;
            }

            var mission = GetBridge<PlayerProfileBridge>();

            //Load name from player
            if (mission != null && !mission.GetPlayerName().Contains(response.PlayerName) && !mission.GetPlayerName().Contains(">" + response.PlayerName + "<"))
            {
                // Here mission is the PlayerProfileBridge. The reply's name is kept only if the
                // local name contains it: local "<b>Ann</b>" keeps reply "Ann", while reply "Bob"
                // becomes "<b>Ann</b>".
                response.PlayerName = mission.GetPlayerName();
            }


            // The clan is looked up for the local Profile.FedId, not for the reply's player.
            var cl = Stage.World.Clan.GetUserComponent<GameClanComponent>(Profile.FedId);
            if (cl != null)
            {

                if (!cl.HasClan)
                {
                    // With no clan, the id and info are cleared and the guild name text is set
                    // directly on the popup.
                    response.ClanId = string.Empty;
                    response.ClanInfo = null;

                    TextBase tf_guildname = ((((mProfilePopUp?.GetChildByName("mc_content") as Sprite)?.GetChildByName("mc_profileHolder") as Sprite)?.GetChildByName("tf_guildName")) as TextBase);
                    if (tf_guildname != null)
                    {
                        tf_guildname.Text = LocalizationManager.FromStringID("menu.playerprofile_no_guild");
                    }
                }
                else if (response.ClanInfo == null)
                {
                    // A reply without clan info gets the local clan's id and public info.
                    var lPublicClanInfo = new PublicClanInfo();
                    lPublicClanInfo = cl.Clan.GetPublicInfo();

                    response.ClanId = cl.Clan.Id;
                    response.ClanInfo = lPublicClanInfo;


                }
                else if (response.ClanInfo.Level != cl.Clan.GetClanLevel())
                {
                    // When clan info is already present, only its level is refreshed from the
                    // local clan.
                    response.ClanInfo.Level = cl.Clan.GetClanLevel();
                }
            }

            //guildwar defense loadout fix
            var playerProfileComponent = Stage?.World?.GetProfileComponent();
            if (playerProfileComponent != null)
            {

                // Each local guild war defense loadout is compared with the reply's list, first by
                // count and then by ChampionID in order. Any difference replaces the reply's list
                // entirely; for example, local [A,B] against reply [A,C] becomes dirty at j = 1.
                var defenseLoadout1 = playerProfileComponent.GetSimplifiedLoadoutHero(PlayerProfileComponent.GuildwarDefenseLoadoutName, false, false);
                var defenseLoadout2 = playerProfileComponent.GetSimplifiedLoadoutHero(PlayerProfileComponent.GuildwarDefenseLoadoutName2, false, false);

                var isDirty = defenseLoadout1.Count != response.GuildwarDefenseList1.Count;
                if (!isDirty)
                {
                    for (int j = 0; j < defenseLoadout1.Count; j++)
                    {
                        if (defenseLoadout1[j].ChampionID != response.GuildwarDefenseList1[j].ChampionID)
                        {
                            isDirty = true;
                            break;
                        }
                    }
                }
                if (isDirty)
                {
                    response.GuildwarDefenseList1 = defenseLoadout1;
                }

                // The second loadout goes through the same check. The same IDs in a different
                // order also count as dirty.
                isDirty = defenseLoadout2.Count != response.GuildwarDefenseList2.Count;
                if (!isDirty)
                {
                    for (int j = 0; j < defenseLoadout2.Count; j++)
                    {
                        if (defenseLoadout2[j].ChampionID != response.GuildwarDefenseList2[j].ChampionID)
                        {
                            isDirty = true;
                            break;
                        }
                    }
                }
                if (isDirty)
                {
                    response.GuildwarDefenseList2 = defenseLoadout2;
                }
            }

            // The patched response goes to the popup before the edit button and empty-loadout text
            // are adjusted.
            mProfilePopUp.ExtraScreenRefreshData(response);

            var mc_profileHolder = ((mProfilePopUp?.GetChildByName("mc_content") as Sprite)?.GetChildByName("mc_profileHolder") as Sprite);

            var btn_edit = mc_profileHolder.GetChildByName("btn_edit");
            if (btn_edit != null)
            {
                btn_edit.Visible = false;
            }
            // Unlike in ShowExtraProfilePopUp, this text is both hidden and shown here, depending
            // on whether any of the three defense lists has entries.
            var tf_emptyLoadout = mc_profileHolder.GetChildByName("tf_emptyLoadout");

            if (response.GuildwarDefenseList1.Count > 0 || response.GuildwarDefenseList2.Count > 0 || response.HeroesDefenseList.Count > 0)
            {
                if (tf_emptyLoadout != null)
                {
                    tf_emptyLoadout.Visible = false;
                }
            }
            else
            {
                if (tf_emptyLoadout != null)
                {
                    tf_emptyLoadout.Visible = true;
                }
            }
        }


    }
}
