/*
 * Shows the result screen after a champion is powered up, evolved or awakened, animating the
 * change from the original champion to the powered-up one. OnPush takes the champions, result
 * type, extra stats and skill-ups from the menu parameters and plays the matching sounds.
 * OnFocusIn fills in the name, star row and stat rows, then starts one of three animations based
 * on ResultType. While an animation runs, a full-screen blocker catches taps to speed it up. The
 * Continue button either skips to the end state and shows the skill-up popup, or leaves the menu.
 * list_tween is created in OnFocusIn, and the handlers that walk it rely on that having happened
 * first.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Animation.Easing;
using static Ixtarex.Engine.UI.Animation.Tween;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Background;
using UserInterface.Utilities;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Assets;
using UserInterface.Menus.PowerUp.Controls;
using UserInterface.Config;
using Type = Game.Stats.Type;

namespace UserInterface.Menus.PowerUp
{
	/// <summary>
	/// Champion being powered up, implemented with champion
	/// </summary>
	class PowerUpResult : MenuBase
	{
        /// <summary>
        /// Milliseconds for a full 0→1 fill of the XP bar. It is reset to 2000 on each focus, and
        /// each blocker tap halves it down to a floor of 300.
        /// </summary>
        private float animationSpeed;
        /// <summary>
        /// Number of XP tweens started by PlayExpAnimation whose completion handler has not yet
        /// run. A completion that brings it back to 0 without chaining another level ends the
        /// level-up sequence.
        /// </summary>
        private int animationCnt;
        /// <summary>
        /// Set once the result sequence has ended or been skipped. ContinueTouchEndHandler reads it
        /// to choose between skipping and leaving.
        /// </summary>
        private bool isAnimationFinished;
        /// <summary>
        /// Every XP tween started in this showing, so taps can shorten them and Continue or OnPop
        /// can kill them.
        /// </summary>
        private List<TweenMax> list_tween;
        private InventoryBridge _inventoryBridge;
        public PowerUpResultType ResultType { get; set; }
        public ChampionVO OriginalChampion { get; set; }
        public ChampionVO PoweredUpChampion { get; set; }
        /// <summary>
        /// Starts empty so the row count in OnFocusIn can add its Count when the parameters carry
        /// no extra stats.
        /// </summary>
        public List<PowerUpStat> AdditionalStats { get; set; } = new List<PowerUpStat>();
        /// <summary>
        /// Base stats shown as rows after AdditionalStats, in list order.
        /// </summary>
        public List<Type> ShowStats { get; set; }
        public List<SkillVO> SkillUps { get; private set; }
        /// <summary>
        /// Full-screen black rectangle shown during the animation. It is tapped to speed the
        /// animation up and hidden when the animation ends.
        /// </summary>
        private Sprite mc_blocker;
        private TextBase tf_result;
        private Sprite mc_statsHolder;
        private TextBase tf_championName;
        private ListBase list_tier;
        private ProgressBar cmp_experience;
        private ScrollableListBase list_stats;
        private ChampionLevelUpPortraitItem btn_champion;
        private SimpleButton btn_continue;
        private BattleRatingUpgrade mc_battleRatingUpgrade;

		public PowerUpResult() : base()
		{
			Name = "menu_powerUpResult";

            ViewId = "menu_powerUp_result";
			
			ShowFreemiumBar = false;

            BackgroundType = BackgroundType.Default;
            Mockup = "dh6_powerUp_result.png";

            // Fixed to three stats: health, attack and crit damage.
            ShowStats = new List<Type>();
            ShowStats.Add(Type.Health);
            ShowStats.Add(Type.Attack);
            ShowStats.Add(Type.CritDamage);
			
		}

		protected override void Init()
		{
			base.Init();

            // Kept for the XP-threshold lookups in ExpAnimationCompleHandler.
            _inventoryBridge = Root.GetBridge<InventoryBridge>();

            btn_champion = new ChampionLevelUpPortraitItem();
            btn_champion.Name = "btn_champion";
            btn_champion.ScaleX = btn_champion.ScaleY = 1.85f;
            btn_champion.X = 790;
            btn_champion.Y = 660;
            btn_champion.UseTapEvent = true;
            base.AddChild(btn_champion);

            mc_statsHolder = new Sprite();
            mc_statsHolder.Name = "mc_statsHolder";
            mc_statsHolder.X = 1068;
            mc_statsHolder.Y = 338;
            base.AddChild(mc_statsHolder);

            var list_statsBounds = new Rectangle(0, 0, 492, 372);
            // Stat rows are PowerUpStatItem instances inside a 492x372 area that scrolls
            // vertically. AddMask clips rows outside that area.
            list_stats = new ScrollableListBase(ListStrategies.STRATEGY_RANGE_Y_BOUNCE, typeof(PowerUpStatItem), list_statsBounds, null, 1, 1, 10, 0);
            list_stats.Name = "list_stats";
            list_stats.X = 12;
            list_stats.Y = 262;
            list_stats.AddMask();
            mc_statsHolder.AddChild(list_stats);

            // The XP bar starts empty. Its Percent is later driven by tweens or set directly.
            cmp_experience = new ProgressBar(menuHeroInventory.xpBarBackground, menuHeroInventory.xpBarFill, 0);
            cmp_experience.Name = "cmp_experience";
            cmp_experience.X = -5;
            cmp_experience.Y = 196;
            mc_statsHolder.AddChild(cmp_experience);

            list_tier = new ListBase(typeof(BitmapBase));
            list_tier.Name = "list_tier";
            list_tier.X = 202;
            list_tier.Y = 138;
            // Star icons come from TierItemCreationHandler rather than the default item type.
            list_tier.CreateItemFunction = TierItemCreationHandler;
            mc_statsHolder.AddChild(list_tier);

            tf_championName = new TextBase();
            tf_championName.Name = "tf_championName";
            tf_championName.X = -20;
            tf_championName.Y = 54;
            tf_championName.Width = 534;
            tf_championName.FontName = "BebasNeue";
            tf_championName.FontSize = 80;
            tf_championName.TextColor = 0xeaecf6;
            tf_championName.UseDefaultShadow = false;
            mc_statsHolder.AddChild(tf_championName);

            tf_result = new TextBase();
            tf_result.Name = "tf_result";
            tf_result.X = 537;
            tf_result.Y = 165;
            tf_result.Width = 1024;
            tf_result.FontName = "BebasNeue";
            // Uses the smaller 80pt title when the LOW_END shader define is present.
            tf_result.FontSize = (Ixtarex.Engine.ColladaFactory.FindShaderDefine("LOW_END")) ? 80 : 150;
            tf_result.TextColor = 0xeaecf6;
            tf_result.UseDefaultShadow = false;
            tf_result.StringID = "menu.promotechampion_splash_success_title";
            base.AddChild(tf_result);
            
            mc_battleRatingUpgrade = new BattleRatingUpgrade();
            mc_battleRatingUpgrade.Name = "mc_battleRatingUpgrade";
            mc_battleRatingUpgrade.Y = 110;
            mc_battleRatingUpgrade.ShowPlus = true;
            mc_battleRatingUpgrade.Visible = false;
            base.AddChild(mc_battleRatingUpgrade);

            // Added after the screen content and before the Continue button, so in child order it
            // sits above everything except Continue, which stays tappable during the animation.
            mc_blocker = Draw.DrawRectangleWithOutline(Global.Master, 0x000000, 0x000000, 1f);
            mc_blocker.Name = "mc_blocker";
            base.AddChild(mc_blocker);

            btn_continue = new SimpleButton(commonButton.btn_large);
            btn_continue.Name = "btn_continue";
            // Centred horizontally on the master stage width.
            btn_continue.X = (Global.Master.Width - btn_continue.Width) / 2;
            btn_continue.Y = 973;
            btn_continue.LabelID = "menu.common_btn_ok";
            btn_continue.SfxTouchEnd = "sfx_ui_confirm";
            base.AddChild(btn_continue);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
            // Handlers are attached only while the menu has focus and are detached in
            // UnregisterFocusedListeners.
            btn_continue.TouchEnd += ContinueTouchEndHandler;
            list_tier.ItemCountSet += TierItemCountSetHandler;
            list_stats.ItemData += StatsItemDataHandler;
            mc_blocker.TouchTap += BlockerTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
            btn_continue.TouchEnd -= ContinueTouchEndHandler;
            list_tier.ItemCountSet -= TierItemCountSetHandler;
            list_stats.ItemData -= StatsItemDataHandler;
            mc_blocker.TouchTap -= BlockerTouchEndHandler;
		}

        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // Voice-line suffix. Evolve keeps "levelup" and Awaken swaps in "ascension". For
            // example, a Group of "Fire Mage" with Evolve plays "vo_firemage_rt_levelup".
            string vo = "levelup";

            if (e.Param != null)
            {
                PowerUpResultParams param = (PowerUpResultParams)e.Param;
                OriginalChampion = param.OriginalChampion;
                PoweredUpChampion = param.PoweredUpChampion;
                ResultType = param.Type;
                // Null lists in the parameters leave the current values in place rather than
                // clearing them.
                if (param.AdditionalStats != null) AdditionalStats = param.AdditionalStats;
                if (param.SkillUps != null) SkillUps = param.SkillUps;

                if (param.Type == PowerUpResultType.Awaken)
                {
                    Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_hero_ascending");
                    vo = "ascension";
                    Root.GetBridge<SoundBridge>().PlayVO(String.Format("vo_{0}_rt_{1}", PoweredUpChampion.Group.ToLower().Replace(" ", string.Empty), vo), false);
                }

                if (param.Type == PowerUpResultType.Evolve)
                {
                    Root.GetBridge<SoundBridge>().PlayVO(String.Format("vo_{0}_rt_{1}", PoweredUpChampion.Group.ToLower().Replace(" ", string.Empty), vo), false);

                    Root.GetBridge<SoundBridge>().PlaySFX("m_ui_champion_promote");
                }

            }

            // Notifications are suspended under this menu's Name until OnPop resumes them with the
            // same key.
            Root.GetBridge<NotificationBridge>().SuspendNotifications(Name);
        }
        
        protected override void OnPop(object sender, EventArgs e)
        {
            base.OnPop(sender, e);

            Root.GetBridge<SoundBridge>().StopVOSFX();
            // Kills the XP tweens, then every tween tagged with this menu as cancelation token,
            // such as the star, tint and flash tweens.
            foreach (var t in list_tween)
            {
                t.Kill();
            }
            TweenMax.KillAllByCancelationToken(this);

            Root.GetBridge<NotificationBridge>().ResumeNotifications(Name);
        }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
		    base.OnFocusIn(sender, e);

            // The screen is built and animated only once until IsDataUpToDate is cleared again.
            if (IsDataUpToDate) return;
		    IsDataUpToDate = true;

            // if we don't have the original champion, set it with the one on the Hero screen
            if (OriginalChampion == null)
            {
                // Falls back to the champion currently selected in the inventory when the
                // parameters gave no original.
                OriginalChampion = Root.GetBridge<InventoryBridge>().GetChampionFromUniqueID(Root.GetBridge<InventoryBridge>().SelectedChampionID);
            }

		    // __ch is the resulting champion when one is known, otherwise the original. Name,
		    // stars and battle rating all read from it.
		    var __ch = PoweredUpChampion ?? OriginalChampion;
		    tf_championName.StringID = __ch.NameStrId;
            list_tier.ItemCount = __ch.DisplayStar;
            // Rows are the additional stats followed by ShowStats. For example, 2 additional stats
            // plus the 3 base stats gives 5 rows: rows 0–1 are additional and rows 2–4 are base
            // stats.
            list_stats.ItemCount = ShowStats.Count + AdditionalStats.Count;
            // The portrait starts on the original champion and is switched to the powered-up one
            // by the animations.
            btn_champion.ChampionVO = OriginalChampion;

            mc_blocker.SetFullScreen(Stage);
			mc_blocker.Visible = true;

            animationSpeed = 2000f;
            animationCnt = 0;
            list_tween = new List<TweenMax>();

            if (PoweredUpChampion != null)
            {
                // Character animation is triggered only when a powered-up champion was supplied.
                AnimateChampion(MorphemeMessage.ANIM_STATS_DONE);
            }

            mc_battleRatingUpgrade.oldBattleRating = 0;
            // Shows the battle-rating gain counting up from 0. For example, 1200 after and 1150
            // before displays +50.
            mc_battleRatingUpgrade.currentBattleRating = __ch.BattleRating - OriginalChampion.BattleRating;

            // levelup animation
            if (ResultType == PowerUpResultType.PowerUp)
            {
                // The start fill is read before XP is overwritten on the next line.
                float __xpFrom = OriginalChampion.LevelPercent;
                // XPForLevel must be correct from the begining, but the rest of original champion must be the previous state
                OriginalChampion.XP = __ch.XP;
                // When the level went up, the bar fills to 100% and the completion handler chains
                // the following levels. Otherwise it animates straight to the new fill.
                if (OriginalChampion.Level < __ch.Level)
                {
                    PlayExpAnimation(cmp_experience, __xpFrom, 1);
                }
                else
                {
                    PlayExpAnimation(cmp_experience, __xpFrom, __ch.LevelPercent);
                }

                return;
            }

            // evolve animation
            if (ResultType == PowerUpResultType.Evolve)
            {
                // Runs once the last star has finished growing in. It switches the portrait,
                // pulses the star's ScaleX, and uses an 800 ms tween with no animated properties
                // as a delay before OnShowSkillUpPopUp.
                TweenDelegate cb = (tween, param) =>
                {
                    // change champion image
                    btn_champion.ChampionVO = PoweredUpChampion;
					TweenMax.To(list_tier.GetItemByDataIndex(list_tier.ItemCount - 1), 150, new { ScaleX = 1.0f, Repeat = 1, RepeatAppliesEndValues = true, CancelationToken = this });
					TweenMax.To(this, 800, new { onComplete = new TweenDelegate(OnShowSkillUpPopUp), CancelationToken = this });
                };
                // From-tween: the newest star starts squashed to 0.7 wide, stretched to 5 tall and
                // at Alpha 5, then eases into its normal state.
                TweenMax.From(list_tier.GetItemByDataIndex(list_tier.ItemCount - 1), 500, new { Time = 0, ScaleX = 0.7f, ScaleY = 5f, Alpha = 5f, Ease = new EaseDelegate(Exponential.EaseIn), onComplete = cb, CancelationToken = this });

                Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gain-star");
                // For Evolve the XP bar is set directly without animating.
                cmp_experience.Percent = __ch.LevelPercent;
                Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_item_deselect");
                return;
            }

            // awaken animation
            if (ResultType == PowerUpResultType.Awaken)
            {
                PlayAwakenAnimation();
                return;
            }
		}
        /// <summary>
        /// Ends the Evolve sequence by hiding the blocker, marking it finished and showing the
        /// skill-up popup if there are skill-ups.
        /// </summary>
        private void OnShowSkillUpPopUp(ITween tween, object param)
        {
            mc_blocker.Visible = false;
            isAnimationFinished = true;

            // Check for any skills that need to be unlocked to show notification after main popup is closed.
            if ((SkillUps != null) && (SkillUps.Count > 0))
            {
                ShowSkillUpPopUp();
            }
        }

		/// <summary>
		/// Runs as each XP tween ends. Trace with original level 3, powered level 5 and MaxLevel
		/// 10. The first full bar raises the shown level to 4, and since 4 &lt; 5 the bar refills
		/// 0→1. The next full bar shows level 5, so it fills to the final percent and plays the
		/// voice line. That tween ends below 100%, so animationCnt is back to 0 and the sequence
		/// ends.
		/// </summary>
		private void ExpAnimationCompleHandler(ITween tween, object param)
		{
            animationCnt--;

            ProgressBar __bar = (ProgressBar)param;
            if (__bar.Percent >= 1)
            {
                if (btn_champion.VfxManager == null)
                {
                    btn_champion.VfxManager = Root.VfxManager;
                }
                btn_champion.PlayLevelUpVFX();
                Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_hero_level_up");
            }

            // Chains another fill only while the bar is full and the next level is still below
            // MaxLevel.
            if (__bar.Percent >= 1 && OriginalChampion.Level + 1 < OriginalChampion.MaxLevel)
            {
                ChampionVO __tmpLevel = OriginalChampion;
                __tmpLevel.Level = OriginalChampion.Level + 1;
                // need to be careful when it is the last level from Star 1
                if (__tmpLevel.Level < PoweredUpChampion.Level)
                {
                    // Thresholds for the new shown level. The target level is capped at MaxLevel,
                    // and a nonzero Saga is passed as a flag.
                    __tmpLevel.XPForLevel = this._inventoryBridge.GetXPForLevel(__tmpLevel.Star, __tmpLevel.Level + 1 >= __tmpLevel.MaxLevel ? (__tmpLevel.MaxLevel) : (__tmpLevel.Level + 1), __tmpLevel.Saga != 0);
                    __tmpLevel.XPForPreviousLevel = this._inventoryBridge.GetXPForLevel(__tmpLevel.Star, __tmpLevel.Level, __tmpLevel.Saga != 0);

                    PlayExpAnimation(__bar, 0, 1);
                }
                else
                {
                    PlayExpAnimation(cmp_experience, 0, PoweredUpChampion.LevelPercent);
                    Root.GetBridge<SoundBridge>().PlayVO(String.Format("vo_{0}_rt_levelup", PoweredUpChampion.Group.ToLower().Replace(" ", string.Empty)), false);
                }

                btn_champion.ChampionVO = __tmpLevel;
                
                // Briefly tints the portrait grey and back to mark the level change.
                TweenMax.To(btn_champion, 200, new { TintColor = 0x999999, Repeat = 1, RepeatAppliesEndValues = true, CancelationToken = this });

                return;
            }

            // level-up animation ended
            if (animationCnt == 0)
            {
                Root.GetBridge<SoundBridge>().PlaySFX("m_ui_train_success");
                Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_ui_hero_XP_increase");
                isAnimationFinished = true;
                // Check for any skills that need to be unlocked to show notification after main popup is closed.
                if (SkillUps != null && SkillUps.Count > 0)
                {
                    ShowSkillUpPopUp();
                }

                btn_champion.ChampionVO = PoweredUpChampion;
                mc_blocker.Visible = false;
                mc_battleRatingUpgrade.ShowAnimation();
            }
		}

        private void BlockerTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Each tap halves the speed for tweens started later, with 300 ms as the floor (2000 →
            // 1000 → 500 → 300). Running tweens have their remaining Duration halved too.
            animationSpeed *= 0.5f;
            animationSpeed = Math.Max(animationSpeed, 300);

            foreach (var t in list_tween)
            {
                if (!t.IsComplete)
                {
                    t.Duration *= 0.5f;
                }
            }
        }

        private void ContinueTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
			// Skips only when there are skill-ups and the animation is unfinished. Otherwise
			// Continue leaves, even mid-animation. Awaken sets isAnimationFinished at once, so for
			// Awaken Continue always leaves.
			if( SkillUps != null && SkillUps.Count > 0 && !isAnimationFinished )
			{
				isAnimationFinished = true;
				if( ResultType == PowerUpResultType.Evolve )
				{
					// Kills the star tweens and forces the newest star to its final scale, filters
					// and alpha, since the tweens no longer reach it.
					TweenMax.KillAllByCancelationToken(this);
					list_tier.GetItemByDataIndex(list_tier.ItemCount - 1).ScaleX = list_tier.GetItemByDataIndex(list_tier.ItemCount - 1).ScaleY = 1.0f;
					list_tier.GetItemByDataIndex(list_tier.ItemCount - 1).Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[0];
					list_tier.GetItemByDataIndex(list_tier.ItemCount - 1).Alpha = 1.0f;
					ShowSkillUpPopUp();
				}
				else if( ResultType == PowerUpResultType.PowerUp )
				{
					Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_ui_hero_XP_increase");
					foreach( var t in list_tween ) 
					{ 
						t.Kill(); 
					}
					TweenMax.KillAllByCancelationToken(this);
					// Jumps the bar and portrait to the final state that the level-up chain would
					// have reached.
					ChampionVO __ch = PoweredUpChampion ?? OriginalChampion;
					cmp_experience.Percent = __ch.LevelPercent;
                    btn_champion.ChampionVO = __ch;

                    // Check for any skills that need to be unlocked to show notification after main popup is closed.
                    if ((SkillUps != null) && (SkillUps.Count > 0))
                    {
                        ShowSkillUpPopUp();
                    }
				}
			}
			else
			{
				Root.GetBridge<SoundBridge>().StopLoopedSFX("sfx_ui_hero_XP_increase");
                // After an Evolve, returns to the champion inventory when one is on the stack,
                // removing every menu above it. Otherwise it pops just this menu.
                if (ResultType == PowerUpResultType.Evolve && MenuStack.GetMenuByType<Inventory.ChampionInventory>() != null)
                {
                    MenuStack.PopAllAbove(typeof(Inventory.ChampionInventory));
                }
                else
                {
                    MenuStack.Pop();
                }
			}
        }

		private void StatsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
            PowerUpStatItem __stat = (PowerUpStatItem)e.DisplayItem;
            
            // Indices below AdditionalStats.Count are extra stats. The rest map onto ShowStats
            // after subtracting that count.
            if (e.ItemIndex < AdditionalStats.Count) // Skills
            {
                var ix = e.ItemIndex;

                PowerUpStat stat = AdditionalStats[ix];

                Type type;
                // The case-insensitive parse sets StatType only on success. On failure, `type`
                // holds the enum's default value, which is still used for formatting below.
                if (Enum.TryParse<Type>(stat.StatName, true, out type))
                {
                    __stat.StatType = type;
                }

                __stat.StatName = stat.StatName;

                __stat.StatValue = stat.StatValue;
                __stat.StatPoweredUp = stat.StatModified;

                // Positive values get a "+" prefix. For example, 5 becomes "+" followed by the
                // formatted 5.
                __stat.StatValueStr = "" + (stat.StatValue > 0 ? "+" : "") + InventoryBridge.GetFormattedStatValue(type, stat.StatValue);
                __stat.StatPoweredUpStr = InventoryBridge.GetFormattedStatValue(type, stat.StatModified);
            }
            else // Stats
            {
                var ix = e.ItemIndex - AdditionalStats.Count;

                __stat.StatName = OriginalChampion.GetStatName(ShowStats[ix]);
                // Base stats are rounded to whole numbers before display.
                __stat.StatValue = (float)Math.Round(OriginalChampion.GetBaseStat(ShowStats[ix]));
                if (PoweredUpChampion != null)
                {
                    __stat.StatPoweredUp = (float)Math.Round(PoweredUpChampion.GetBaseStat(ShowStats[ix]));
                }
                else
                {
                    // int.MinValue is written when there is no powered-up champion to compare
                    // against.
                    __stat.StatPoweredUp = int.MinValue;
                }
            }
		}

        private DisplayObject TierItemCreationHandler(int itemIndex, object[] args)
        {
            // Every star uses one icon chosen from the resulting champion: awakened, weak if the
            // champion cannot be awakened, or normal otherwise.
            var asset = commonIcons.icon_star;
            var __ch = PoweredUpChampion ?? OriginalChampion;
            if (__ch.Awakened)
                asset = commonIcons.icon_star_awaken;
            else if (!__ch.CanBeAwakened)
                asset = commonIcons.icon_star_weak;

            BitmapBase icon = new BitmapBase(asset);
            icon.Center();
            icon.Name = "item_" + itemIndex;
			// Stars are spaced 44 px apart, starting at 0.
			icon.X = 44 * itemIndex;
			icon.Y = 0;
			
            return icon;
        }

        private void TierItemCountSetHandler(object sender, EventArgs e)
        {
            // Centres the star row within the 534-px name width, then shifts it 8 px left. For
            // example, 5 stars gives (534 − 220) / 2 − 8 = 149.
            list_tier.X = (534 - 44 * list_tier.ItemCount) / 2 - 8;
        }

        public void AnimateChampion(MorphemeMessage animationID)
        {
            Root.GetBridge<AnimationBridge>().SetCharacterAnimation(animationID);
        }

        public override void OnBackKeyPress()
        {
            // The back key acts like Continue, but only while that button is visible.
            if (btn_continue.Visible)
            {
                ContinueTouchEndHandler(null, null); 
            }
        }

        // Called from Promote and LevelUp result screens after power up is complete.
        // This function checks if any champion's skills were unlocked and shows Notification popup if so.
        private void ShowSkillUpPopUp()
        {
            // The popup receives the original champion and the skill-up list and is shown on the
            // popup layer.
            var ch = new ChampionSkillUpPopUp(OriginalChampion, SkillUps);
            ch.Name = "mc_popUp";

            Root.LayerPopUps.AddChild(ch);
            ch.Show();
            // The handler detaches itself when the popup leaves the stage.
            ch.RemovedFromStage += RemovedFromStageHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            var popup = sender as ChampionSkillUpPopUp;
            popup.RemovedFromStage -= RemovedFromStageHandler;
        }

        private void PlayExpAnimation(ProgressBar item, float xpFrom, float xpTo)
        {
            // Each call restarts the looped XP sound, which is stopped when the sequence ends or
            // is skipped.
            Root.GetBridge<SoundBridge>().PlayLoopedSFX("sfx_ui_hero_XP_increase", false);

            // Counted before the tween starts, so its completion handler can tell whether any
            // other XP tween is still running.
            animationCnt++;
            item.Percent = xpFrom;
            // Duration scales with the distance to fill. For example, at 2000 ms going from 0.25
            // to 1 takes 1500 ms. xpTo is capped at 1, and the bar itself is passed to the
            // completion handler.
            TweenMax animation = TweenMax.To(item, (int)(animationSpeed * (Math.Min(xpTo, 1) - xpFrom)), new { Percent = Math.Min(xpTo, 1), onComplete = new TweenDelegate(ExpAnimationCompleHandler), onCompleteParams = item, CancelationToken = this });
            list_tween.Add(animation);
        }

        private void PlayAwakenAnimation()
        {
            // A white rectangle matching the portrait's hit area, position and scale, starting
            // invisible.
            var flash = Draw.DrawRectangle(btn_champion.HitRect, 0xFFFFFF);
            flash.Name = "mc_flash";
            flash.X = btn_champion.X;
            flash.Y = btn_champion.Y;
            flash.ScaleX = flash.ScaleY = btn_champion.ScaleX;
            flash.Alpha = 0;
            base.AddChild(flash);

            // Marked finished up front so Continue leaves directly instead of trying to skip.
            isAnimationFinished = true;

            TweenDelegate cb = (tween, param) =>
            {
                mc_blocker.Visible = false;
                RemoveChild(flash);

                mc_battleRatingUpgrade.ShowAnimation();
            };

            TweenDelegate cb2 = (tween, param) =>
            {
                btn_champion.ChampionVO = PoweredUpChampion;
            };
            // cb runs when the tween starts, unblocking the screen, removing the flash and
            // revealing the battle-rating gain. cb2 runs on completion and switches the portrait
            // to the awakened champion.
            TweenMax.To(flash, 500, new { AlphaMultiplier = 100, Time = 1, Repeat = 1, RepeatAppliesEndValues = true, onComplete = cb2, onStart = cb, CancelationToken = this });
        }
	}
}
