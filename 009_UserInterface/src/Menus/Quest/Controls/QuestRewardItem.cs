/*
 * Shows one quest reward as a 100 by 100 icon with its formatted amount beside it; QuestItem uses
 * it as the item type of its reward list. Assigning RewardVO redraws at once. RefreshDisplay
 * clears the icon holder, then places either a scaled champion portrait or a bitmap chosen by
 * reward type, and finally aligns the amount text to the icon.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Utilities;

namespace UserInterface.Menus.Quest.Controls
{
    public class QuestRewardItem : Sprite
    {
        /////////////
        // GET SET //
        /////////////
        public RewardVO RewardVO
        {
            get
            {
                return _rewardVO;
            }
            // Each assignment redraws, so UseDetailedChampionInfo has to be set before RewardVO
            // for it to take effect.
            set
            {
                _rewardVO = value;
                RefreshDisplay();
            }
        }

        /// <summary>
        /// The icon holder and amount field are exposed so that a caller can restyle or reposition
        /// them.
        /// </summary>
        public Sprite AssetIcon => mc_icon;

        public TextBase AmountField => tf_amount;

        /// <summary>
        /// When set, a champion reward shows the champion's portrait (its stars and level) in
        /// place of an icon.
        /// </summary>
        public bool UseDetailedChampionInfo { get; set; }

        //////////
        // VAR ///
        //////////
        private RewardVO _rewardVO;
        private Sprite mc_icon;
        private TextBase tf_amount;

        public QuestRewardItem() : base()
        {
            mc_icon = new Sprite() { Name = "mc_icon", Y = 15f };
            AddChild(mc_icon);

            tf_amount = new TextBase() { Name = "tf_amount", Width = 200, Height = 30, FontName = "BebasNeue", FontSize = 50, TextColor = 0xEAECF6, UseDefaultShadow = false, IsUpperCase = false, Align = TextFormatAlign.LEFT, VAlign = TextFormatVAlign.CENTER, Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0x66000000), 6, 6, 2, false) } };
            AddChild(tf_amount);
        }

        /// <summary>
        /// A fixed 200 by 200 box, whatever the icon or amount actually covers.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return new Rectangle(0, 0, 200, 200);
        }

        private void RefreshDisplay()
        {
            // Clearing first means a new reward replaces the old icon instead of stacking on it.
            mc_icon.RemoveAllChildren();
            // The portrait path needs all three conditions. A champion reward without them falls
            // through to the switch below.
            if (UseDetailedChampionInfo && _rewardVO.Type == RewardType.Champion && _rewardVO.ChampionVO != null)
            {
                // Scaled and centred on mc_icon as the 100 by 100 icons are.
                ChampionPortraitBase portrait = new ChampionPortraitBase();
                portrait.ScaleX = 0.4f;
                portrait.ScaleY = 0.4f;
                portrait.X = portrait.Width * -0.5f;
                portrait.Y = portrait.Height * -0.5f;
                portrait.ChampionVO = _rewardVO.ChampionVO;
                mc_icon.AddChild(portrait);
                tf_amount.Text = _rewardVO.Amount.FormatNumber();
                PositionUtilities.AlignTextWithIcon(tf_amount, mc_icon, 2);
                // Returns early so that no bitmap is added on top of the portrait.
                return;
            }
            BitmapBase image;
            // Energy picks its PVP icon only when Id is exactly "EnergyPVP". Any type not listed,
            // including a champion on this path, falls back to the Hard icon.
            switch (_rewardVO.Type)
            {
                case RewardType.Energy:
                    if (_rewardVO.Id == "EnergyPVP")
                        image = new BitmapBase(Assets._loaded.EnergyPVP);
                    else
                        image = new BitmapBase(Assets._loaded.Energy);
                    break;
                case RewardType.Hard:
                    image = new BitmapBase(Assets._loaded.Hard);
                    break;
                case RewardType.Soft:
                    image = new BitmapBase(Assets._loaded.Soft);
                    break;
                case RewardType.PlayerXP:
                    image = new BitmapBase(Assets._loaded.icon_xp);
                    break;
                default:
                    image = new BitmapBase(Assets._loaded.Hard);
                    break;
            }
            // Whatever the source size, the bitmap is forced to 100 by 100 and centred on mc_icon.
            image.Width = 100;
            image.Height = 100;
            image.Center();
            mc_icon.AddChild(image);


            tf_amount.Text = _rewardVO.Amount.FormatNumber();
            PositionUtilities.AlignTextWithIcon(tf_amount, mc_icon, 2);
        }
    }
}
