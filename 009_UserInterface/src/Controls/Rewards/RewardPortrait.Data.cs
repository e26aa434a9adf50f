/*
 * Stores a reward tile's state and lets callers read or write it by integer token as well as by
 * property. dly maps a member name of this class to a token 1 to 26 and puts the inheritance level
 * in the bits from 24 up. It hands any name it does not know to ButtonBase.dte with the level
 * raised by one. GetFastValue and SetFastValue take a token and a level: at level 0 they switch on
 * the token, otherwise they forward to the base class with the level lowered by one. Setting
 * RewardVO redraws the tile through RefreshData, and setting Amount reformats the amount text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.GearItem;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.Rewards
{
    using ChampionPortraitItem = UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem;
    public partial class RewardPortrait
    {
        /// <summary>
        /// Reward shown by the tile. RefreshData, PlayAnimation, FinishAnimation and Show all read
        /// it, and the last three dereference it without a null check, so it must be assigned
        /// before any of them runs.
        /// </summary>
        private RewardVO _rewardVo;
        
        /// <summary>
        /// Position and size of the champion portrait's moba icon in mc_portraitHolder coordinates,
        /// measured once in the constructor. RefreshData reuses it to place that icon after moving
        /// it into the holder for champion rewards.
        /// </summary>
        private Rectangle mobaIconBounds;
        
        /// <summary>
        /// Container for every visual of the tile. PlayAnimation scales and fades it as a whole. It
        /// stays hidden until Show, ShowIconOnly, ShowIconWithFrame or the animation's delayed
        /// callback makes it visible.
        /// </summary>
        protected Sprite mc_portraitHolder;
        
        /// <summary>
        /// RefreshData makes at most one of the shard, outfit, champion, gear and icon views
        /// visible, chosen by the reward type.
        /// </summary>
        protected ChampionShardsPortraitItem mc_championShardPortrait;
        
        protected ChampionOutfitPortraitItem mc_championOutfitPortrait;
        
        protected ChampionPortraitItem mc_championPortrait;
        
        /// <summary>
        /// Amount label. It holds a formatted number, except for energy refill and max-up rewards,
        /// where RefreshData or Show write a label instead.
        /// </summary>
        protected TextBase tf_amount;
        
        protected GearFullInfoItem mc_gearItem;
        
        /// <summary>
        /// Bitmap used for every currency and item reward type; RefreshData sets its image path and
        /// size for each type.
        /// </summary>
        protected BitmapBase mc_rewardIcon;
        
        protected Sprite mc_background;
        
        protected Sprite mc_frame;
        
        /// <summary>
        /// White overlay covering the whole tile. PlayAnimation fades it out for non-gear rewards;
        /// RefreshData hides it for gear.
        /// </summary>
        protected Sprite mc_light;
        
        /// <summary>
        /// Holds the looping VFX that PlayAnimation adds; its children are cleared the first time
        /// the tile leaves the stage.
        /// </summary>
        protected WorldDisplay mc_vfxPortraitGlow;
        
        public RewardVO RewardVO
        {
            get {
                return _rewardVo;
            }
            // Every assignment, even of the same object or of null, reruns RefreshData, which
            // resets the visibility of all content views before choosing one.
            set {
                _rewardVo = value;
                RefreshData();
            }
        }
        
        public Int32 Amount
        {
            get {
                return _amount;
            }
            // Updates the label on each write. PlayAnimation tweens this property by name toward
            // the reward amount. Token 2 of SetFastValue writes _amount without touching the text,
            // while token 16 comes through here.
            set {
                _amount = value;
                tf_amount.Text = TextUtilities.FormatNumber(_amount);
            }
        }
        
        /// <summary>
        /// When true, TouchTapHandler treats a tap like a hold and opens the reward details.
        /// RefreshData sets it for every reward type it handles except InventoryUpgrade.
        /// </summary>
        public Boolean UseTapEvent
        {
            get;
            set;
        }
        
        /// <summary>
        /// Makes GetCurrencyIcon look up the shop variant of a currency icon. RefreshData reads it,
        /// so set it before assigning RewardVO.
        /// </summary>
        public Boolean UseShopIcon
        {
            get;
            set;
        }
        
        /// <summary>
        /// Sound id that PlayAnimation stores and plays once its delay has passed and Root is set;
        /// null plays nothing.
        /// </summary>
        public String RewardAnimationSound
        {
            get;
            set;
        }
        
        /// <summary>
        /// Blocks the details popup for holds and also for taps, since TouchTapHandler goes through
        /// TouchHoldHandler.
        /// </summary>
        public Boolean IsHoldDisabled
        {
            get;
            set;
        }
        
        /// <summary>
        /// Read-only views of child objects, for code that animates or moves them from outside.
        /// SetFastValue accepts tokens 21 to 25 for these but changes nothing.
        /// </summary>
        public TextBase AmountTextField
        {
            get {
                return tf_amount;
            }
        }
        
        public Sprite AssetFlash
        {
            get {
                return mc_light;
            }
        }
        
        public Sprite AssetIcon
        {
            get {
                return mc_rewardIcon;
            }
        }
        
        public Sprite AssetFrame
        {
            get {
                return mc_frame;
            }
        }
        
        public WorldDisplay AssetGlow
        {
            get {
                return mc_vfxPortraitGlow;
            }
        }
        
        /// <summary>
        /// Set to true by PlayAnimation's delayed completion or by FinishAnimation; nothing in this
        /// class sets it back to false.
        /// </summary>
        public Boolean AnimationFinished
        {
            get;
            set;
        }

        /// <summary>
        /// Writes a member by token. A nonzero level means the member belongs to an ancestor, so
        /// the call goes to the base method with the level lowered by one. At level 0 the token
        /// alone selects the member.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }

            // Tokens 1 to 14 write backing fields directly with no side effects. Tokens 15 to 20
            // and 26 go through the property setters, so token 15 runs RefreshData and token 16
            // updates the amount text.
            switch (token)
            {
                // Tokens 21 to 25 are the read-only asset properties; a write to them is accepted
                // and dropped.
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                    {
                        break;
                    }

                case 1:
                    {
                        // Each cast throws InvalidCastException when value has another type. For
                        // the Int32 and Boolean cases, a null value throws NullReferenceException
                        // on unboxing.
                        _rewardVo = (RewardVO)value;
                        break;
                    }

                case 2:
                    {
                        _amount = (Int32)value;
                        break;
                    }

                case 3:
                    {
                        mobaIconBounds = (Rectangle)value;
                        break;
                    }

                case 4:
                    {
                        mc_portraitHolder = (Sprite)value;
                        break;
                    }

                case 5:
                    {
                        mc_championShardPortrait = (ChampionShardsPortraitItem)value;
                        break;
                    }

                case 6:
                    {
                        mc_championOutfitPortrait = (ChampionOutfitPortraitItem)value;
                        break;
                    }

                case 7:
                    {
                        mc_championPortrait = (ChampionPortraitItem)value;
                        break;
                    }

                case 8:
                    {
                        tf_amount = (TextBase)value;
                        break;
                    }

                case 9:
                    {
                        mc_gearItem = (GearFullInfoItem)value;
                        break;
                    }

                case 10:
                    {
                        mc_rewardIcon = (BitmapBase)value;
                        break;
                    }

                case 11:
                    {
                        mc_background = (Sprite)value;
                        break;
                    }

                case 12:
                    {
                        mc_frame = (Sprite)value;
                        break;
                    }

                case 13:
                    {
                        mc_light = (Sprite)value;
                        break;
                    }

                case 14:
                    {
                        mc_vfxPortraitGlow = (WorldDisplay)value;
                        break;
                    }

                case 15:
                    {
                        this.RewardVO = (RewardVO)value;
                        break;
                    }

                case 16:
                    {
                        this.Amount = (Int32)value;
                        break;
                    }

                case 17:
                    {
                        this.UseTapEvent = (Boolean)value;
                        break;
                    }

                case 18:
                    {
                        this.UseShopIcon = (Boolean)value;
                        break;
                    }

                case 19:
                    {
                        this.RewardAnimationSound = (String)value;
                        break;
                    }

                case 20:
                    {
                        this.IsHoldDisabled = (Boolean)value;
                        break;
                    }

                case 26:
                    {
                        this.AnimationFinished = (Boolean)value;
                        break;
                    }

                default:
                    // Any token outside 1 to 26, for example 0 or 27, throws FastAccessException.
                    throw (new FastAccessException(token));
            }
        }

        /// <summary>
        /// Reads a member by token, with the same level forwarding as SetFastValue. Value types
        /// such as _amount and mobaIconBounds come back boxed, so the caller gets a copy.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }

            // Unlike writes, tokens 21 to 25 return their child objects here, so every token 1 to
            // 26 is readable.
            switch (token)
            {
                case 1:
                    {
                        return _rewardVo;
                    }

                case 2:
                    {
                        return _amount;
                    }

                case 3:
                    {
                        return mobaIconBounds;
                    }

                case 4:
                    {
                        return mc_portraitHolder;
                    }

                case 5:
                    {
                        return mc_championShardPortrait;
                    }

                case 6:
                    {
                        return mc_championOutfitPortrait;
                    }

                case 7:
                    {
                        return mc_championPortrait;
                    }

                case 8:
                    {
                        return tf_amount;
                    }

                case 9:
                    {
                        return mc_gearItem;
                    }

                case 10:
                    {
                        return mc_rewardIcon;
                    }

                case 11:
                    {
                        return mc_background;
                    }

                case 12:
                    {
                        return mc_frame;
                    }

                case 13:
                    {
                        return mc_light;
                    }

                case 14:
                    {
                        return mc_vfxPortraitGlow;
                    }

                case 15:
                    {
                        return this.RewardVO;
                    }

                case 16:
                    {
                        return this.Amount;
                    }

                case 17:
                    {
                        return this.UseTapEvent;
                    }

                case 18:
                    {
                        return this.UseShopIcon;
                    }

                case 19:
                    {
                        return this.RewardAnimationSound;
                    }

                case 20:
                    {
                        return this.IsHoldDisabled;
                    }

                case 21:
                    {
                        return AmountTextField;
                    }

                case 22:
                    {
                        return AssetFlash;
                    }

                case 23:
                    {
                        return AssetIcon;
                    }

                case 24:
                    {
                        return AssetFrame;
                    }

                case 25:
                    {
                        return AssetGlow;
                    }

                case 26:
                    {
                        return this.AnimationFinished;
                    }

                default:
                    throw (new FastAccessException(token));
            }
        }

        /// <summary>
        /// Built on the first dly call and then kept for the life of the process. Its 26 entries
        /// map this class's member names to tokens 1 to 26, matching the cases in the two accessors
        /// above.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls build the
        /// map only once. Every later lookup also takes that lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int dly(FastTokenKey fastTokenKey, Int32 level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(26)
                {
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "_rewardVo"),
                        1
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "_amount"),
                        2
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "mobaIconBounds"),
                        3
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "mc_portraitHolder"),
                        4
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "mc_championShardPortrait"),
                        5
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "mc_championOutfitPortrait"),
                        6
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "mc_championPortrait"),
                        7
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "tf_amount"),
                        8
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "mc_gearItem"),
                        9
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "mc_rewardIcon"),
                        10
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "mc_background"),
                        11
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "mc_frame"),
                        12
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "mc_light"),
                        13
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "mc_vfxPortraitGlow"),
                        14
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "RewardVO"),
                        15
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "Amount"),
                        16
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "UseTapEvent"),
                        17
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "UseShopIcon"),
                        18
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "RewardAnimationSound"),
                        19
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "IsHoldDisabled"),
                        20
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "AmountTextField"),
                        21
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "AssetFlash"),
                        22
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "AssetIcon"),
                        23
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "AssetFrame"),
                        24
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "AssetGlow"),
                        25
                    },
                    {
                        new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Rewards.RewardPortrait", "AnimationFinished"),
                        26
                    }
                };
            }

            int token;

            // A name this class does not declare is passed to ButtonBase.dte with the level plus
            // one, so each step up the hierarchy raises the level by one.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = ButtonBase.dte(fastTokenKey, level + 1);
            }
            else
            {
                // A known name carries the level in the bits from 24 up and the token in the low
                // bits. For example, "Amount" at level 0 gives 16, and at level 1 it gives 16 | (1
                // << 24) = 16777232.
                token |= (level << 24);
            }

            return token;
        }
    }
}
