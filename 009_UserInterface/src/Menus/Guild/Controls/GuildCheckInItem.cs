/*
 * Builds one selectable check-in tile that shows a percentage label and either a single reward
 * (big amount plus currency icon) or a vertical list of rewards. A caller assigns checkInData and
 * then calls RefreshData, which picks the layout from the reward count. For a multi-reward tile,
 * the list builds its rows through TabBtnCreateItemHandler, which reads the same checkInData.
 * IsSelected switches the tile between a highlighted look and a dimmed look.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using System.Collections.Generic;
using UserInterface.Assets;
using UserInterface.Bridges;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Utilities;

namespace UserInterface.Menus.Guild.Controls
{
    class GuildCheckInItem : Sprite, IFastAccess
    {
        string _currencyPath;
        BitmapBase mc_activeBg;
        TextBase tf_amount;
        TextBase tf_percent;
        BitmapBase mc_Icon;
        ListBase list_rewards;

        /// <summary>
        /// The selection state has no separate field: it is read back from whether the active
        /// background is visible. Setting false hides that background, removes the percent filters,
        /// switches the percent colour and fades the amount, icon and reward list to 0.2 alpha.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return mc_activeBg.Visible;
            }
            set
            {
                mc_activeBg.Visible = value;
                tf_percent.Filters = value ? TextColors.LightSkyBlueShadowLarge : new Filter[0];
                tf_percent.TextColor = (uint)(value ? 0xeaecf6 : 0x9698f4);
                tf_amount.Alpha = value ? 1f : .2f;
                mc_Icon.Alpha = value ? 1f : .2f;
                list_rewards.Alpha = value ? 1f : .2f;
            }
        }
        public string Percent
        {
            get
            {
                return tf_percent.Text;
            }
            set
            {
                tf_percent.Text = value;
            }
        }
        public List<LevelRewardData> checkInData { get; set; }
        public string Amount
        {
            get
            {
                return tf_amount.Text;
            }
            set
            {
                tf_amount.Text = value;
            }
        }
        /// <summary>
        /// Setting a path reloads the icon bitmap at once, so assigning the same value again loads
        /// it again.
        /// </summary>
        public string CurrencyPath
        {
            get
            {
                return _currencyPath;
            }
            set
            {
                _currencyPath = value;
                mc_Icon.LoadBitmap(_currencyPath);
            }
        }

        public GuildCheckInItem()
        {
            mc_activeBg = new BitmapBase(menuGuild.guild_home_frame_checkin_selected);
            mc_activeBg.Name = "mc_activeBg";
            AddChild(mc_activeBg);

            tf_percent = new TextBase();
            tf_percent.Name = "tf_percent";
            tf_percent.X = 5;
            tf_percent.Y = 32;
            tf_percent.FontName = "Roboto-Bold";
            tf_percent.FontSize = 30;
            tf_percent.TextColor = 0x9698f4;
            tf_percent.Width = 200;
            tf_percent.Align = TextFormatAlign.CENTER;
            tf_percent.Text = "15%";
            tf_percent.Filters = TextColors.LightSkyBlueShadowLarge;

            AddChild(tf_percent);
            // Starts with the bundled guild currency bitmap until CurrencyPath replaces it.
            mc_Icon = new BitmapBase(_loaded.GuildCurrency);
               
            mc_Icon.Name = "mc_Icon";
            mc_Icon.ScaleX = mc_Icon.ScaleY = 1.8f;
            mc_Icon.X = 10;
            mc_Icon.Y = 60;
            AddChild(mc_Icon);

            tf_amount = new TextBase();
            tf_amount.Name = "tf_amount";
            tf_amount.X = 0;
            tf_amount.Y = 270;
            tf_amount.FontName = "BebasNeue";
            tf_amount.FontSize = 70;
            tf_amount.TextColor = 0xeaecf6;
            tf_amount.Width = 200;
            tf_amount.Align = TextFormatAlign.CENTER;
            tf_amount.Text = "2";
            AddChild(tf_amount);

            list_rewards = new ListBase();
            list_rewards.Name = "list_rewards";
            list_rewards.X = 20;
            list_rewards.Y = 80;
            // Rows are created lazily by this handler when ItemCount is assigned in RefreshData.
            list_rewards.CreateItemFunction = TabBtnCreateItemHandler;
            AddChild(list_rewards);
        }
        /// <summary>
        /// Builds row itemIndex from checkInData[itemIndex], stacking rows 115 units apart; index 2
        /// lands at Y = 230. It reads checkInData at call time, so the list must not outgrow it.
        /// </summary>
        Ixtarex.Engine.UI.Flash.Display.DisplayObject TabBtnCreateItemHandler(int itemIndex, object[] args)
        {
            var item = new GuildCheckInRewardItem() { Name = "reward" + itemIndex, Y = itemIndex * 115 };


            item.Amount = checkInData[itemIndex].Amount.FormatNumber(3, 2, 2);
            // The icon path is the currency's icon path, looked up by reward Id, under the
            // "_loaded/" prefix.
            item.CurrencyPath = string.Format("_loaded/{0}", UserInterface.Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath(checkInData[itemIndex].Id));

            return item;
        }
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Requires checkInData to be set, since Count is read directly. With an empty list both
        /// the single view and the list are hidden, and the old amount and icon are left as they
        /// were.
        /// </summary>
        public void RefreshData()
        {
            tf_amount.Visible = mc_Icon.Visible = checkInData.Count == 1;
            list_rewards.Visible = checkInData.Count > 1;

            if (checkInData.Count == 1)
            {


                Amount = checkInData[0].Amount.FormatNumber(3, 2, 1);
                CurrencyPath = string.Format("_loaded/{0}", UserInterface.Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath(checkInData[0].Id));
            }
            else if (checkInData.Count > 1)
            {

                // Assigning the count makes the list call TabBtnCreateItemHandler for each entry.
                list_rewards.ItemCount = checkInData.Count;
            }

        }
    }
}
