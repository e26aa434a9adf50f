/*
 * Builds a reward tile that shows one reward as a currency icon, a champion, champion shards, an
 * outfit or a gear item, with an amount underneath. The constructor creates every view inside a
 * hidden holder. Assigning RewardVO runs RefreshData, which shows the one view that matches the
 * reward type. Show, ShowIconOnly, ShowIconWithFrame or PlayAnimation then reveal the holder.
 * PlayAnimation starts tweens tied to one cancellation token, and FinishAnimation kills them and
 * jumps to the same end state. Holding the tile, or tapping it when UseTapEvent is set, opens the
 * reward details through the player profile bridge.
 */
using Ixtarex.Aspects;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.GearItem;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.Rewards
{
    using ChampionPortraitItem = UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem;
    public partial class RewardPortrait : ButtonBase, IFastAccess
    {
        /// <summary>
        /// Starts at 1 to match the initial "1" label. On a fresh tile, PlayAnimation's amount
        /// tween counts up from this value.
        /// </summary>
        private int _amount = 1;

        /// <summary>
        /// Children are added in draw order, from the background at the bottom to the amount text
        /// on top, and most of them are centred on the holder origin.
        /// </summary>
        public RewardPortrait()
        {
            mc_portraitHolder = new Sprite
            {
                Name = "mc_portraitHolder"
            };
            AddChild(mc_portraitHolder);
            // Offset by half its size, so the 185 by 195 rectangle spans -92.5 to 92.5
            // horizontally and -97.5 to 97.5 vertically around the holder origin. The gear item,
            // frame and light are centred the same way.
            mc_background = Draw.DrawRectangle(185, 195, 0);
            mc_background.Name = "mc_background";
            mc_background.Alpha = 0.3f;
            mc_background.X = mc_background.Width * -0.5f;
            mc_background.Y = mc_background.Height * -0.5f;
            mc_portraitHolder.AddChild(mc_background);
            mc_vfxPortraitGlow = new WorldDisplay
            {
                Name = "mc_vfxPortraitGlow"
            };
            mc_portraitHolder.AddChild(mc_vfxPortraitGlow);
            mc_championPortrait = new ChampionPortraitItem
            {
                Name            = "mc_championPortrait",
                Width           = 184,
                Height          = 195,
                X               = 27.8f,
                Y               = 30.0f,
            };
            mc_portraitHolder.AddChild(mc_championPortrait);
            // Measured right after the portrait is added, so the bounds are in holder coordinates.
            // RefreshData places the moba icon on this rectangle once the icon is moved into the
            // holder.
            mobaIconBounds = mc_championPortrait.MobaIconAsset.GetBounds(mc_portraitHolder);
            mc_championShardPortrait = new ChampionShardsPortraitItem
            {
                Name        = "mc_championShardPortrait",
                ScaleX      = 0.95f,
                ScaleY      = 0.95f,
                X           = -97.0f,
                Y           = -95.0f
            };
            mc_portraitHolder.AddChild(mc_championShardPortrait);
            mc_championOutfitPortrait = new ChampionOutfitPortraitItem
            {
                Name        = "mc_championOutfitPortrait",
                ScaleX      = 0.7f,
                ScaleY      = 0.7f,
                X           = -87.0f,
                Y           = -78.0f
            };
            mc_portraitHolder.AddChild(mc_championOutfitPortrait);
            mc_gearItem = new GearFullInfoItem
            {
                Name        = "mc_gearItem",
                Width       = 184,
                Height      = 195,
                SfxTouchEnd = null,
            };
            mc_gearItem.X = mc_gearItem.Width * -0.5f;
            mc_gearItem.Y = mc_gearItem.Height * -0.5f;
            mc_portraitHolder.AddChild(mc_gearItem);
            mc_rewardIcon = new BitmapBase
            {
                Name = "mc_rewardIcon"
            };
            mc_portraitHolder.AddChild(mc_rewardIcon);
            mc_frame = Draw.DrawOutline(185, 195, 0, 0xffffff, 4);
            mc_frame.Name = "mc_frame";
            mc_frame.X = mc_frame.Width * -0.5f;
            mc_frame.Y = mc_frame.Height * -0.5f;
            mc_portraitHolder.AddChild(mc_frame);
            // White cover over the whole tile. Mouse input is turned off on it so it never takes
            // touches meant for the tile.
            mc_light = Draw.DrawRectangle(185, 195, 0xffffff);
            mc_light.Name = "mc_light";
            mc_light.X = mc_light.Width * -0.5f;
            mc_light.Y = mc_light.Height * -0.5f;
            mc_light.MouseChildren = false;
            mc_light.MouseEnabled = false;
            mc_portraitHolder.AddChild(mc_light);
            // Stays hidden until a show method or PlayAnimation's delayed callback makes it
            // visible.
            mc_portraitHolder.Visible = false;
            // A width of 184 at X -92 centres the label horizontally; Y 140 puts it below the
            // tile's bottom edge at 97.5.
            tf_amount = new TextBase {Name = "tf_amount", Width = 184, FontName = "BebasNeue", FontSize = 55, X = -92, Y = 140, Text = "1"};
            mc_portraitHolder.AddChild(tf_amount);
            SfxTouchEnd = null;
            // Fixed hit area equal to the background rectangle. UpdateLocalBounds returns it, so
            // neither the label below the tile nor the holder's 1.2 scale changes it.
            HitRect = mc_background.GetBounds(this);
            // This handler clears the glow VFX on the tile's first removal from the stage.
            RemovedFromStage += RewardPortraitRemovedFromStage;
        }

        /// <summary>
        /// Touch handlers are attached here and detached in Destroy, so each Init should be paired
        /// with one Destroy.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            TouchHold += TouchHoldHandler;
            TouchTap += TouchTapHandler;
        }

        protected override void Destroy()
        {
            base.Destroy();
            TouchHold -= TouchHoldHandler;
            TouchTap -= TouchTapHandler;
        }

        private void RewardPortraitRemovedFromStage(object sender, System.EventArgs e)
        {
            // The handler unsubscribes itself first, so the clean-up runs only on the first
            // removal.
            RemovedFromStage -= RewardPortraitRemovedFromStage;
            mc_vfxPortraitGlow.RemoveAllChildren();
        }

        /// <summary>
        /// Requires RewardVO to be set. Every tween waits delay before it starts, and all of them
        /// share _cancellationToken so FinishAnimation can stop them. The holder starts at alpha 0
        /// and scale 0.6 and grows to 1.2 with a back ease over 400, in the same units as delay.
        /// </summary>
        public void PlayAnimation(VFXManager vfxManager, int delay = 0, string sound = null)
        {
            // The effect is requested in manual release mode and loops. It stays in the glow
            // holder until the first removal from the stage clears that holder's children.
            var vfx = vfxManager.GetInstance("3d/VFX/menus/reward/vfx_menus_reward_screen_portrait.bdae", VFXManager.ReleaseMode.Manual);
            vfx.UniformScale = 100.0f;
            vfx.Loop = true;
            mc_vfxPortraitGlow.AddChild(vfx);
            mc_vfxPortraitGlow.ScaleX = 0.75f;
            mc_vfxPortraitGlow.ScaleY = 0.75f;
            mc_portraitHolder.Alpha = 0;
            mc_portraitHolder.ScaleX = 0.6f;
            mc_portraitHolder.ScaleY = 0.6f;
            RewardAnimationSound = sound;
            TweenDelegate func = (tween, param) => {
                                     mc_portraitHolder.Visible = true;
                                     if (Root != null && RewardAnimationSound != null)
                                    {
                                         Root.GetBridge<SoundBridge>().PlaySFX(RewardAnimationSound);
                                     }
                                 };
            TweenMax.To(mc_portraitHolder, 400, new { Delay = delay, Alpha = 1f, ScaleX = 1.2f, ScaleY = 1.2f, Ease = new EaseDelegate(Ixtarex.Engine.UI.Animation.Easing.Back.EaseOut) }, int.MinValue, _cancellationToken);

            // Energy refill and max-up tiles keep the label set by RefreshData, and a zero amount
            // is not counted. Any other amount counts from _amount, which is 1 on a fresh tile, up
            // to the reward amount over 500.
            if (_rewardVo.Type != RewardType.RefillEnergy && _rewardVo.Type != RewardType.EnergyMaxUp && _rewardVo.Amount != 0)
            {
                TweenMax.To(this, 500, new { Delay = delay, Amount = _rewardVo.Amount }, int.MinValue, _cancellationToken);
            }
            // Gear tiles flash the gear artwork down from full brightness, because their white
            // light is hidden. Other types fade the white light out over 1300.
            if (RewardVO.Type == RewardType.Gear)
            {
                TweenMax.From(mc_gearItem.Content, 1000, new { Delay = delay, Brightness = 1f }, int.MinValue, _cancellationToken);
            }
            else
            {
                TweenMax.To(mc_light, 1300, new { Delay = delay, Alpha = 0 }, int.MinValue, _cancellationToken);
            }
            // A tween on the tile lasting exactly delay serves as a timer. When it completes, the
            // holder becomes visible and the sound plays, so the tile stays invisible for the
            // whole delay.
            TweenMax.To(this, delay, new { OnComplete = func }, int.MinValue, _cancellationToken);
            // The label fades up from half alpha over 500, after the delay.
            TweenMax.From(tf_amount, 500, new { Delay = delay, Alpha = 0.5f }, int.MinValue, _cancellationToken);
            // Input stays off until a second timer of length delay completes. That timer turns
            // input back on and sets AnimationFinished, while the scale, amount and light tweens
            // may still be running.
            MouseEnabled = false;
            TweenDelegate animationFinished = (tween, param) => {
                                                  MouseEnabled = true;
                                                  AnimationFinished = true;
                                              };
            TweenMax.To(this, delay, new { OnComplete = animationFinished }, int.MinValue, _cancellationToken);
        }

        /// <summary>
        /// Skips to the end state of PlayAnimation. It stops every tween on the token, then sets
        /// the same final alpha, visibility, scale 1.2, amount and light alpha the tweens would
        /// have reached. Requires RewardVO to be set.
        /// </summary>
        public void FinishAnimation()
        {
            TweenMax.KillAllByCancelationToken(_cancellationToken);
            tf_amount.Alpha = 1;
            mc_portraitHolder.Alpha = 1;
            mc_portraitHolder.Visible = true;
            mc_portraitHolder.ScaleX = mc_portraitHolder.ScaleY = 1.2f;
            if (_rewardVo.Type != RewardType.RefillEnergy && _rewardVo.Type != RewardType.EnergyMaxUp && _rewardVo.Amount != 0)
            {
                Amount = _rewardVo.Amount;
            }
            // Gear tiles keep the light that RefreshData hid, so only other types need its alpha
            // set to zero.
            if (RewardVO.Type != RewardType.Gear)
            {
                mc_light.Alpha = 0;
            }
            MouseEnabled = true;
            AnimationFinished = true;
        }

        /// <summary>
        /// Reveals the tile without animation, hides the white light and writes the amount. Energy
        /// refill shows "MAX" instead. Every other type, EnergyMaxUp included, gets its numeric
        /// amount through the Amount setter.
        /// </summary>
        public override void Show()
        {
            mc_portraitHolder.Visible = true;
            mc_light.Visible = false;
            if (_rewardVo.Type == RewardType.RefillEnergy)
            {
                tf_amount.Text = "MAX";
                return;
            }

            Amount = _rewardVo.Amount;
        }

        /// <summary>
        /// Shows only the reward artwork and hides the label, frame, background and light.
        /// </summary>
        public void ShowIconOnly()
        {
            mc_light.Visible = false;
            tf_amount.Visible = false;
            mc_frame.Visible = false;
            mc_background.Visible = false;
            mc_portraitHolder.Visible = true;
        }

        /// <summary>
        /// Works like ShowIconOnly but leaves the frame and background as they were.
        /// </summary>
        public void ShowIconWithFrame()
        {
            tf_amount.Visible = false;
            mc_light.Visible = false;
            mc_portraitHolder.Visible = true;
        }

        /// <summary>
        /// Hides every content view and shows the frame, then turns on the one view for the reward
        /// type. Icon types set the bitmap path and size and continue to the shared code at the
        /// end. Champion, shard, gear and outfit types return early and never show the icon. With a
        /// null RewardVO, only the frame is left visible.
        /// </summary>
        protected virtual void RefreshData()
        {
            mc_frame.Visible = true;
            mc_championPortrait.Visible = false;
            mc_championPortrait.MobaIconAsset.Visible = false;
            mc_championShardPortrait.Visible = false;
            mc_gearItem.Visible = false;
            mc_rewardIcon.Visible = false;
            mc_championOutfitPortrait.Visible = false;
            if (RewardVO != null)
            {
                float offset = 0;
                float iconOffsetY = 0;
                mc_rewardIcon.BasePath = "./Menus/assets/png/";
                switch (RewardVO.Type)
                {
                    case RewardType.Essence:
                        UseTapEvent = true;
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Width = 180;
                        mc_rewardIcon.Height = 186;
                        mc_rewardIcon.Center();
                        break;
                    case RewardType.Hard:
                        UseTapEvent = true;
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 140;
                        mc_rewardIcon.Height = 140;
                        break;
                    case RewardType.HealthPotion:
                        UseTapEvent = true;
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 190;
                        mc_rewardIcon.Height = 190;
                        break;
                    case RewardType.GuildCurrency:
                    case RewardType.OutfitCurrency:
                    case RewardType.ChaosOrb:
                    case RewardType.ChaosOrbShard:
                    case RewardType.OutfitCurrencySNK:
                    case RewardType.SpeedStone:
                    case RewardType.SpeedShard:
                        UseTapEvent = true;
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 140;
                        mc_rewardIcon.Height = 140;
                        break;
                    case RewardType.Soft:
                        UseTapEvent = true;
                        // Soft looks up its icon by the enum name "Soft" rather than by
                        // RewardVO.Id.
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardType.Soft.ToString());
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 140;
                        mc_rewardIcon.Height = 140;
                        break;
                    case RewardType.EventCurrency:
                        UseTapEvent = true;
                        // Clears BasePath and drops the "_loaded/" prefix, so the looked-up path
                        // is used as it is. The id is cut at its first underscore and "Daily" is
                        // removed, so "DailyCandy_3" becomes "Candy".
                        mc_rewardIcon.BasePath = "";
                        string currencyId = RewardVO.Id.Split('_')[0].Replace("Daily", "");
                        mc_rewardIcon.Img = GetCurrencyIcon(currencyId);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 180;
                        mc_rewardIcon.Height = 180;
                        break;
                    case RewardType.InventoryUpgrade:
                        // The only handled type that leaves UseTapEvent as it was; its icon path
                        // is fixed rather than looked up.
                        mc_rewardIcon.Img = "_loaded/shop/icon_champion_inventory_slot.png";
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 160;
                        mc_rewardIcon.Height = 160;
                        break;
                    case RewardType.Energy:
                    case RewardType.EnergyPVP:
                        UseTapEvent = true;
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 160;
                        mc_rewardIcon.Height = 160;
                        break;
                    case RewardType.RefillEnergy:
                        UseTapEvent = true;
                        // A localisation key drives this label, and PlayAnimation does not count
                        // the amount for this type.
                        tf_amount.StringID = "menu.levelup_max";
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 160;
                        mc_rewardIcon.Height = 160;
                        break;
                    case RewardType.EnergyMaxUp:
                        UseTapEvent = true;
                        // The label is the localised text for that key followed by " + " and the
                        // amount; an amount of 5 gives "<text> + 5".
                        tf_amount.Text = string.Format("{0} + {1}", LocalizationManager.FromStringID("menu.levelup_max"),RewardVO.Amount);
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 160;
                        mc_rewardIcon.Height = 160;
                        break;
                    case RewardType.BronzeSkull:
                    case RewardType.SilverSkull:
                    case RewardType.GoldSkull:
                    case RewardType.PlayerXP:
                    case RewardType.GoldBoost:
                    case RewardType.XpBoost:
                    case RewardType.AllMobaChampAutoRenewal:
                    case RewardType.AllMobaChampFree:
                        UseTapEvent = true;
                        // These types take their icon path from RewardVO.IconPath instead of the
                        // currency lookup.
                        mc_rewardIcon.Img = "_loaded/" + RewardVO.IconPath;
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 160;
                        mc_rewardIcon.Height = 160;
                        break;
                    case RewardType.SummoningStone:
                    case RewardType.RareStone:
                    case RewardType.LegendaryStone:
                    case RewardType.FireStone:
                    case RewardType.WaterStone:
                    case RewardType.NatureStone:
                    case RewardType.LightDarkStone:
                    case RewardType.LegendaryLightDarkStone:
                    case RewardType.UltimateStone:
                    case RewardType.Shard:
                    case RewardType.PvpCurrency:
                    case RewardType.CowboyToken:
                    case RewardType.FoxNinjaToken:
                    case RewardType.HardSNK:
                    case RewardType.EnergySNK:
                        UseTapEvent = true;
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 160;
                        mc_rewardIcon.Height = 160;
                        break;
                    case RewardType.Champion:
                        mc_championPortrait.ChampionVO = RewardVO.ChampionVO;
                        // The moba icon is moved from the portrait into the holder and then sized
                        // to the rectangle measured in the constructor.
                        mc_portraitHolder.AddChild(mc_championPortrait.MobaIconAsset);
                        mc_championPortrait.MobaIconAsset.X = mobaIconBounds.X;
                        mc_championPortrait.MobaIconAsset.Y = mobaIconBounds.Y;
                        mc_championPortrait.MobaIconAsset.Width = mobaIconBounds.Width;
                        mc_championPortrait.MobaIconAsset.Height = mobaIconBounds.Height;
                        UseTapEvent = true;
                        mc_championPortrait.Visible = true;
                        return;
                    case RewardType.ChampionShards:
                        mc_championShardPortrait.HeroId = RewardVO.Id;
                        mc_championShardPortrait.Visible = true;
                        UseTapEvent = true;
                        return;
                    case RewardType.Gear:
                        mc_gearItem.GearVO = RewardVO.GearVO;
                        mc_gearItem.Visible = true;
                        // Gear hides the frame and light; PlayAnimation and FinishAnimation check
                        // for Gear so they leave the light alone.
                        mc_frame.Visible = false;
                        mc_light.Visible = false;
                        UseTapEvent = true;
                        return;
                    case RewardType.ChampionOutfit:
                        mc_championOutfitPortrait.HeroId = RewardVO.ChampionVO.HeroID;
                        mc_championOutfitPortrait.Visible = true;
                        UseTapEvent = true;
                        return;
                    case RewardType.WarToken:
                    case RewardType.WritOfWar:
                        UseTapEvent = true;
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 160;
                        mc_rewardIcon.Height = 160;
                        break;
                    case RewardType.JokerShard:
                        UseTapEvent = true;
                        mc_rewardIcon.Img = "_loaded/" + GetCurrencyIcon(RewardVO.Id);
                        mc_rewardIcon.Center();
                        mc_rewardIcon.Width = 160;
                        mc_rewardIcon.Height = 160;
                        break;
                }
                // A type with no case keeps the previous Img but still reaches these lines and
                // shows the icon.
                mc_rewardIcon.Bitmap.X += offset;
                mc_rewardIcon.Bitmap.Y += iconOffsetY;
                mc_rewardIcon.Visible = true;
            }
        }

        /// <summary>
        /// Looks up the shop icon path or the normal one for a currency id. When the lookup returns
        /// null, the id itself is used, so an unknown id "X" gives an Img of "_loaded/X" in most
        /// cases above.
        /// </summary>
        private string GetCurrencyIcon(string currency)
        {
            if (UseShopIcon)
            {
                return CurrencyData.GetShopCurrencyIconPath(currency) ?? currency;
            }
            return CurrencyData.GetCurrencyIconPath(currency) ?? currency;
        }
        
        /// <summary>
        /// Opens the reward details unless the stage has no RootManager under Global.RootName,
        /// holds are disabled, or a tutorial is running. The check uses the root found on the
        /// stage, while the call goes through the Root property.
        /// </summary>
        protected virtual void TouchHoldHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (!(Stage.GetChildByName(Global.RootName) is RootManager root))
            {
                return;
            }
            if (IsHoldDisabled || root.GetBridge<TutorialBridge>().IsTutorialRunning)
            {
                return;
            }
            Root.GetBridge<PlayerProfileBridge>().ShowRewardDetails(RewardVO);
        }

        protected virtual void TouchTapHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            // Taps reuse the hold path, so the same tutorial and IsHoldDisabled checks apply.
            if (UseTapEvent)
            {
                TouchHoldHandler(sender, touchEvent);
            }
        }

        public override Ixtarex.Engine.UI.Flash.Geom.Rectangle UpdateLocalBounds()
        {
            // Bounds come from the fixed HitRect set in the constructor, not from the children.
            return HitRect;
        }

        /// <summary>
        /// Shows the amount multiplied, rounded and coloured green, without changing _amount; the
        /// next Amount write replaces the text. Math.Round rounds halves to even, so 3 × 1.5 = 4.5
        /// shows 4, and 150 × 1.5 shows 225.
        /// </summary>
        public void MultiplyValue(float incentivizeMultiplier)
        {
            tf_amount.TextColor = 0x65fa23;
            tf_amount.Text = TextUtilities.FormatNumber(System.Math.Round(_amount * incentivizeMultiplier));
        }
    }
}
