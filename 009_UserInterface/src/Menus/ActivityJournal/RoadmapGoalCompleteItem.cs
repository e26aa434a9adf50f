/*
 * Shows one roadmap quest as a reward card: a mirrored frame, title and description text, a reward
 * portrait, a claim button and a fixed stack of goal checkboxes. The constructor builds the layout
 * once, and RefreshData fills it from a QuestVO, so the same item can be refilled with another
 * quest. RefreshData must run before RefreshDisplay, because RefreshDisplay uses the claim
 * button's MouseEnabled state that RefreshData sets to decide whether to play or release the
 * button VFX.
 */
using System.Linq;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Rewards;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;

namespace UserInterface.Menus.ActivityJournal
{
    class RoadmapGoalCompleteItem : Sprite
    {
        /// <summary>
        /// Kept after each RefreshData so GoalsItemDataHandler can read CurrentCount while the list
        /// creates its items.
        /// </summary>
        private QuestVO _questVO;

        private Sprite mc_background;
        private RewardPortrait mc_reward;
        private TextBase tf_desc;
        private TextBase tf_title;
        private VFXButton btn_claim;
        private ScrollableListBase list_goals;

        public QuestVO QuestVO => _questVO;
        public VFXButton ClaimButton => btn_claim;

        public RoadmapGoalCompleteItem()
        {
            // background
            mc_background = new Sprite {Name = "mc_background"};
            AddChild(mc_background);

            var mc_assetL = new AssetBase(menuPathToGlory.path_goals_frame_reward) {Name = "mc_assetL"};
            mc_background.AddChild(mc_assetL);
            var mc_assetR = new AssetBase(menuPathToGlory.path_goals_frame_reward) {Name = "mc_assetR"};
            // The right half reuses the left frame asset and is flipped by a negative width. With
            // a width of 200, X becomes 400 and the half spans 200 to 400 mirrored, meeting the
            // left half at its edge.
            mc_assetR.X = mc_assetR.Width * 2;
            mc_assetR.Width = -mc_assetR.Width;
            mc_background.AddChild(mc_assetR);

            var mc_separator = new AssetBase(menuPathToGlory.path_goals_frame_reward_separator) {Name = "mc_separator"};
            mc_separator.X = 40;
            mc_separator.Y = 300;
            mc_background.AddChild(mc_separator);

            // header
            tf_desc = new TextBase {
                Name = "tf_desc",
                MouseEnabled = false,
                X = 0,
                Y = 400,
                Width = mc_background.Width,
                FontName = "Roboto",
                FontSize = 30,
                TextColor = 0x9698F4,
                UseDefaultShadow = false,
                IsUpperCase = false,
                StringID = "achievements.common_completed_goals",
            };
            AddChild(tf_desc);

            tf_title = new TextBase {
                Name = "tf_title",
                MouseEnabled = false,
                X = 0,
                Y = 85,
                Width = mc_background.Width,
                FontName = "BebasNeue",
                FontSize = 80,
                UseDefaultShadow = false,
                TextColor = 0xEAECF6,
                Filters = TextColors.LightSkyBlueShadowLarge,
                StringID = "menu.common_reward"
            };
            AddChild(tf_title);

            // reward
            mc_reward = new RewardPortrait {
                Name = "mc_reward",
                X = 165, 
                Y = 210,
            };
            AddChild(mc_reward);

            // claim button
            btn_claim = new VFXButton(commonButton.btn_large_orange, true, 0.74f) {
                Name = "btn_claim",
                ScaleX = 0.65f,
                ScaleY = 0.65f,
                X = 172,
                Y = 800,
            };
            btn_claim.Textfield.Filters = new Filter[] {new GlowFilter(Color32.FromARGB(0x66000000), 6, 6, 2)};
            // Arabic text gets a 10 pixel higher label offset than every other language.
            btn_claim.Textfield.Y = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? -30 : -20;
            btn_claim.Textfield.FontSize = 70;
            AddChild(btn_claim);

            // goal list
            var goalRect = new Rectangle(0, 0, mc_background.Width, 100);
            // Each goal row is as wide as the background and 100 high, stacked downward; the list
            // is locked and takes no mouse input, so it only displays progress.
            list_goals = new ScrollableListBase(ListStrategies.Stacked, typeof(GoalCheckBox), goalRect, goalRect) {
                Name = "list_goals",                
                X = 42,
                Y = 440,
                ItemCount = 4,
                IsLocked = true,
                IsScrollable = false,
                MouseChildren = false,
                MouseEnabled = false,
            };
            AddChild(list_goals);
        }

        public void RefreshData(QuestVO questVO)
        {
            _questVO = questVO;

            // reward
            mc_reward.RewardVO = questVO.Rewards.FirstOrDefault();
            mc_reward.ShowIconOnly();
            mc_reward.AmountTextField.X = -5;
            mc_reward.AmountTextField.Y = 35;
            mc_reward.AmountTextField.Filters = TextColors.BasicShadow;
            mc_reward.AmountTextField.Text = "+" + TextUtilities.FormatNumber(mc_reward.RewardVO.Amount, 3, 2, 2);
            // Both branches set visibility and scale, because the item is refilled and a previous
            // Champion reward would otherwise leave the amount hidden and the portrait shrunk.
            if (mc_reward.RewardVO.Type == RewardType.Champion)
            {
                mc_reward.AmountTextField.Visible = false;
                mc_reward.ScaleX = 0.85f;
                mc_reward.ScaleY = 0.85f;
            }
            else
            {
                mc_reward.AmountTextField.Visible = true;
                mc_reward.ScaleX = 1f;
                mc_reward.ScaleY = 1f;
            }

            // goals
            list_goals.ItemData += GoalsItemDataHandler;
            list_goals.ItemCount = (int)questVO.GoalCount;
            list_goals.ItemData -= GoalsItemDataHandler;

            // claim
            btn_claim.MouseEnabled = questVO.IsCompleted && !questVO.IsClaimed;
            btn_claim.LabelID = questVO.IsClaimed ? "menu.daily_reward_claimed" : "menu.common_btn_claim";
        }

        /// <summary>
        /// The VFX plays only while the button is clickable, and is released once it is not, so a
        /// claimed or incomplete quest shows no effect.
        /// </summary>
        public void RefreshDisplay(RootManager root)
        {
            // VFX            
            if (btn_claim.MouseEnabled)
            {
                btn_claim.VfxManager = root.VfxManager;
                btn_claim.PlayVFX("3d/VFX/menus/missions/vfx_menus_missions_button_claim.bdae", 0, -20, 230, 0, 0);
            }
            else
            {
                btn_claim.ReleaseVFX();
            }
        }

        private void GoalsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            var goalCheckbox = e.DisplayItem as GoalCheckBox;
            // A row is checked when its index is below the current count. With CurrentCount 2 and
            // GoalCount 4, rows 0 and 1 are checked and rows 2 and 3 are not.
            goalCheckbox.Value = (long)(ulong)_questVO.CurrentCount > e.ItemIndex;
        }
    }
}
