/*
 * Restyles the inherited quest row for the top daily frame by moving and recoloring the base
 * controls, adding a separator, and adding a countdown to the next server-day reset. The countdown
 * is computed once in the constructor from world server time. RefreshDisplay runs the base refresh
 * and then sets the frame image again, so this image is the one shown after every refresh.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.Quest.Controls;
using Ixtarex.Aspects;

namespace UserInterface.Menus.ActivityJournal.Controls
{
    public class QuestAllItem : QuestItem
    {
        private TimerText mc_resetTimer;

        public QuestAllItem(): base()
        {
            this.mc_background.Img = menuAchievements.dailies_frame_top;
            var bm_separator = new BitmapBase(menuAchievements.dailies_frame_top_separator);
            bm_separator.Name = "separator";
            bm_separator.X = 822;
            bm_separator.Y = 25;
            this.mc_content.AddChild(bm_separator);

            //reset rewards position
            this.list_reward.X = 906;
            this.list_reward.Y = 65;

            this.cmp_progress.AddFill(commonMisc.xpbar_big_purple);
            this.cmp_progress.X = 189;
            this.cmp_progress.Y = 83;

            //Update progress text color
            this.tf_progress.TextColor = 0xeeb3fe;
            this.tf_progress.X = 604;
            this.tf_progress.Y = 100;

            //Update description
            this.tf_desc.TextColor = 0xeeb3fe;
            this.tf_desc.X = 186;
            this.tf_desc.Y = 48;
            this.tf_desc.Width = 560;

            this.mc_icon.X = 100;
            this.mc_icon.Y = 98;
            this.btn_go.X = 1384;
            this.btn_go.Y = 124;
            this.btn_claim.X = 1401;
            this.btn_claim.Y = 124;

            //Add the reset Timer
			var now = GameApplication.Instance.World.GetWorldServerTime ();
			var next = now.AddDays(1);
			var diffSpan = next.Date.Subtract (now);
			// TotalMilliseconds is a double and is narrowed to float for the engine Time value.
			var diffTime = Ixtarex.Engine.Time.FromMilliseconds ((float)diffSpan.TotalMilliseconds);
            this.mc_resetTimer = new TimerText();
            this.mc_resetTimer.Name = "mc_resetTimer";
            this.mc_resetTimer.X = 190;
            this.mc_resetTimer.Y = 148;
            //Change the textfield layout since we don't need to fit timer and time label inside the size of a shortcut cooldown
            this.mc_resetTimer.Textfield.Width = 580;
            this.mc_resetTimer.Textfield.FontName = "Roboto";
            this.mc_resetTimer.Textfield.FontSize = 35;
            this.mc_resetTimer.Textfield.TextColor = 0x997fc6;
            this.mc_resetTimer.Textfield.Align = TextFormatAlign.Left;
            this.mc_resetTimer.Textfield.UseDefaultShadow = false;
            this.mc_resetTimer.IsRewinding = true;
            this.mc_resetTimer.Prefix = LocalizationManager.FromStringID("menu.ultimateblitz_reset_label");
            this.mc_content.AddChild(this.mc_resetTimer);
            // The timer is only assigned once the text field is styled and the control is inside
            // mc_content, and ResumeTimer then starts it ticking.
            this.mc_resetTimer.Timer = diffTime;
            this.mc_resetTimer.ResumeTimer();
        }

        /// <summary>
        /// Base refresh comes first, and the frame image is set after it so that any image the base
        /// assigns is replaced.
        /// </summary>
        public override void RefreshDisplay()
        {
            base.RefreshDisplay();
            this.mc_background.Img = menuAchievements.dailies_frame_top;
        }
    }
}
