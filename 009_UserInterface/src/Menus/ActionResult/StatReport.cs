/*
 * A pop-up menu that shows a per-champion battle report table with damage, healing and buff
 * columns, an end time and a close button. Init builds the static layout once into mc_content.
 * OnPush keeps the ResultScreenParams passed with the push. While IsDataUpToDate is false,
 * OnFocusIn fetches the report from the gameplay bridge, computes the column maxima, sizes the
 * list and fills in the end time. The list then calls ReportItemDataHandler for each row it shows,
 * passing the row index that selects the champion entry. Close and row-data handlers are attached
 * only while the menu has focus.
 */
using Game;
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.Utils;

namespace UserInterface.Menus.ActionResult
{
    class StatReport : PopUpMenu
    {
        private ResultScreenParams _resultScreenArgs;
        /// <summary>
        /// Keyed by champion; its enumeration order defines the row order, since rows look entries
        /// up by position with ElementAt.
        /// </summary>
        private Dictionary<ChampionVO, BattleReportComponent.ChampionReport> BattleReport;
        /// <summary>
        /// Largest damage value found in the report, starting at 0 and only ever raised; every row
        /// receives it so its value can be shown relative to the top entry.
        /// </summary>
        private float maxDamage;
        /// <summary>
        /// Largest heal value, kept the same way as maxDamage and handed to every row.
        /// </summary>
        private float maxHeal;
        private Sprite mc_background;
        private BitmapBase mc_glow;
        private SimpleButton btn_close;
        private TextBase tf_title;
        private TextBase tf_endTime;
        private ScrollableListBase list_report;

        public StatReport() : base()
        {
            // The menu's display name and its view id get the same string.
            Name = ViewId = "menu_stat_report";
        }

        protected override void Init()
        {
            base.Init();
            // Dims everything behind the pop-up with a tinted blocker at 90% opacity.
            Colorize.Tint(mc_blocker, 0x1E2136);
            BlockerAlpha = 0.9f;

            mc_background = new Sprite();
            // The stretchable popup art is sized to 1840 by 1050 and placed at 107, 54 so it
            // frames the columns and list positioned below.
            mc_background.AddChild(new NineSliceBase(Assets.menuPopup.popup_strechable, 1840, 1050, 2));
            mc_background.Name = "mc_background";
            mc_background.X = 107;
            mc_background.Y = 54;
            mc_content.AddChild(mc_background);

            mc_glow = new BitmapBase(Assets.commonMisc.line_glow);
            mc_glow.Name = "mc_glow";
            mc_glow.X = 560;
            mc_glow.Y = 1012;
            mc_glow.ScaleX = 1;
            mc_glow.ScaleY = 1;
            Colorize.Tint(mc_glow, 0xC890CA);
            mc_glow.Alpha = 0.5f;
            mc_content.AddChild(mc_glow);

            tf_title = new TextBase();
            tf_title.Name =  "tf_title";
            tf_title.X = 532;
            tf_title.Y = 132;
            tf_title.Width = 1000;
            tf_title.TextColor = 0xEAECF6;
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.UseDefaultShadow = false;
            tf_title.Filters = TextColors.DeepPurpleShadowLarge;
            tf_title.IsUpperCase = true;
            tf_title.StringID = "menu.battle_report_title";
            mc_content.AddChild(tf_title);

            Sprite hSeparator1 = new Sprite
            {
                Name = "mc_Hseparator1",
                X = 111,
                Y = 501
            };
            // A black 1831 by 140 band at 15% opacity; the second band below uses the same size
            // 280 pixels lower.
            hSeparator1.Graphics.Clear();
            hSeparator1.Graphics.BeginFill(Color32.Black);
            hSeparator1.Graphics.DrawRect(0, 0, 1831, 140);
            hSeparator1.Graphics.EndFill();
            hSeparator1.Alpha = 0.15f;

            Sprite hSeparator2 = new Sprite
            {
                Name = "mc_Hseparator2",
                X = 111,
                Y = 781
            };
            hSeparator2.Graphics.Clear();
            hSeparator2.Graphics.BeginFill(Color32.Black);
            hSeparator2.Graphics.DrawRect(0, 0, 1831, 140);
            hSeparator2.Graphics.EndFill();
            hSeparator2.Alpha = 0.15f;


            //! Adding static titles to the report
            TextBase tf_damageTitle = new TextBase();
            // Column headers sit at y 293 with their x chosen to fall inside the column bounded by
            // the vertical separators further down.
            tf_damageTitle.Name = "tf_damageTitle";
            tf_damageTitle.X = 365;
            tf_damageTitle.Y = 293;
            tf_damageTitle.Width = 400;
            tf_damageTitle.TextColor = 0xEAECF6;
            tf_damageTitle.FontName = "BebasNeue";
            tf_damageTitle.FontSize = 50;
            tf_damageTitle.Filters = TextColors.DeepBlueShadowLarge;
            tf_damageTitle.IsUpperCase = true;
            tf_damageTitle.StringID = "menu.battle_report_damage";
            mc_content.AddChild(tf_damageTitle);

            // Reward glow art, scaled to 0.3 by 0.4, placed just behind each column title; the
            // heal and buff glows repeat this at x 850 and 1400.
            BitmapBase mc_damageSeparator = new BitmapBase(Assets.menuVictory.reward_glow);
            mc_damageSeparator.Name = "damageSeparator";
            mc_damageSeparator.ScaleX = 0.3f;
            mc_damageSeparator.ScaleY = 0.4f;
            mc_damageSeparator.X = 300;
            mc_damageSeparator.Y = 310;
            mc_content.AddChild(mc_damageSeparator);

            TextBase tf_healTitle = new TextBase();
            tf_healTitle.Name = "tf_healTitle";
            tf_healTitle.X = 910;
            tf_healTitle.Y = 293;
            tf_healTitle.Width = 400;
            tf_healTitle.TextColor = 0xEAECF6;
            tf_healTitle.FontName = "BebasNeue";
            tf_healTitle.FontSize = 50;
            tf_healTitle.Filters = TextColors.DeepBlueShadowLarge;
            tf_healTitle.IsUpperCase = true;
            tf_healTitle.StringID = "menu.battle_report_healing";
            mc_content.AddChild(tf_healTitle);

            BitmapBase mc_healSeparator = new BitmapBase(Assets.menuVictory.reward_glow);
            mc_healSeparator.Name = "healSeparator";
            mc_healSeparator.ScaleX = 0.3f;
            mc_healSeparator.ScaleY = 0.4f;
            mc_healSeparator.X = 850;
            mc_healSeparator.Y = 310;
            mc_content.AddChild(mc_healSeparator);

            TextBase tf_buffTitle = new TextBase();
            tf_buffTitle.Name = "tf_buffTitle";
            tf_buffTitle.X = 1447;
            tf_buffTitle.Y = 293;
            tf_buffTitle.Width = 400;
            tf_buffTitle.TextColor = 0xEAECF6;
            tf_buffTitle.FontName = "BebasNeue";
            tf_buffTitle.FontSize = 50;
            tf_buffTitle.Filters = TextColors.DeepBlueShadowLarge;
            tf_buffTitle.IsUpperCase = true;
            tf_buffTitle.StringID = "menu.battle_report_buffs";
            mc_content.AddChild(tf_buffTitle);

            BitmapBase mc_buffSeparator = new BitmapBase(Assets.menuVictory.reward_glow);
            mc_buffSeparator.Name = "buffSeparator";
            mc_buffSeparator.ScaleX = 0.3f;
            mc_buffSeparator.ScaleY = 0.4f;
            mc_buffSeparator.X = 1400;
            mc_buffSeparator.Y = 310;
            mc_content.AddChild(mc_buffSeparator);

            //! Adding separators
            BitmapBase mc_verticalSeparator1 = new BitmapBase(Assets.menuBattleReport.battleReport_separator_vertical);
            // Three vertical separators at x 290, 822 and 1361 split the table into a name area
            // and the damage, heal and buff columns.
            mc_verticalSeparator1.Name = "verticalSeparator1";
            mc_verticalSeparator1.X = 290;
            mc_verticalSeparator1.Y = 280;
            mc_content.AddChild(mc_verticalSeparator1);

            BitmapBase mc_verticalSeparator2 = new BitmapBase(Assets.menuBattleReport.battleReport_separator_vertical);
            mc_verticalSeparator2.Name = "verticalSeparator2";
            mc_verticalSeparator2.X = 822;
            mc_verticalSeparator2.Y = 280;
            mc_content.AddChild(mc_verticalSeparator2);

            BitmapBase mc_verticalSeparator3 = new BitmapBase(Assets.menuBattleReport.battleReport_separator_vertical);
            mc_verticalSeparator3.Name = "verticalSeparator3";
            mc_verticalSeparator3.X = 1361;
            mc_verticalSeparator3.Y = 280;
            mc_content.AddChild(mc_verticalSeparator3);

            //! Adding the list for the report
            list_report = new ScrollableListBase(
                        ListStrategies.ELS_VERTICAL,
                        typeof(StatReportListItem),
                        new Rectangle(0, 0, 2048, 800),
                        new Rectangle(0, 0, 2048, 715),
                        1.0f,
                        1,
                        10.0f, 0.0f, false, 0.1f, 0.1f, 0.75f, 20
                    );
            // The list above lays rows out vertically using StatReportListItem as the row type. It
            // starts locked and not scrollable; OnFocusIn unlocks it only when the report has more
            // than five entries.
            list_report.Name = "list_report";
            list_report.X = 142;
            list_report.Y = 367;
            list_report.IsLocked = true;
            list_report.IsScrollable = false;
            mc_content.AddChild(list_report);

            //! Adding end time to the menu
            tf_endTime = new TextBase();
            // Stays empty until OnFocusIn finds a usable end time.
            tf_endTime.Name = "tf_timer";
            tf_endTime.Width = 200;
            tf_endTime.X = 1585;
            tf_endTime.Y = 145;
            tf_endTime.FontName = "BebasNeue";
            tf_endTime.FontSize = 50;
            tf_endTime.TextColor = 0xEAECF6;
            tf_endTime.Align = TextFormatAlign.Center;
            tf_endTime.Filters = TextColors.LightBlueShadow;
            tf_endTime.MouseEnabled = false;
            mc_content.AddChild(tf_endTime);

            //! Adding close button to the menu
            btn_close = new SimpleButton(Assets.commonButton.button_close);
            btn_close.Name = "btn_close";
            btn_close.X = 1813;
            btn_close.Y = 90;
            // The button plays no touch sound of its own; CloseBtnTouchEndHandler plays the back
            // sound instead.
            btn_close.SfxTouchEnd = null;
            mc_content.AddChild(btn_close);
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            // Attached on focus and detached in UnregisterFocusedListeners, so each focus cycle
            // holds exactly one subscription per event.
            btn_close.TouchEnd += CloseBtnTouchEndHandler;
            list_report.ItemData += ReportItemDataHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_close.TouchEnd -= CloseBtnTouchEndHandler;
            list_report.ItemData -= ReportItemDataHandler;
        }

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // Only a ResultScreenParams is kept; any other or null Param leaves the earlier value,
            // which is null before the first such push.
            if (e.Param != null && e.Param is ResultScreenParams)
            {
                _resultScreenArgs = e.Param as ResultScreenParams;
            }
        }

        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // The report is read and the list sized only while the flag is false; once set, later
            // focus events skip the whole refresh.
            if (!IsDataUpToDate)
            {
                BattleReport = Root.GetBridge<GameplayBridge>().GetBattleReport();
                foreach (KeyValuePair<ChampionVO, BattleReportComponent.ChampionReport> pair in BattleReport)
                {
                    // Running maxima over all champions. For damages 120, 300 and 80 the value
                    // goes 120, 300, 300, so maxDamage ends at 300; healing is tracked the same
                    // way.
                    maxDamage = maxDamage > pair.Value.Damage ? maxDamage : pair.Value.Damage;
                    maxHeal = maxHeal > pair.Value.Heal ? maxHeal : pair.Value.Heal;
                }
                // populate to list
                list_report.ItemCount = BattleReport.Count;
                // With more than five rows the list is unlocked, made scrollable and masked to a
                // 2020 by 729 area offset by -30, -15, so rows beyond the visible area are
                // clipped. Five or fewer rows leave it locked and unmasked.
                if (BattleReport.Count > 5)
                {
                    list_report.IsLocked = false;
                    list_report.IsScrollable = true;
                    list_report.AddMask(new Rectangle(-30, -15, 2020, 729));
                }
                // The end time is shown only when it is set and differs from a default Time; its
                // milliseconds are formatted as text, otherwise the field stays blank.
                if (_resultScreenArgs?.EndTime != null && _resultScreenArgs.EndTime != new Time())
                    tf_endTime.Text = TextUtilities.FormatTime(_resultScreenArgs.EndTime.Milliseconds);

                IsDataUpToDate = true;
            }
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
        }

        private void ReportItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // Rows that are not StatReportListItem are ignored.
            StatReportListItem displayItem = e.DisplayItem as StatReportListItem;

            if (displayItem == null)
                return;

            displayItem.Name = "item_" + e.ItemIndex;
            // Alternate rows get a background: indices 1, 3, 5 show it, while 0, 2, 4 do not.
            displayItem.ShowBackground = e.ItemIndex % 2 == 1;
            displayItem.MaxDamage = maxDamage;
            displayItem.MaxHeal = maxHeal;
            // ElementAt walks the dictionary from the start on each call, so row n maps to the
            // n-th entry in the same enumeration order used when computing the maxima.
            displayItem.ChampionVO = BattleReport.ElementAt(e.ItemIndex).Key;
            displayItem.ChampionReport = BattleReport.ElementAt(e.ItemIndex).Value;

            // In Moba levels the row also shows a player name, taken from the global multiplayer
            // component.
            if (GameplayBridge.LevelType == LevelType.Moba) {
                MultiplayerBridge multiplayerBridge = Root?.GetBridge<MultiplayerBridge>();
                MultiplayerComponent multiplayerComponent = Stage.World.GetGlobalComponent<MultiplayerComponent>();
                // The name is set only when the bridge, the component and its player collection
                // all exist; otherwise the row keeps whatever PlayerName it already had.
                if (multiplayerBridge != null && multiplayerComponent != null && multiplayerComponent.Players != null) {
                    // The row index is used directly as an index into the player list, pairing the
                    // n-th report entry with the n-th player; the list is rebuilt from Players for
                    // every row.
                    PlayerComponent playerComponent = multiplayerComponent.Players.ToList()[e.ItemIndex];
                    displayItem.PlayerName = LocalizationManager.ApplyFontAsLengthEncode(playerComponent.PlayerDisplayName);
                }
            }
        }

        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Plays the back sound, then pops this menu off the stack.
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_back");
            MenuStack.Pop();
        }

        public override void OnBackKeyPress()
        {
            // The back key closes the menu the same way as the close button; the handler does not
            // read its arguments, so null is passed for both.
            CloseBtnTouchEndHandler(null, null);
        }
    }
}
