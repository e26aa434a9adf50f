/*
 * A sprite that shows one currency requirement as a small icon beside an owned/required count. The
 * constructor places the icon and text children at fixed positions. RefreshData fills them from a
 * DisplayCurrency, reading the owned amount from the player profile, and UpdateLocalBounds reports
 * a fixed 60 by 60 box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using MovieClip = Ixtarex.Engine.UI.Flash.Display.MovieClip;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls.Rewards;
using UserInterface.Managers;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActivityJournal
{
    internal class RoadmapActionCurrencyItem : Sprite
    {
        private Rectangle _bounds;

        private RewardPortrait mc_currency;
        private TextBase tf_count;

        public RoadmapActionCurrencyItem() : base()
        {
            this.mc_currency = new RewardPortrait();
            this.mc_currency.Name = "mc_icon";
            this.mc_currency.ScaleX = 0.33f;
            this.mc_currency.ScaleY = 0.33f;
            this.mc_currency.X = 33f;
            this.mc_currency.Y = 33f;
            this.AddChild(this.mc_currency);

            this.tf_count = new TextBase();
            this.tf_count.Name = "tf_count";
            this.tf_count.FontName = "LatinTitle";
            this.tf_count.FontSize = 50;
            this.tf_count.Align = TextFormatAlign.LEFT;
            this.tf_count.X = 75f;
            this.tf_count.Y = 30f;
            this.AddChild(this.tf_count);

            // UpdateLocalBounds returns this box whatever the children's positions, so the text at
            // X 75 lies outside the reported bounds.
            this._bounds = new Rectangle(0, 0, 60, 60);
        }

        public void RefreshData(DisplayCurrency displayCurrency, RootManager root)
        {
            CurrencyReward rewardData = new CurrencyReward();
            rewardData.Id = displayCurrency.Id;
            rewardData.Amount = displayCurrency.Amount;

            // Stays 0 when a shard id has no entry in the owned-shards dictionary.
            int owned = 0;

            RewardVO vo = new RewardVO(rewardData, root.GetBridge<InventoryBridge>(), false);

            // Ids containing "_shard" count as champion shards. Every "_shard" is removed so the
            // id can match the owned-shards keys, for example "x_shard" becomes "x". Other ids
            // look up the owned amount with the unmodified displayCurrency.Id.
            if (vo.Id.Contains("_shard"))
            {
                vo.Type = RewardType.ChampionShards;
                vo.Id = vo.Id.Replace("_shard", "");
                
                Dictionary<string, int> ownedShards = root.Profile.GetOwnedShards();
                if(ownedShards.ContainsKey(vo.Id))
                {
                    owned = ownedShards[vo.Id];
                }
            }
            else
            {
                owned = root.Profile.GetCurrencyAmount(displayCurrency.Id);
            }

            this.mc_currency.RewardVO = vo;
            this.mc_currency.ShowIconOnly();

            // Shows owned over required. Only the owned value passes through FormatNumber; the
            // required amount is printed as is.
            this.tf_count.Text = string.Format("{0}/{1}",
                TextUtilities.FormatNumber(owned, 3, 2, 2),
                displayCurrency.Amount);
        }

        public override Rectangle UpdateLocalBounds()
        {
            return this._bounds;
        }
    }
}
