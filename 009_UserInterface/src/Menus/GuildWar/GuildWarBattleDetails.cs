/*
 * Shows the details of one guild war battle log: both sides' names, clans and avatar portraits, a
 * victory, defeat or draw banner, and each of the two rounds' attacking and defending line-ups.
 * Init builds the whole display tree once, with the animated parts starting transparent. OnPush
 * stores the pushed BattleLog. OnFocusIn then fills the labels, turns each log entry into a
 * ChampionVO through the InventoryBridge, hands the lists to the two round items and schedules the
 * avatar and round tweens. The focus listeners open a ChampionPreview when any line-up slot is
 * tapped, and finish the round animations when the app regains focus.
 */
using Game;
using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Managers;
using UserInterface.Menus.GuildWar.Controls;
using UserInterface.Menus.Inventory;
using UserInterface.Utilities;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Config;

namespace UserInterface.Menus.GuildWar
{
    [GameDependent]
    class GuildWarBattleDetails : MenuBase
    {
        /// <summary>
        /// Outcome over both rounds. PlayAvatarAnimation reveals the draw title only for Draw and
        /// the result bitmap for the other two values.
        /// </summary>
        private enum battleResult
        {
            victory,
            defeat,
            Draw
        }

        private BattleLog LogData { get; set; }
        /// <summary>
        /// Per-round line-ups rebuilt in OnFocusIn. R1 lists go to mc_round1 and R2 lists to
        /// mc_round2; opponent lists feed OpponentLoadOut and player lists feed TeamLoadOut.
        /// </summary>
        private List<ChampionVO> opponentChampionListR1 = new List<ChampionVO>();
        private List<ChampionVO> opponentChampionListR2 = new List<ChampionVO>();
        private List<ChampionVO> playerChampionListR1 = new List<ChampionVO>();
        private List<ChampionVO> playerChampionListR2 = new List<ChampionVO>();
		/// <summary>
		/// Set in OnFocusIn only when the log has at least two rounds, and read later by the
		/// scheduled PlayAvatarAnimation. As a field it starts at victory, the enum's first value.
		/// </summary>
		private battleResult BattleResult;
		private GuildwarResultItem mc_round1;
		private GuildwarResultItem mc_round2;
		private Sprite mc_bannerHolder;
		private BitmapBase mc_resultImage;
		private Sprite mc_playerHolder;
		private TextBase tf_playerLevel;
		private TextBase tf_playerName;
		private ImageLoaderBase mc_playerPortrait;
		private Sprite mc_opponentHolder;
		private TextBase tf_opponentGuild;
		private TextBase tf_opponentName;
		private ImageLoaderBase mc_opponentPortrait;
		private Sprite mc_titleHolder;
		private TextBase tf_drawDeco;
		private TextBase tf_draw;
		
		/// <summary>
		/// Sets only identifiers; every display object is created later in Init, so the control
		/// fields stay null until Init runs.
		/// </summary>
		public GuildWarBattleDetails() 
        {
            Name = "menu_guild_war_details";
            TitleStrId = "GuildWar Details";
            ViewId = "menu_guild_war_result";
        }

        /// <summary>
        /// Every element animated later starts with Alpha 0 and away from its final place, and the
        /// tweens move it the rest of the way. Changing a start position here therefore changes how
        /// far that element slides.
        /// </summary>
        protected override void Init()
        {
			base.Init();

            mc_bannerHolder = new Sprite
            {
                Name = ("banner"),
                Y = 80
            };
            AddChild(mc_bannerHolder);

            mc_resultImage = new BitmapBase
            {
                Name = ("mc_resultImage"),
                X = 1026,
                Y = 320,
                Alpha = 0
            };
            mc_bannerHolder.AddChild(mc_resultImage);

            // Placed at the stage centre horizontally, so the 1024-wide text fields below, shifted
            // by -512, are centred on it.
            mc_titleHolder = new Sprite
            {
                Name = ("mc_titleHolder"),
                MouseEnabled = (false),
                MouseChildren = (false),
                X = (Global.Master.Center.X),
                Y = 350,
                Alpha = 0
            };
            mc_bannerHolder.AddChild(mc_titleHolder);

            // tf_drawDeco and tf_draw share position, font, width and string and differ only in
            // their glow filters. The deco copy is added first, so it sits beneath tf_draw.
            tf_drawDeco = new TextBase
            {
                Name = ("tf_drawDeco"),
                X = -512,
                Y = -6
            };
            tf_drawDeco.FontName = "BebasNeue";
            tf_drawDeco.FontSize = 200;
            tf_drawDeco.TextColor = 15396086;
            tf_drawDeco.Width = 1024;
            tf_drawDeco.StringID = ("guildwar.log_draw");
            tf_drawDeco.Filters = (new Filter[]
            {
                new GlowFilter(Color32.FromARGB(3431153857), 64, 32, 1, false)
            });
            mc_titleHolder.AddChild(tf_drawDeco);

            tf_draw = new TextBase
            {
                Name = ("tf_draw"),
                X = -512,
                Y = -6
            };
            tf_draw.FontName = "BebasNeue";
            tf_draw.FontSize = 200;
            tf_draw.TextColor = 15396086;
            tf_draw.Width = 1024;
            tf_draw.Filters = (new Filter[]
            {
                new GlowFilter(Color32.FromARGB(3145941185), 48, 24, 1, false)
            });
            tf_draw.StringID = ("guildwar.log_draw");
            mc_titleHolder.AddChild(tf_draw);

            mc_playerHolder = new Sprite
            {
                Name = ("mc_playerHolder"),
                X = 150,
                Y = 165,
                Alpha = 0
            };
            mc_bannerHolder.AddChild(mc_playerHolder);

            // The 152 by 152 rectangle frames the 142 by 142 portrait below, which is inset by 5
            // on each side.
            Sprite tf_bg = Draw.DrawRectangle(152, 152, 3039921);
            tf_bg.Name = ("bg");
            mc_playerHolder.AddChildAt(tf_bg, 0);

            mc_playerPortrait = new ImageLoaderBase(142, 142)
            {
                Name = ("mc_playerPortrait"),
                X = 5,
                Y = 5
            };
            mc_playerPortrait.Graphics.Clear();
            mc_playerPortrait.BasePath = ("./Menus/assets/png/_loaded/");
            mc_playerPortrait.ImagePath = ("heroPortraits/ninjafrog_water.png");
            mc_playerHolder.AddChild(mc_playerPortrait);

            // X 183 places the name right of the 152-wide portrait frame, leaving a gap of 31.
            tf_playerName = new TextBase
            {
                Name = ("tf_playerName"),
                X = 183,
                Y = 61,
                Width = 600
            };
            tf_playerName.FontName = "BebasNeue";
            tf_playerName.FontSize = 55;
            tf_playerName.TextColor = 15396086;
            tf_playerName.UseDefaultShadow = (false);
            tf_playerName.IsUpperCase = (true);
            tf_playerName.Align = (TextFormatAlign.Left);
            tf_playerName.Text = ("PlayersName");
            mc_playerHolder.AddChild(tf_playerName);

            // This field is filled with the attacker's clan in OnFocusIn.
            tf_playerLevel = new TextBase
            {
                Name = ("tf_playerLevel"),
                X = 183,
                Y = 105,
                Width = 600
            };
            tf_playerLevel.FontName = "Roboto";
            tf_playerLevel.FontSize = 30;
            tf_playerLevel.TextColor = 9869556;
            tf_playerLevel.UseDefaultShadow = (false);
            tf_playerLevel.IsUpperCase = (false);
            tf_playerLevel.Align = (TextFormatAlign.Left);
            mc_playerHolder.AddChild(tf_playerLevel);

            mc_opponentHolder = new Sprite
            {
                Name = ("mc_opponentHolder"),
                X = 1745,
                Y = 165,
                Alpha = 0
            };
            mc_bannerHolder.AddChild(mc_opponentHolder);

            Sprite tf_bg1 = Draw.DrawRectangle(152, 152, 3039921);
            tf_bg1.Name = ("bg");
            mc_opponentHolder.AddChild(tf_bg1);

            mc_opponentPortrait = new ImageLoaderBase(142, 142)
            {
                Name = ("mc_opponentPortrait"),
                X = 5,
                Y = 5
            };
            mc_opponentPortrait.Graphics.Clear();
            mc_opponentPortrait.BasePath = ("./Menus/assets/png/_loaded/");
            mc_opponentPortrait.ImagePath = ("heroPortraits/ninjafrog_water.png");
            mc_opponentHolder.AddChild(mc_opponentPortrait);

            // With X -620, width 600 and right alignment, the opponent's name ends 20 left of the
            // opponent holder's origin, mirroring the player side.
            tf_opponentName = new TextBase
            {
                Name = ("tf_opponentName"),
                X = -620,
                Y = 61,
                Width = 600
            };
            tf_opponentName.FontName = "BebasNeue";
            tf_opponentName.FontSize = 55;
            tf_opponentName.TextColor = 15396086;
            tf_opponentName.UseDefaultShadow = (false);
            tf_opponentName.IsUpperCase = (true);
            tf_opponentName.Align = (TextFormatAlign.Right);
            tf_opponentName.Text = ("PlayersName");
            mc_opponentHolder.AddChild(tf_opponentName);

            tf_opponentGuild = new TextBase
            {
                Name = ("tf_opponentGuild"),
                X = -620,
                Y = 105,
                Width = 600
            };
            tf_opponentGuild.FontName = "Roboto";
            tf_opponentGuild.FontSize = 30;
            tf_opponentGuild.TextColor = 9869556;
            tf_opponentGuild.UseDefaultShadow = (false);
            tf_opponentGuild.IsUpperCase = (false);
            tf_opponentGuild.Align = (TextFormatAlign.Right);
            mc_opponentHolder.AddChild(tf_opponentGuild);

            // The round items are added to the menu itself rather than the banner. Round 1 starts
            // 40 below the Y its tween ends at, and round 2 starts 63 above its end.
            mc_round1 = new GuildwarResultItem
            {
                Name = ("mc_round1"),
                X = 245,
                Y = 658,
                Label = LocalizationManager.ParseStringID("guildwar.defense_round", new Dictionary<string, object> { { "num", "1" } }),
                hasRewards = (false),
                Alpha = 0
            };
            AddChild(mc_round1);

            mc_round2 = new GuildwarResultItem
            {
                Name = ("mc_round2"),
                X = 245,
                Y = 867,
                Label = LocalizationManager.ParseStringID("guildwar.defense_round", new Dictionary<string, object> { { "num", "2" } }),
                hasRewards = (false),
                Alpha = 0
            };
            AddChild(mc_round2);	
		}

        /// <summary>
        /// One handler serves the team and opponent lists of both rounds, since it reads everything
        /// it needs from the tapped item.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            mc_round1.TeamLoadOut.ItemTap += TeamItemHoldHandler;
            mc_round1.OpponentLoadOut.ItemTap += TeamItemHoldHandler;

            mc_round2.TeamLoadOut.ItemTap += TeamItemHoldHandler;
            mc_round2.OpponentLoadOut.ItemTap += TeamItemHoldHandler;

            Stage.World.AppFocusGained += AppFocusGainedhandler;
        }

        /// <summary>
        /// Removes exactly the subscriptions RegisterFocusedListeners added, so a menu that gains
        /// focus again does not run the handler twice per tap.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            mc_round1.TeamLoadOut.ItemTap -= TeamItemHoldHandler;
            mc_round1.OpponentLoadOut.ItemTap -= TeamItemHoldHandler;

            mc_round2.TeamLoadOut.ItemTap -= TeamItemHoldHandler;
            mc_round2.OpponentLoadOut.ItemTap -= TeamItemHoldHandler;

            Stage.World.AppFocusGained -= AppFocusGainedhandler;
        }

        /// <summary>
        /// Asks both round items to finish their animations when the application regains focus.
        /// </summary>
        private void AppFocusGainedhandler()
        {
            mc_round1.FinishAnimation();
            mc_round2.FinishAnimation();
        }

        /// <summary>
        /// A param that is not a BattleLog leaves LogData null, and OnFocusIn then fills nothing.
        /// </summary>
        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            base.OnPush(sender, e);

            LogData = e.Param as BattleLog;
        }

        protected override void OnFocusIn(object sender, System.EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // IsDataUpToDate is set first so the lists and labels are filled only once per pushed
            // log; the champion lists are made anew so a new log does not keep the previous
            // battle's champions, while SetLoadout still empties the slots of the old ones.
            if (LogData != null && !IsDataUpToDate)
            {
                IsDataUpToDate = (true);
                opponentChampionListR1 = new List<ChampionVO>();
                opponentChampionListR2 = new List<ChampionVO>();
                playerChampionListR1 = new List<ChampionVO>();
                playerChampionListR2 = new List<ChampionVO>();
                tf_playerName.Text = LocalizationManager.ApplyFontAsLengthEncode(LogData.AttName);
                tf_playerLevel.Text = LocalizationManager.ApplyFontAsLengthEncode(LogData.AttClan);
                tf_opponentName.Text = LocalizationManager.ApplyFontAsLengthEncode(LogData.DefName);
                tf_opponentGuild.Text = LocalizationManager.ApplyFontAsLengthEncode(LogData.DefClan);

                // Both rounds must be present before HaveWinRound is called with 0 and 1. Winning
                // both gives victory, losing both gives defeat, and a split gives Draw, which
                // loads no bitmap because the draw title is shown instead. With fewer than two
                // rounds, BattleResult and the bitmap are left as they were.
                if (LogData.Rounds != null && LogData.Rounds.Count > 1)
                {

                    if (LogData.HaveWinRound(0) && LogData.HaveWinRound(1))
                    {
                        BattleResult = battleResult.victory;
                        mc_resultImage.LoadBitmap(menuGuildwars.guildwars_battle_victory);
                        mc_resultImage.Center(0.5f);
                    }
                    else if (!LogData.HaveWinRound(0) && !LogData.HaveWinRound(1))
                    {
                        BattleResult = battleResult.defeat;
                        mc_resultImage.LoadBitmap(menuGuildwars.guildwars_battle_defeat);
                        mc_resultImage.Center(0.5f);
                    }
                    else
                    {
                        BattleResult = battleResult.Draw;
                    }
                }

                // Defender entries with no preview champion are skipped, so the list can be
                // shorter than the log's entry list.
                if (LogData.DefDef1 != null)
                {
                    foreach (var member1 in LogData.DefDef1)
                    {
                        var previewChampion = Root.GetBridge<InventoryBridge>().GetPreviewChampion(member1.ChampionID);

                        if (previewChampion != null)
                        {
                            previewChampion.Level = member1.Level;
                            // Star is the log tier less one, so a tier 3 entry is shown with Star
                            // 2.
                            previewChampion.Star = member1.Tier - 1;
                            opponentChampionListR1.Add(previewChampion);
                        }
                    }
                }
                if (LogData.DefDef2 != null)
                {
                    foreach (var member1 in LogData.DefDef2)
                    {
                        var previewChampion = Root.GetBridge<InventoryBridge>().GetPreviewChampion(member1.ChampionID);

                        if (previewChampion != null)
                        {
                            previewChampion.Level = member1.Level;
                            previewChampion.Star = member1.Tier - 1;
                            opponentChampionListR2.Add(previewChampion);
                        }
                    }
                }

                // Each round's opponent slots are filled first, then the leader is set from that
                // round's own log field.
                mc_round1.OpponentLoadOut.SetLoadout(opponentChampionListR1, 5);
                mc_round1.OpponentLoadOut.SetLeader(LogData.DefTrt1);

                mc_round2.OpponentLoadOut.SetLoadout(opponentChampionListR2, 5);
                mc_round2.OpponentLoadOut.SetLeader(LogData.DefTrt2);


                // The attacker loop runs by index because AttHurt1 holds positions in AttAtt1. If
                // AttHurt1 contains 0 and 2, the first and third entries are marked dead. Because
                // the index is the log position, skipping an entry with no preview champion does
                // not shift which later entries are marked. A null AttHurt1 marks none.
                if (LogData.AttAtt1 != null)
                {
                    for (int i = 0; i < LogData.AttAtt1.Count; i++)
                    {
                        var previewChampion = Root.GetBridge<InventoryBridge>().GetPreviewChampion(LogData.AttAtt1[i]?.ChampionID);

                        if (previewChampion != null)
                        {
                            previewChampion.Level = LogData.AttAtt1[i].Level;
                            previewChampion.Star = LogData.AttAtt1[i].Tier - 1;
                            previewChampion.Isdead = LogData.AttHurt1?.Contains(i) ?? false;
                            playerChampionListR1.Add(previewChampion);
                        }
                    }
                }
                if (LogData.AttAtt2 != null)
                {
                    for (int i = 0; i < LogData.AttAtt2.Count; i++)
                    {
                        var previewChampion = Root.GetBridge<InventoryBridge>().GetPreviewChampion(LogData.AttAtt2[i]?.ChampionID);

                        if (previewChampion != null)
                        {
                            previewChampion.Level = LogData.AttAtt2[i].Level;
                            previewChampion.Star = LogData.AttAtt2[i].Tier - 1;
                            previewChampion.Isdead = LogData.AttHurt2?.Contains(i) ?? false;
                            playerChampionListR2.Add(previewChampion);
                        }
                    }
                }

                mc_round1.TeamLoadOut.SetLoadout(playerChampionListR1, 5);
                mc_round1.TeamLoadOut.SetLeader(LogData.AttTrt1);

                mc_round2.TeamLoadOut.SetLoadout(playerChampionListR2, 5);
                mc_round2.TeamLoadOut.SetLeader(LogData.AttTrt2);

                // Avatars use the same preview lookup. A null result sets the portrait's ImagePath
                // to null through the null-conditional.
                var attAvatar = Root.GetBridge<InventoryBridge>().GetPreviewChampion(LogData.AttAvtr);
                var defAvatar = Root.GetBridge<InventoryBridge>().GetPreviewChampion(LogData.DefAvtr);

                mc_playerPortrait.ImagePath = attAvatar?.Portrait;
                mc_opponentPortrait.ImagePath = defAvatar?.Portrait;

                // Each round's result label takes both its colour and its win or loss string from
                // one HaveWinRound check, again only when two rounds exist.
                if (LogData.Rounds != null && LogData.Rounds.Count > 1)
                {
                    mc_round1.ResultLabel.TextColor = (uint)(LogData.HaveWinRound(0) ? 0x65FA23 : 0xF63535);
                    mc_round1.ResultLabel.StringID = LogData.HaveWinRound(0) ? "guildwar.log_win" : "guildwar.log_loss";

                    mc_round2.ResultLabel.TextColor = (uint)(LogData.HaveWinRound(1) ? 0x65FA23 : 0xF63535);
                    mc_round2.ResultLabel.StringID = LogData.HaveWinRound(1) ? "guildwar.log_win" : "guildwar.log_loss";
                }
                // The avatar and banner tweens are scheduled 400 earlier than the round tweens,
                // and both calls pass tweenCancellationToken.
                Ixtarex.Engine.UI.Animation.Tween.DelayedCall(50, new Ixtarex.Engine.UI.Animation.Tween.DelayedDelegate(PlayAvatarAnimation), null, tweenCancellationToken);
                Ixtarex.Engine.UI.Animation.Tween.DelayedCall(450, new Ixtarex.Engine.UI.Animation.Tween.DelayedDelegate(PlayRoundAnimation), null, tweenCancellationToken);
            }
        }

        protected override void OnPop(object sender, System.EventArgs e)
        {
            base.OnPop(sender, e);
        }

        /// <summary>
        /// Each round fades in while sliding to its resting Y, with round 2 starting 100 later.
        /// After delays of 1000 and 1200, both slide from X 245 to 310, which is (int)(0.31f *
        /// 1000). Animate gives round 2 the same 100 stagger.
        /// </summary>
        private void PlayRoundAnimation(object param)
        {
            UserInterface.Utilities.TweenMax.To(mc_round1, 300, new { delay = 0, alpha = 1, y = 618 });
            UserInterface.Utilities.TweenMax.To(mc_round2, 300, new { delay = 100, alpha = 1, y = 930 });

            UserInterface.Utilities.TweenMax.To(mc_round1, 300, new { delay = 1000, x = (int)(0.31f * 1000) });
            UserInterface.Utilities.TweenMax.To(mc_round2, 300, new { delay = 1200, x = (int)(0.31f * 1000) });

            mc_round1.Animate();
            mc_round2.Animate(100);

        }

        /// <summary>
        /// The player and opponent holders each fade in and slide 50 toward the centre, from X 150
        /// to 200 and from 1745 to 1695. BattleResult, as set in OnFocusIn, picks whether the title
        /// holder or the result image is revealed; whichever it is rises 100 from its start.
        /// </summary>
        private void PlayAvatarAnimation(object param)
        {
            UserInterface.Utilities.TweenMax.To(mc_playerHolder, 250, new { delay = 0, alpha = 1, x = 200 });

            if (BattleResult == battleResult.Draw)
            {
                UserInterface.Utilities.TweenMax.To(mc_titleHolder, 250, new { delay = 0, alpha = 1, y = 250 });
            }
            else
            {
                UserInterface.Utilities.TweenMax.To(mc_resultImage, 250, new { delay = 0, alpha = 1, y = 220 });
            }
            UserInterface.Utilities.TweenMax.To(mc_opponentHolder, 250, new { delay = 0, alpha = 1, x = 1695 });
        }

        /// <summary>
        /// Opens a ChampionPreview for the tapped portrait. The champion is looked up again from
        /// the shown item's hero id, star and level. IsChampion is then cleared on the returned
        /// object before it is pushed with false as the second ChampionPreviewParams argument.
        /// </summary>
        private void TeamItemHoldHandler(object sender, ListViewItemEventArgs e)
        {
            ChampionPortraitItem cpi = e.DisplayItem as ChampionPortraitItem;
            if (Root == null || cpi.ChampionVO == null || cpi.IsHoldDisabled || cpi.ChampionVO == null) 
                return;

            ChampionVO cvo = Root.GetBridge<InventoryBridge>().GetPreviewChampion(cpi.ChampionVO.HeroID, cpi.ChampionVO.Star, cpi.ChampionVO.Level);
            cvo.IsChampion = false;
            
            Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(cvo, false));
        }

	}
}
