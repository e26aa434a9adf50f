/*
 * Builds and animates one round entry of a guild war result: a background, round and result
 * labels, the team's and opponent's three-slot champion portrait lists facing each other across a
 * "vs" icon, and a war-token reward panel. Callers fill Label, ResultLabel, both loadouts'
 * Champions and the reward amounts, then call initiate to restore the hidden start state and
 * Animate to play the entry sequence. Portrait slots get their data from the two item-data
 * handlers, which read each loadout's Champions list by slot index. Every tween is tagged with
 * this instance as its cancelation token, so FinishAnimation can stop them all at once and jump
 * straight to the end state.
 */
using System;
using UserInterface.Utilities;
using UserInterface.Menus.Quest.Controls;
using UserInterface.Components;
using UserInterface.Assets;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Controls.TeamLoadoutList;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Aspects;
using UserInterface.Menus.ActivityJournal.Controls;

namespace UserInterface.Menus.GuildWar.Controls
{
   internal class GuildwarResultItem : Sprite
    {
        #region Variables

        private BitmapBase mc_Backgound;
        private UserInterface.Controls.TeamLoadoutList.TeamLoadoutList mc_teamLoadout;
        private UserInterface.Controls.TeamLoadoutList.TeamLoadoutList mc_opponentLoadout;
        private Sprite mc_rewardHolder;
        private BitmapBase mc_rewardsBg;
        private ListBase list_rewards;
        private Sprite mc_labels;
        private TextBase tf_round;
        private TextBase tf_result;
        private BitmapBase mc_separator;
        private Sprite mc_vs;
        private BitmapBase vfx_vs;

        #region PROPERTIES

        /// <summary>
        /// Gets or sets the round label text.
        /// </summary>
        public string Label
        {
            get{
                return tf_round.Text; 
            }
            set 
            {
                tf_round.Text = value;
            }
        }

        public ListBase RewardsList
        {
            get
            {
                return list_rewards;
            }
        }

        /// <summary>
        /// The reward holder's visibility is the stored flag; hiding it also shifts the background
        /// 250 to the left, so the row is drawn without the reward area.
        /// </summary>
        public bool hasRewards
        {
            get
            {
                return mc_rewardHolder.Visible;
            }
            set
            {
                mc_rewardHolder.Visible = value;
                mc_Backgound.X= value ? 0 : -250; 
            }
        }

        /// <summary>
        /// Gets the opponent's loadout list.
        /// </summary>
        public UserInterface.Controls.TeamLoadoutList.TeamLoadoutList OpponentLoadOut
        {
            get { return mc_opponentLoadout; }
        }

        /// <summary>
        /// Gets the team's loadout list.
        /// </summary>
        public UserInterface.Controls.TeamLoadoutList.TeamLoadoutList TeamLoadOut
        {
            get { return mc_teamLoadout; }
        }

        /// <summary>
        /// Gets the textfield of the result text.
        /// </summary>
        public TextBase ResultLabel
        {
            get { return tf_result; }
        }

        /// <summary>
        /// Read together with Rewards only when a reward list item is created, so both must be set
        /// before the list builds its items; BaseRewards 20 and Rewards 5 show a single amount of
        /// 25.
        /// </summary>
        public int BaseRewards
        {
            get;
            internal set;
        }

        public int Rewards
        {
            get;
            internal set;
        }
        #endregion

        #endregion

        #region METHODS

        public GuildwarResultItem()
        {
            #region INITIALIZE COMPONENTS

            ///mc_background
            mc_Backgound = new BitmapBase(menuGuildwars.guildwars_resultScreen_bg);
            mc_Backgound.Name = "mc_Backgound";
            // Starts fully transparent; Animate fades it in and FinishAnimation sets it opaque.
            mc_Backgound.Alpha = 0;
            mc_Backgound.Y = -160; 
            AddChild(mc_Backgound);

            ///mc_labels
            mc_labels = new Sprite();
            mc_labels.Name = "mc_labels";
            mc_labels.X = -130;
            mc_labels.Y = -70;
            mc_labels.Alpha = 0;
            AddChild(mc_labels);

            ///tf_round
            tf_round = new TextBase();
            tf_round.Name = "tf_round";
            tf_round.Width = 300;
            tf_round.Align = TextFormatAlign.Right; 
            tf_round.FontName = "BebasNeue";
            tf_round.FontSize = 55;
            tf_round.TextColor = 0x9698F4; 
            tf_round.UseDefaultShadow = false;
            tf_round.IsUpperCase = true;
            tf_round.StringID = "Round 1"; 
            mc_labels.AddChild(tf_round);

            ///tf_result
            tf_result = new TextBase();
            tf_result.Name = "tf_result";
            tf_result.Width = 300;
            tf_result.Y = 85;
            tf_result.Align = TextFormatAlign.Right; 
            tf_result.FontName = "BebasNeue";
            tf_result.FontSize = 80;
            tf_result.TextColor = 0x65FA23; 
            tf_result.UseDefaultShadow = false;
            tf_result.IsUpperCase = true;
            mc_labels.AddChild(tf_result);

          

            // Placed at the far right of the row and kept transparent until Animate fades it in
            // 1000 time units after the delay.
            mc_rewardHolder = new Sprite();
            mc_rewardHolder.X = 1470;
            mc_rewardHolder.Y = -70;
            mc_rewardHolder.Alpha = 0;
            AddChild(mc_rewardHolder);

            ///mc_separator
            mc_separator = new BitmapBase(menuCoop.coop_title_separator);
            mc_separator.Name = "mc_separator";
            mc_rewardHolder.AddChild(mc_separator);



            ///mc_rewardsBg
            mc_rewardsBg = new BitmapBase(menuGuildwars.guildwars_resultScreen_rewardFrame);
            mc_rewardsBg.Name = "mc_rewardsBg";
            mc_rewardsBg.X = 63;
            mc_rewardsBg.Y = -17;
            mc_rewardHolder.AddChild(mc_rewardsBg);

            ///list_rewards
            list_rewards = new ListBase();
            list_rewards.Name = "list_rewards";
            list_rewards.X = 150;
            list_rewards.Y = 32;
            // The list calls this factory for each item it needs.
            list_rewards.CreateItemFunction = RewardsItemCreateItemHandler;
            mc_rewardHolder.AddChild(list_rewards);

            ///mc_teamLoadout
            mc_teamLoadout = new UserInterface.Controls.TeamLoadoutList.TeamLoadoutList(typeof(GuildwarResultPortrait));
            mc_teamLoadout.Name = "mc_teamLoadout";
            mc_teamLoadout.Type = LoadoutTypes.GuildwarResult;
            mc_teamLoadout.X = 250;
            mc_teamLoadout.Y = 0;
            mc_teamLoadout.ItemDataMethod = TeamItemDataHandler;
            // Stays hidden until OnStartAniDelay or FinishAnimation makes it visible.
            mc_teamLoadout.Visible = false;
            AddChild(mc_teamLoadout);
            // Set after the list is configured, giving three portrait slots; slots beyond the
            // number of champions get a null ChampionVO.
            mc_teamLoadout.ItemCount = 3;

            ///mc_opponentLoadout
            mc_opponentLoadout = new UserInterface.Controls.TeamLoadoutList.TeamLoadoutList(typeof(GuildwarResultPortrait));
            mc_opponentLoadout.Name = "mc_opponentLoadout";
            mc_opponentLoadout.Type = LoadoutTypes.GuildwarResult;
            mc_opponentLoadout.X = 1015;
            mc_opponentLoadout.Y = 0;
            mc_opponentLoadout.ItemDataMethod = OpponentItemDataHandler;
            mc_opponentLoadout.Visible = false;
            AddChild(mc_opponentLoadout);
            mc_opponentLoadout.ItemCount = 3;

            ///mc_vs
            mc_vs = new Sprite();
            mc_vs.Name = "mc_vs";
            mc_vs.X = 800;
            mc_vs.Y = -30;
            // Starts at five times its size so Animate can shrink it to 0.3 while fading it in.
            mc_vs.ScaleX = 5;
            mc_vs.ScaleY = 5;
            mc_vs.MouseChildren = false;
            mc_vs.MouseEnabled = false;
            mc_vs.Visible = false;
            mc_vs.Alpha = 0;

                BitmapBase vs = new BitmapBase(menuTeamSelection.icon_vs);
                vs.Center(0.5f);
                mc_vs.AddChild(vs);

           
                ///vfx_vs  //Flash fx
                vfx_vs = new BitmapBase(menuTeamSelection.icon_vs);
                vfx_vs.Center(0.5f);
                vfx_vs.Alpha = 1;
                mc_vs.AddChild(vfx_vs);
            AddChild(mc_vs);
            #endregion

        }

        private void TeamItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            GuildwarResultPortrait item = (GuildwarResultPortrait)e.DisplayItem;
            item.SfxTouchEnd = "";
            // With two champions, slot index 2 fails the bounds check and the portrait receives
            // null instead of throwing.
            ChampionVO champData = e.ItemIndex < mc_teamLoadout.Champions.Count ? mc_teamLoadout.Champions[e.ItemIndex] : null;

            item.ShowLeaderSkillIcon = true;
            item.ChampionVO = champData;
            item.ShowDebugName = mc_teamLoadout.ShowDebugName;
            item.IsMainSelected = false; 
        }

        private void OpponentItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            GuildwarResultPortrait item = (GuildwarResultPortrait)e.DisplayItem;
            item.SfxTouchEnd = "";
            // Same bounds check as the team side, but against the opponent's Champions list.
            ChampionVO champData = e.ItemIndex < mc_opponentLoadout.Champions.Count ? mc_opponentLoadout.Champions[e.ItemIndex] : null;
            
            item.ShowLeaderSkillIcon = true;
            item.ChampionVO = champData;
            item.ShowDebugName = mc_teamLoadout.ShowDebugName;
            item.IsMainSelected = false; 
        }

        /// <summary>
        /// Every item describes one war-token reward worth BaseRewards plus Rewards; items are
        /// spaced 275 apart, so item 2 sits at X 550, and args is not read.
        /// </summary>
        private  DisplayObject RewardsItemCreateItemHandler(int itemIndex, object[] args)
        {
            RewardVO reward = new RewardVO();
            reward.Type = RewardType.WarToken;
            reward.Id = RewardType.WarToken.ToString();
            reward.Amount = BaseRewards + Rewards;
            QuestRewardItem rewardItem = new QuestRewardItem()
            {
                Name = "btn_tab" + itemIndex,
                X = itemIndex * 275,
            };
            rewardItem.AmountField.Width = 170;
            rewardItem.RewardVO = reward;
            return rewardItem;
        }

        /// <summary>
        /// Animates the instance of Result. 
        /// </summary>
        internal void Animate(int delay =0)
        {
            // A tween with no target values that lasts exactly delay time units; its completion
            // calls OnStartAniDelay to reveal both loadouts when their slide-ins begin.
            TweenMax.To(mc_Backgound, delay, new
            {
                OnComplete = new TweenDelegate(OnStartAniDelay),
                CancelationToken = this
            }); // small delay before starting the animation time.
            // Not offset by delay, so the background starts fading in as soon as Animate is
            // called.
            TweenMax.To(mc_Backgound,150, new
            {
                Delay = 0,
                Alpha=1,
                CancelationToken = this
            });
            // From-tween: the loadout starts one width to the left of its current X and
            // transparent, then slides back; this only lands on X 250 if the loadout was at rest
            // when Animate was called.
            TweenMax.From(mc_teamLoadout, 300, new {
               Delay = delay,
               Alpha = 0,
                X= mc_teamLoadout.X-mc_teamLoadout.Width,
                 EaseFunction = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn),
                CancelationToken = this
            });
            // Mirror of the team slide, entering from one width to the right of its resting X.
            TweenMax.From(mc_opponentLoadout, 300, new
            {
                Delay = delay,
                Alpha = 0,
                X = mc_opponentLoadout.X + mc_opponentLoadout.Width,
                EaseFunction = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn),
                CancelationToken = this
            });

            // Scales from the icon's current scale down to 0.3 while fading in, starting 10 time
            // units after the delay; after initiate the scale is already 0.3, so only the fade
            // shows.
            TweenMax.To(mc_vs, 450, new
            {
                Alpha = 1,
                Delay = 10+delay ,
                ScaleX=0.3f,
                ScaleY=0.3f,
                EaseFunction = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn),
                CancelationToken = this
            });
            // A 10-unit timer that makes the icon visible at the delay mark, just before its
            // fade-in begins.
            TweenMax.To(mc_vs, 10, new
            {
                Delay = delay,
                OnComplete = new TweenDelegate(OnStartAniVSHandler),
                CancelationToken = this
            });
            // Rewards and labels fade in together; with delay 200 both start at 1200 and finish at
            // 1500.
            TweenMax.To(mc_rewardHolder, 300, new
            {
                Delay = 1000 + delay,
                Alpha = 1f,
                CancelationToken = this
            });
            TweenMax.To(mc_labels, 300, new
            {
                Delay = 1000 + delay,
                Alpha=1f,
                CancelationToken = this
            });

        }

        /// <summary>
        /// Returns the row to its pre-animation state so it can be animated again: loadouts go back
        /// to their resting X and full alpha, which the From-tweens in Animate use as their end
        /// points, and the "vs" icon, labels and rewards are hidden.
        /// </summary>
        internal void initiate()
        {
            mc_Backgound.Alpha = 0;
            mc_teamLoadout.Visible = false;
            mc_opponentLoadout.Visible = false;
            mc_vs.Visible = false;
            mc_opponentLoadout.Alpha = mc_teamLoadout.Alpha = 1;
            mc_teamLoadout.X = 250;
            mc_opponentLoadout.X = 1015;  
            mc_vs.Visible = false;
            mc_vs.Alpha = 0;
            mc_vs.ScaleX = mc_vs.ScaleY = 0.3f; 
            mc_rewardHolder.Alpha = mc_labels.Alpha= 0;
            
        }
        

        /// <summary>
        /// Completion handler of the delay timer started in Animate.
        /// </summary>
        private void OnStartAniDelay(ITween tween, object param)
        {
            mc_teamLoadout.Visible = true;
            mc_opponentLoadout.Visible = true;  
        }

        /// <summary>
        /// Skips to the end of the entry sequence.
        /// </summary>
        public void FinishAnimation()
        {
            // Kills the tweens first so none of them can overwrite the final values set below.
            TweenMax.KillAllByCancelationToken(this); 
            mc_Backgound.Alpha = 1;
            mc_teamLoadout.X = 250;
            mc_teamLoadout.Alpha = 1;
            mc_teamLoadout.Visible = true; 
            mc_opponentLoadout.X = 1015;
            mc_opponentLoadout.Alpha = 1;
            mc_opponentLoadout.Visible = true;
            mc_vs.Visible = true;
            mc_vs.Alpha = 1;
            mc_vs.ScaleX = mc_vs.ScaleY = 0.3f;
            mc_labels.Alpha = 1;
            mc_rewardHolder.Alpha = 1;
            
        }

        /// <summary>
        /// Completion handler of the 10-unit timer in Animate; the icon's fade and scale run on a
        /// separate tween.
        /// </summary>
        private void OnStartAniVSHandler(ITween tween, object param)
        {
            mc_vs.Visible = true; 
            
        }

        #endregion
    }
}
