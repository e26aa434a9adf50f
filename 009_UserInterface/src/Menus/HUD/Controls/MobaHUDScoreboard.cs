/*
 * Sorts the players of a MultiplayerComponent into allied and non-allied groups and shows each
 * group in its own scrolling list of MobaHUDScoreboardItem rows. Each row shows a portrait, name,
 * level, kills, deaths and assists. RefreshData rebuilds both member lists and then sets each
 * list's ItemCount. Each list's ItemData handler fills a row from the matching member list by
 * index. While the board is shown, it listens for touch end on the stage and hides itself on the
 * next one.
 */
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using Game;
using UserInterface.Components;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Managers;
using System.Collections.Generic;

namespace UserInterface.Menus.HUD.Controls
{
    /// <summary>
    /// A 550x50 row. Left to right, it holds the name at X 10, portrait at 125, level at 250, and
    /// kills, deaths and assists at 330, 410 and 490.
    /// </summary>
    [FastAccess]
    internal class MobaHUDScoreboardItem : Sprite
    {
        private Sprite mc_background;
        private AssetBase mc_portrait;
        private TextBase tf_playerName;
        private TextBase tf_kill;
        private TextBase tf_death;
        private TextBase tf_assist;
        private TextBase tf_level;

        public MobaHUDScoreboardItem()
        {
            mc_background = Draw.DrawRectangle(0, 0, 550, 50, 0x000000, null);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            mc_portrait = new AssetBase();
            mc_portrait.Name = "mc_portrait";
            mc_portrait.X = 125;
            mc_portrait.Y = 4;
            AddChild(mc_portrait);

            tf_playerName = new TextBase();
            tf_playerName.Name = "tf_playerName";
            tf_playerName.TextColor = 0xeaecf6;
            tf_playerName.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            tf_playerName.FontName = "Roboto";
            tf_playerName.FontSize = 30;
            tf_playerName.Width = 250;
            tf_playerName.X = 10;
            tf_playerName.Y = 30;
            AddChild(tf_playerName);

            tf_level = new TextBase();
            tf_level.Name = "tf_level";
            tf_level.X = 250;
            tf_level.Y = 30;
            tf_level.Width = 600;
            tf_level.FontName = "BebasNeue";
            tf_level.FontSize = 50;
            tf_level.UseDefaultShadow = false;
            tf_level.IsUpperCase = false;
            // The language check runs once, in the constructor. A row created earlier keeps its
            // alignment if the language changes later.
            tf_level.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode?
                             TextFormatAlign.RIGHT : TextFormatAlign.LEFT;
            AddChild(tf_level);

            tf_kill = new TextBase();
            tf_kill.Name = "tf_kill";
            tf_kill.FontName = "BebasNeue";
            tf_kill.FontSize = 50;
            tf_kill.Width = 100;
            tf_kill.X = 330;
            tf_kill.Y = 30;
            AddChild(tf_kill);

            tf_death = new TextBase();
            tf_death.Name = "tf_death";
            tf_death.FontName = "BebasNeue";
            tf_death.FontSize = 50;
            tf_death.Width = 100;
            tf_death.X = 410;
            tf_death.Y = 30;
            AddChild(tf_death);

            tf_assist = new TextBase();
            tf_assist.Name = "tf_assist";
            tf_assist.FontName = "BebasNeue";
            tf_assist.FontSize = 50;
            tf_assist.Width = 100;
            tf_assist.X = 490;
            tf_assist.Y = 30;
            AddChild(tf_assist);
        }

        public void RefreshData(PlayerComponent playerComponent)
        {
            // If the player, its Character or its HeroID is null, nothing is set, so the fields
            // keep whatever they showed before.
            if (playerComponent != null && playerComponent.Character != null && playerComponent.Character.HeroID != null)
            {
                // Every "_awk" in the ID is removed before the path is built. For example,
                // "abc_awk" gives "heroPortraits/abc.png".
                mc_portrait.Img = "heroPortraits/" + playerComponent.Character.HeroID.Replace("_awk", "") + ".png";

                tf_playerName.Text = playerComponent.PlayerDisplayName;
                tf_level.Text = playerComponent.Level.ToString();
                tf_kill.Text = playerComponent.Kills.ToString();
                tf_death.Text = playerComponent.Deaths.ToString();
                tf_assist.Text = playerComponent.Assists.ToString();
            }
        }
    }

    /// <summary>
    /// The blue list holds players whose faction is allied with the player, and the red list holds
    /// every other player that has a faction.
    /// </summary>
    [FastAccess]
    internal class MobaHUDScoreboard : ContainerBase
    {
        private Sprite mc_background;
        private ScrollableListBase list_blueTeam;
        private ScrollableListBase list_redTeam;

        private List<PlayerComponent> _blueMembers = new List<PlayerComponent>();
        private List<PlayerComponent> _redMembers = new List<PlayerComponent>();

        public MobaHUDScoreboard() : base()
        {
            // The 1200-wide background spans both 500-wide lists: blue from x 0 to 500, red from x
            // 580 to 1080.
            mc_background = Draw.DrawRectangle(0, 0, 1200, 600, 0x0000CC, null);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            // Both lists get these same rectangles; only the red list is moved afterwards, by its
            // X.
            Rectangle size = new Rectangle(0, 0, 500, 600);
            Rectangle bounds = new Rectangle(0, 0, 500, 600);

            list_blueTeam = new ScrollableListBase(
                                    ListStrategies.MultiColumn,
                                    typeof(MobaHUDScoreboardItem),
                                    size,
                                    bounds,
                                    1, 1, 10, 0, false,
                                    0.1f, 0.1f, 0.75f, 20
                                );
            list_blueTeam.Name = "list_blueTeam";
            mc_content.AddChild(list_blueTeam);

            list_redTeam = new ScrollableListBase(
                                    ListStrategies.MultiColumn,
                                    typeof(MobaHUDScoreboardItem),
                                    size,
                                    bounds,
                                    1, 1, 10, 0, false,
                                    0.1f, 0.1f, 0.75f, 20
                                );
            list_redTeam.Name = "list_blueTeam";
            list_redTeam.X = 580;
            mc_content.AddChild(list_redTeam);
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            list_blueTeam.ItemData += BlueTeamItemDataHandler;
            list_redTeam.ItemData += RedTeamItemDataHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            list_blueTeam.ItemData -= BlueTeamItemDataHandler;
            list_redTeam.ItemData -= RedTeamItemDataHandler;
        }

        /// <summary>
        /// ItemIndex indexes _blueMembers, so it must stay below the blue list's ItemCount.
        /// </summary>
        private void BlueTeamItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as MobaHUDScoreboardItem).RefreshData(_blueMembers[e.ItemIndex]);
        }

        /// <summary>
        /// Red rows read _redMembers, so each list's indices stay separate.
        /// </summary>
        private void RedTeamItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            (e.DisplayItem as MobaHUDScoreboardItem).RefreshData(_redMembers[e.ItemIndex]);
        }

        public override void Show()
        {
            base.Show();
            // The listener is added here and removed in Hide, so touches are routed to this board
            // only while it is shown.
            Stage.CaptureTouchEnd += StageTouchEndHandler;
        }

        public override void Hide()
        {
            base.Hide();
            Stage.CaptureTouchEnd -= StageTouchEndHandler;
        }

        /// <summary>
        /// Any touch end on the stage, on the board or elsewhere, closes it through Hide, which
        /// also removes this listener.
        /// </summary>
        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Hide();
        }

        public void RefreshData(MultiplayerComponent multiplayerComponent)
        {
            // Both lists are cleared before the null checks. A null component or null Players
            // therefore leaves both lists empty and sets both ItemCounts to 0.
            _blueMembers.Clear();
            _redMembers.Clear();
            if (multiplayerComponent != null && multiplayerComponent.Players != null)
            {
                foreach (PlayerComponent player in multiplayerComponent.Players)
                {
                    // Players with no Faction appear in neither list.
                    if (player.Faction != null)
                    {
                        // For example, 3 allied players, 2 non-allied and 1 with no faction give a
                        // blue count of 3 and a red count of 2.
                        if (player.Faction.IsAllyWithPlayer())
                        {
                            _blueMembers.Add(player);
                        }
                        else
                        {
                            _redMembers.Add(player);
                        }
                    }
                }
            }

            // Counts are set only after both lists are complete, so rows filled from here on read
            // the finished lists.
            list_blueTeam.ItemCount = _blueMembers.Count;
            list_redTeam.ItemCount = _redMembers.Count;
        }
    }
}
