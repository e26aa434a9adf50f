/*
 * Shows one arena reward as an icon with an amount label next to it, built from a RewardVO.
 * Assigning RewardVO runs RefreshDisplay, which clears the icon container and fills it with either
 * a bitmap or a portrait control chosen by reward type. It then writes a single amount or a range,
 * resizes the stored bounds, and aligns the label beside the icon. UpdateLocalBounds returns that
 * stored rectangle instead of measuring the children. The IFastAccess methods and GetToken map
 * member names to integer tokens and read or write members by token, handing higher levels or
 * unmatched names to Sprite.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Arena.Controls
{
    [FastaccessClass]
    public class ArenaRewardItem : Sprite, IFastAccess
    {
        #region Data

        /// <summary>
        /// Fixed local bounds reported to layout: 150 wide for a single amount, 250 wide when a
        /// range is shown.
        /// </summary>
        private Rectangle _bounds;

        private RewardVO _rewardVO;

        /// <summary>
        /// Holds the reward icon; RefreshDisplay removes and rebuilds its children on every
        /// RewardVO assignment.
        /// </summary>
        private Sprite mc_icon;

        private TextBase tf_amount;

        private static Dictionary<FastTokenKey, int> _fastAccessMap;
        #endregion

        #region Properties

        /// <summary>
        /// The value must not be null, because the setter calls RefreshDisplay, which reads its
        /// Type at once.
        /// </summary>
        public RewardVO RewardVO
        {
            get { return _rewardVO; }
            set
            {
                _rewardVO = value;
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Setting this only swaps the reference; the new field is not added as a child here, but
        /// later refreshes write to and align it.
        /// </summary>
        public TextBase AmountField
        {
            get { return tf_amount; }
            set { tf_amount = value; }
        }

        #endregion Properties

        #region Constructor

        public ArenaRewardItem()
        {
            //mc_icon
            mc_icon = new Sprite();
            mc_icon.Name = "mc_icon";
            mc_icon.Y = 15;
            AddChild(mc_icon);

            //tf_amount
            tf_amount = new TextBase();
            tf_amount.Name = "tf_amount";
            tf_amount.Width = 10;
            tf_amount.Height = 50;
            tf_amount.Y = 13;
            tf_amount.FontName = "LatinTitle";
            tf_amount.FontSize = 50;
            tf_amount.TextColor = 0x9698F4u;
            tf_amount.UseDefaultShadow = false;
            tf_amount.IsUpperCase = false;
            // Alignment is chosen once, from the language current at construction: right for
            // Arabic Modern Standard, left otherwise.
            tf_amount.Align = (LocalizationManager.CurrentLanguage == LanguageInfo.ArabicModernStandard) ? TextFormatAlign.RIGHT : TextFormatAlign.LEFT;
            tf_amount.AntiSpillType = AntiSpillType.ANTIALIAS_TYPE_ADVANCED;
            // A soft dark glow stands in for the default shadow, which is turned off above.
            tf_amount.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0x66000000u), 6, 6, 2, false) };
            AddChild(tf_amount);

            // Matches the single-amount bounds set in RefreshDisplay, so layout has a size before
            // any reward is assigned.
            _bounds = new Rectangle(-50, -30, 150, 200);
        }

        #endregion Constructor

        #region Overridden Methods

        /// <summary>
        /// Layout size depends only on whether a range is shown, not on the actual icon or text
        /// extents.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return _bounds;
        }

        #endregion

        #region Private Methods

        private void RefreshDisplay()
        {
            // Clearing first keeps repeated assignments from stacking old icons under the new one.
            mc_icon.RemoveAllChildren();
            var bmp = default(BitmapBase);
            var portraitItem = default(ChampionPortraitBase);
            // Bitmap cases only set bmp for the shared sizing step below. The two portrait cases
            // add their own child and leave bmp null, so that step skips them.
            switch (_rewardVO.Type)
            {
                case RewardType.Essence:
                    // Same path rule as the default case: the VO's IconPath under the "_loaded/"
                    // folder.
                    bmp = new BitmapBase("_loaded/" + _rewardVO.IconPath);
                    break;
                case RewardType.Energy:
                    bmp = new BitmapBase(_loaded.Energy);
                    break;
                case RewardType.EnergyPVP:
                    bmp = new BitmapBase(_loaded.EnergyPVP);
                    break;
                case RewardType.Hard:
                    bmp = new BitmapBase(_loaded.Hard);
                    break;
                case RewardType.GuildCurrency:
                    bmp = new BitmapBase(_loaded.GuildCurrency);
                    break;
                case RewardType.Soft:
                    bmp = new BitmapBase(_loaded.Soft);
                    break;
                case RewardType.PlayerXP:
                    bmp = new BitmapBase(_loaded.icon_xp);
                    break;
                case RewardType.RareStone:
                    bmp = new BitmapBase(_loaded.RareStone);
                    break;
                case RewardType.LightDarkStone:
                    bmp = new BitmapBase(_loaded.LightDarkStone);
                    break;
                case RewardType.NatureStone:
                    bmp = new BitmapBase(_loaded.NatureStone);
                    break;
                case RewardType.FireStone:
                    bmp = new BitmapBase(_loaded.FireStone);
                    break;
                case RewardType.WaterStone:
                    bmp = new BitmapBase(_loaded.WaterStone);
                    break;
                case RewardType.Shard:
                    {
                        // Ids are matched exactly; any id not listed falls back to the rare shard
                        // image.
                        if (_rewardVO.Id == "RareShard")
                        {
                            bmp = new BitmapBase(_loaded.RareShard);
                        }
                        else if (_rewardVO.Id == "LegendaryShard")
                        {
                            bmp = new BitmapBase(_loaded.LegendaryShard);
                        }
                        else if (_rewardVO.Id == "LightDarkShard")
                        {
                            bmp = new BitmapBase(_loaded.LightDarkShard);
                        }
                        else if (_rewardVO.Id == "MysteriousShard")
                        {
                            bmp = new BitmapBase(_loaded.MysteriousShard);
                        }
                        else
                        {
                            bmp = new BitmapBase(_loaded.RareShard);
                        }
                        break;
                    }
                case RewardType.GoldBoost:
                    bmp = new BitmapBase(_loaded.icon_doubleGold);
                    break;
                case RewardType.XpBoost:
                    bmp = new BitmapBase(_loaded.icon_doubleXP);
                    break;
                case RewardType.SummoningStone:
                    bmp = new BitmapBase(_loaded.SummoningStone);
                    break;
                case RewardType.LegendaryStone:
                    bmp = new BitmapBase(_loaded.LegendaryStone);
                    break;
                case RewardType.WarToken:
                    bmp = new BitmapBase(_loaded.WarToken);
                    break;
                case RewardType.EventCurrency:
                    // BasePath is emptied so the image comes only from the path CurrencyData
                    // returns for the reward Id.
                    bmp = new BitmapBase();
                    bmp.BasePath = "";
                    bmp.Img = CurrencyData.GetCurrencyIconPath(_rewardVO.Id);
                    break;
                case RewardType.ChampionShards:
                    {
                        // Shard portraits keep their own 0.62 scale and fixed offset and bypass
                        // the 100 by 100 bitmap sizing.
                        var item = new ChampionShardsPortraitItem();
                        item.Name = "mc_championShardPortrait";
                        item.ScaleX = 0.62f;
                        item.ScaleY = 0.62f;
                        item.X = -60f;
                        item.Y = -63f;
                        // Reads through the RewardVO property, which returns the same _rewardVO
                        // used elsewhere.
                        item.HeroId = RewardVO.Id;
                        item.Visible = true;
                        mc_icon.AddChild(item);
                    }
                    break;
                case RewardType.Champion:
                    portraitItem = new ChampionPortraitBase();
                    portraitItem.ScaleX = 0.4f;
                    portraitItem.ScaleY = 0.4f;
                    // Centres the portrait using Width and Height read after the 0.4 scale has
                    // been set.
                    portraitItem.X = portraitItem.Width * -0.5f;
                    portraitItem.Y = portraitItem.Height * -0.5f;
                    portraitItem.ChampionVO = _rewardVO.ChampionVO;
                    mc_icon.AddChild(portraitItem);
                    break;
                default:
                    bmp = new BitmapBase("_loaded/" + _rewardVO.IconPath);
                    break;
            }

            if (bmp != null)
            {
                // Every bitmap reward is forced to 100 by 100 and centred, whatever its source
                // size.
                bmp.Width = 100;
                bmp.Height = 100;
                bmp.Center();
                mc_icon.AddChild(bmp);
            }

            // A range is shown only when MaxAmount is strictly greater than Amount. For example,
            // Amount 5 with MaxAmount 10 takes the wide branch and shows both numbers. Equal
            // values, or a MaxAmount below Amount, show Amount alone. Both formats end with a
            // trailing space.
            if (_rewardVO.MaxAmount > _rewardVO.Amount)
            {
                _bounds = new Rectangle(-50, -30, 250, 200);
                tf_amount.Text = string.Format("{0}-{1} ", _rewardVO.Amount.FormatNumber(), _rewardVO.MaxAmount.FormatNumber());
            }
            else
            {
                _bounds = new Rectangle(-50, -30, 150, 200);
                tf_amount.Text = string.Format("{0} ", _rewardVO.Amount.FormatNumber());
            }
            // Runs after the text is set, so alignment uses the final label content, with a gap of
            // 2 between label and icon.
            PositionUtilities.AlignTextWithIcon(tf_amount, mc_icon, 2);
        }

        /// <summary>
        /// Level 0 means a member declared here; higher levels go to Sprite with the level reduced
        /// by one. Token 5 goes through the property setter and so refreshes the display. Token 2
        /// writes the field with no refresh. An unknown token at level 0 throws.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
                switch (token)
                {
                    case 1:
                        _bounds = (Rectangle)value;
                        break;
                    case 2:
                        _rewardVO = (RewardVO)value;
                        break;
                    case 3:
                        mc_icon = (Sprite)value;
                        break;
                    case 4:
                        tf_amount = (TextBase)value;
                        break;
                    case 5:
                        RewardVO = (RewardVO)value;
                        break;
                    case 6:
                        AmountField = (TextBase)value;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            else
                base.SetFastValue(token, level - 1, value);
        }

        /// <summary>
        /// Mirrors SetFastValue: tokens 1–6 at level 0, with any other token at that level
        /// throwing, and any other level forwarded to Sprite with one less level.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level == 0)
                switch (token)
                {
                    case 1:
                        return _bounds;
                    case 2:
                        return _rewardVO;
                    case 3:
                        return mc_icon;
                    case 4:
                        return tf_amount;
                    case 5:
                        return RewardVO;
                    case 6:
                        return AmountField;
                    default:
                        throw new FastAccessException(token);
                }
            return base.GetFastValue(token, level - 1);
        }

        /// <summary>
        /// Synchronized, so the lazy map creation below runs under a lock and the map is built only
        /// once.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int GetToken([KnownLeast("[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRewardItem")] FastTokenKey fastTokenKey, int level)
        {
            if (_fastAccessMap == null)
            {
                const string owner = "[UserInterface.dll]UserInterface.Menus.Arena.Controls.ArenaRewardItem";
                // Token numbers must match the cases in SetFastValue and GetFastValue.
                _fastAccessMap = new Dictionary<FastTokenKey, int>(6)
                {
                    { new FastTokenKey(owner, "_bounds"), 1 },
                    { new FastTokenKey(owner, "_rewardVO"), 2 },
                    { new FastTokenKey(owner, "mc_icon"), 3 },
                    { new FastTokenKey(owner, "tf_amount"), 4 },
                    { new FastTokenKey(owner, "RewardVO"), 5 },
                    { new FastTokenKey(owner, "AmountField"), 6 }
                };
            }

            int token;
            // Names not declared here are resolved by Sprite with level + 1, so tokens from the
            // base class carry a deeper level.
            if (!_fastAccessMap.TryGetValue(fastTokenKey, out token))
                token = Sprite.GetToken(fastTokenKey, level + 1);
            else
                token |= level << 24;
            return token;
        }

        #endregion
    }
}
