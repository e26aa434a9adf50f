/*
 * Builds one defense-log row on top of LogListItem. It swaps the background, moves inherited
 * elements, and adds a reward column with a frame, a WarToken icon and an amount text. Tapping the
 * icon opens the WarToken currency preview through the PlayerProfileBridge. The touch handler is
 * attached only while the row is on stage, and RefreshDisplay fills in the reward amount after the
 * base refresh.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.GuildWar.Controls;
using UserInterface.Utilities;
namespace UserInterface.Menus.GuildWar.Controls
{
    internal class BattleResult
    {
        BitmapBase mc_win;
    }

    internal class DefenseLogListItem : LogListItem
    {
        private TextBase tf_reward;
        private BitmapBase mc_rewardIcon;

        public DefenseLogListItem()
            : base()
        {
            mc_background.LoadBitmap(Assets.menuGuildwars.guildwars_defense_defenseFrame02);

            // Moves inherited elements leftward so the reward column added below, around X 1580 to
            // 1605, has room.
            mc_opponentPortrait.X = 1209;
            tf_opponentName.X = tf_opponentGuild.X = 577;
            mc_vs.X = 900;
            resultBg.X = 440;
            tf_result.X = 1235;

            var mc_rewardBg = new BitmapBase(Assets.menuGuildwars.guildwars_warlogs_reward_frame);
            mc_rewardBg.Name = "mc_rewardbg";
            mc_rewardBg.X = 1590;
            // Only the width is scaled, so the frame gets narrower but keeps its height.
            mc_rewardBg.ScaleX = 0.65f;
            this.AddChild(mc_rewardBg);

            mc_rewardIcon = new BitmapBase(Assets._loaded.WarToken);
            mc_rewardIcon.Name = "mc_rewardIcon";
            mc_rewardIcon.X = 1605;
            mc_rewardIcon.Y = 10;
            this.AddChild(mc_rewardIcon);

            {
                tf_reward = new TextBase();
                tf_reward.Name = "tf_reward";
                tf_reward.X = 1580;
                tf_reward.Y = 63;
                tf_reward.Width = 180;
                tf_reward.FontName = "BebasNeue";
                tf_reward.FontSize = 60;
                tf_reward.TextColor = 0x65FA23;
                tf_reward.UseDefaultShadow = false;
                tf_reward.IsUpperCase = true;
                tf_reward.Align = TextFormatAlign.RIGHT;
                // This text is shown until RefreshDisplay writes the real amount.
                tf_reward.Text = "+1";
                this.AddChild(tf_reward);
            }

            // The touch subscription follows stage membership: it is added on AddedToStage and
            // removed on RemovedFromStage, so a detached row holds no touch handler.
            AddedToStage += OnAddedToStageHandler;
            RemovedFromStage += onRemovedFromStageHandler;

        }

        void OnAddedToStageHandler(object sender, EventArgs e)
        {
            mc_rewardIcon.TouchEnd += UpgradeButtonTouchEndHandler;
        }

        void onRemovedFromStageHandler(object sender, EventArgs e)
        {
            mc_rewardIcon.TouchEnd -= UpgradeButtonTouchEndHandler;
        }

        void UpgradeButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            RootManager root = DisplayObjectUtilities.GetRoot(this);
            // When the row has no root, the tap does nothing.
            if (root != null)
            {
                PlayerProfileBridge bridge = root.GetBridge<PlayerProfileBridge>();
                bridge.ShowCurrencyPreview("WarToken");
            }
        }

        internal override void RefreshDisplay(RootManager root)
        {
            base.RefreshDisplay(root);
            // With a null root the base refresh still runs, but the reward text keeps its previous
            // value.
            if (root == null)
            {
                return;
            }
            // For example, 3 tokens won gives the text "+3".
            tf_reward.Text = "+" + Data.GetDefenseTokenWon(root.Profile);
        }
    }
}
