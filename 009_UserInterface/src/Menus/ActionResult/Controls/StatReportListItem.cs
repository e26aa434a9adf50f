/*
 * Builds one row of a battle report: a dimmed 1800x127 backdrop, a scaled champion portrait with
 * an optional player name, damage and heal progress bars, and two horizontal lists of buffs and
 * debuffs. The row is filled by assigning ChampionReport, whose setter runs ShowReport. That
 * method divides by MaxDamage and MaxHeal, so those must be set first. It also hides the
 * player-name backdrop, so a name stays visible only if PlayerName is assigned after the report.
 * Buff and debuff entries are kept in fields so the list handlers can read them by index while the
 * lists build their items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using static Game.BattleReportComponent;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Utilities;
using Assets = UserInterface.Assets;


namespace UserInterface.Menus.ActionResult.Controls
{
    [Injected(FastAccessToken.INJECTED_TYPE_FULLNAME)]
    internal class StatReportListItem : Sprite
    {
        /****************************** PUBLIC DECLARATIONS ******************************/

        public ChampionVO ChampionVO
        {
            get { return Portrait.ChampionVO; }
            set { Portrait.ChampionVO = value; }
        }

        /// <summary>
        /// Assigning a report redraws the whole row at once; there is no separate refresh call.
        /// </summary>
        public ChampionReport ChampionReport
        {
            get { return _championReport; }
            set
            {
                _championReport = value;
                ShowReport();
            }
        }

        /// <summary>
        /// Scale references for the bars: damage is shown as a fraction of MaxDamage, e.g. 300
        /// damage with MaxDamage 1200 gives Percent 0.25. They are read only when ChampionReport is
        /// assigned, so changing them later has no effect until the report is set again.
        /// </summary>
        public float MaxDamage { get; set; }
        public float MaxHeal { get; set; }

        public bool ShowBackground
        {
            get { return mc_background.Visible; }
            set { mc_background.Visible = value; }
        }

        /// <summary>
        /// Write-only; setting it also reveals the name backdrop, which ShowReport hides again.
        /// </summary>
        public string PlayerName
        {
            set
            {
                tf_playerName.Text = value;
                mc_playerNameBg.Visible = true;
            }
        }

        /**************************** END PUBLIC DECLARATIONS ****************************/



        /****************************** PRIVATE DECLARATIONS ******************************/

        private ChampionReport _championReport;
        /// <summary>
        /// Filled by ShowReport and indexed by the ItemData handlers; both stay null until a report
        /// is set.
        /// </summary>
        private List<KeyValuePair<BuffData, Time>> buffList;
        private List<KeyValuePair<BuffData, Time>> debuffList;
        private ChampionPortraitItem Portrait;
        private ProgressBar cmp_damage;
        private ProgressBar cmp_heal;
        private ScrollableListBase list_buff;
        private ScrollableListBase list_debuff;
        private Sprite mc_background;
        private TextBase tf_playerName;
        private AssetBase mc_playerNameBg;

        /**************************** END PRIVATE DECLARATIONS ****************************/

        public StatReportListItem()
        {
            //-- background size: 1800x127 ==> transparent blackish container affecting the child items alpha
            mc_background = new Sprite();
            mc_background.Name = "mc_ScrollPaneMask";
            // Mouse input is turned off on the backdrop and its children so it takes no pointer
            // input itself.
            mc_background.MouseChildren = mc_background.MouseEnabled = false;

            Graphics g = mc_background.Graphics;
            g.BeginFill(0xFF000000);
            g.DrawRect(0, 0, 1800, 127);
            g.EndFill();

            // At 0.2 alpha the black fill reads as a faint dark band behind the row.
            mc_background.Alpha = .2f;
            AddChild(mc_background);

            //--  champion nick + portrait
            Portrait = new ChampionPortraitItem();
            Portrait.Name = "Portrait";
            Portrait.X = 78;
            Portrait.Y = 83;
            Portrait.ScaleX = Portrait.ScaleY = .65f;
            Portrait.SfxTouchEnd = null;

            AddChild(Portrait);

            mc_playerNameBg = new AssetBase(Assets.menuGuildwars.guildwars_guardian_skill_bg_locked);
            mc_playerNameBg.Name = "mc_playerNameBg";
            // Width is read from the portrait after its scale is set above, so the name strip
            // matches it.
            mc_playerNameBg.Width = Portrait.Width;
            mc_playerNameBg.Height = 40;
            mc_playerNameBg.Y = -20;
            mc_playerNameBg.Visible = false;
            AddChild(mc_playerNameBg);

            tf_playerName = new TextBase();
            tf_playerName.Name = "tf_playerName";
            tf_playerName.Width = Portrait.Width;
            AddChild(tf_playerName);


            //-- damage/heal 
            cmp_damage = new ProgressBar(Assets.menuBattleReport.battleReport_bar_empty, Assets.menuBattleReport.battleReport_bar_damage, 0);
            cmp_damage.Name = "cmp_damage";
            cmp_damage.X = 178;
            cmp_damage.Y = 68;
            cmp_damage.Alpha = .85f;
            cmp_damage.SetSize(471, 38);
            cmp_damage.TextfieldLabel.FontSize = 32;
            // A negative font size lifts the label one line height (32) above the bar rather than
            // over it.
            cmp_damage.TextfieldLabel.Y = -cmp_damage.TextfieldLabel.FontSize;
            cmp_damage.TextfieldLabel.UseDefaultShadow = false;
            AddChild(cmp_damage);

            cmp_heal = new ProgressBar(Assets.menuBattleReport.battleReport_bar_empty, Assets.menuBattleReport.battleReport_bar_heal, 0);
            cmp_heal.Name = "cmp_heal";
            cmp_heal.X = 716;
            cmp_heal.Y = 68;
            // Only the heal bar's background is faded, whereas the damage bar fades as a whole.
            cmp_heal.AssetBackground.Alpha = .85f;
            cmp_heal.SetSize(471, 38);
            cmp_heal.TextfieldLabel.FontSize = 32;
            cmp_heal.TextfieldLabel.Y = -cmp_heal.TextfieldLabel.FontSize;
            cmp_heal.TextfieldLabel.UseDefaultShadow = false;
            AddChild(cmp_heal);


            //-- buffs/debuffs
            Rectangle itemBounds = new Rectangle(-20, 0, 550, 100);
            // Room for five entries 102 wide, 510 in all.
            Rectangle listBounds = new Rectangle(0, 0, 102 * 5, 100);

            ListSettings settingsBuff = new ListSettings(
                new LeftAlignedList(),
                typeof(StatReportBufflistItem),
                itemBounds,
                listBounds,
                1,
                1,
                0.0f,
                0.0f,
                false,
                0.1f,
                0.1f,
                0.75f,
                20);

            list_buff = new ScrollableListBase(settingsBuff);
            list_buff.Name = "list_buff";
            list_buff.X = 1253;
            list_buff.Y = 10;
            
            // The mask matches itemBounds, clipping entries beyond 550 wide.
            list_buff.AddMask(new Rectangle(-20, 0, 550, 100));
            AddChild(list_buff);

            ListSettings settings = new ListSettings(
                new LeftAlignedList(),
                typeof(StatReportBufflistItem),
                itemBounds,
                listBounds,
                1,
                1,
                0.0f,
                0.0f,
                false,
                0.1f,
                0.1f,
                0.75f,
                20);

            // Uses a separate settings object with the same values as the buff list.
            list_debuff = new ScrollableListBase(settings);
            list_debuff.Name = "list_debuff";
            list_debuff.X = 1253;
            list_debuff.Y = 68;

            list_debuff.AddMask(new Rectangle(-20, 0, 550, 100));
            AddChild(list_debuff);
        }

        /// <summary>
        /// Fills the display item at e.ItemIndex from buffList; ShowReport attaches it only around
        /// its ItemCount assignment.
        /// </summary>
        private void buffCreateItemHandler(object sender, ListViewItemEventArgs e)
        {
            StatReportBufflistItem item = (StatReportBufflistItem)e.DisplayItem;

            item.BuffData = buffList[e.ItemIndex].Key;
            item.BuffTime = buffList[e.ItemIndex].Value;
        }

        private void debuffCreateItemHandler(object sender, ListViewItemEventArgs e)
        {
            StatReportBufflistItem item = (StatReportBufflistItem)e.DisplayItem;

            item.BuffData = debuffList[e.ItemIndex].Key;
            item.BuffTime = debuffList[e.ItemIndex].Value;
        }

        private void ShowReport()
        {
            // Reset on every report so a name from a previous fill does not linger.
            mc_playerNameBg.Visible = false;

            cmp_damage.Percent = ChampionReport.Damage / MaxDamage;
            cmp_damage.Label = TextUtilities.FormatNumber(ChampionReport.Damage);

            cmp_heal.Percent = ChampionReport.Heal / MaxHeal;
            cmp_heal.Label = TextUtilities.FormatNumber(ChampionReport.Heal);

            // An entry goes into each list whose type mask contains its type, so one entry can
            // land in both lists, one or neither.
            buffList = ChampionReport.Buffs.Where(x => BuffTypeExtensions.Buffs.HasFlag(x.Key.Type)).ToList();
            debuffList = ChampionReport.Buffs.Where(x => BuffTypeExtensions.Debuffs.HasFlag(x.Key.Type)).ToList();

            // Handlers are attached only while ItemCount is assigned and removed right after, so
            // repeated reports do not stack subscriptions; any ItemData raised during those
            // assignments reads the lists just built.
            list_buff.ItemData += buffCreateItemHandler;
            list_debuff.ItemData += debuffCreateItemHandler;

            list_buff.ItemCount = buffList.Count();
            list_debuff.ItemCount = debuffList.Count();

            list_buff.ItemData -= buffCreateItemHandler;
            list_debuff.ItemData -= debuffCreateItemHandler;

            // When one list is empty the other moves to Y 40, centering it in the row; with both
            // filled they sit at 10 and 68, the second level with the bars.
            list_buff.Y = list_debuff.ItemCount == 0 ? 40 : 10;
            list_debuff.Y = list_buff.ItemCount == 0 ? 40 : 68;
        }

        /// <summary>
        /// Reports the backdrop rectangle as the row's bounds, so layout uses 1800x127 whatever the
        /// children extend to, such as the name strip at Y -20.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return mc_background.GetBounds(this);
        }
    }
}
