/*
 * Flattens one tutorial definition into the properties the UI reads, choosing fields by the
 * definition's runtime type: UICmd, HUDCmd, SequenceBlock or GameCmd. TutorialBridge.CreateStepVO
 * calls this constructor and then adds rewards and HUD target ids and sets StepIndex and
 * TutorialID.
 */
using System;
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Tutorial.VO
{
    public class StepVO : VariableObject
    {
        public delegate void CommandDelegate(PlayerProfileComponent profile, Action<GameCmdResponse> callback);

        public bool IsHUDStep { get; set; }

        public bool IsUICmd { get; set; }

        public int StepIndex { get; set; }

        public string TutorialID { get; set; }

        public string TargetID { get; set; }

        public int ListTargetIndex { get; set; }

        public bool AllowInteractions { get; set; }

        public float Duration { get; set; }

        public bool HighlightTarget { get; set; }

        public string TextStrId { get; set; }

        public string RawTextPosition { get; set; }

        public string[] TextPosition { get; set; }

        public string ExitType { get; set; }

        public object ExitParam { get; set; }

        // Game command
        public string Command { get; set; }

        public string[] CommandArgs { get; set; }

        public CommandDelegate GameCommandMethod { get; set; }

        public string[] HiddenTargetIds { get; set; }

        public string[] LockedTargetIds { get; set; }

        public int TrackingId { get; set; }

        public List<RewardVO> Rewards { get; set; }

        // hint
        public string HintImage { get; set; }

        public string[] HintPosition { get; set; }

        /// <summary>
        /// Null data leaves every property at its default, including a null Rewards list. Only the
        /// UICmd branch creates an empty Rewards list, and CreateStepVO adds rewards only for that
        /// type.
        /// </summary>
        public StepVO(TutorialDefData data = null)
        {
            if (data == null)
            {
                return;
            }

            if (data is UICmd)
            {
                IsUICmd = true;
                IsHUDStep = false;

                var step = (UICmd)data;
                TargetID = step.TargetId;
                ListTargetIndex = step.ListTargetIndex;
                AllowInteractions = step.AllowInteractions;
                Duration = step.Duration;
                HighlightTarget = step.HighlightTarget;
                var prefix = "tutorial.";
                // The "tutorialwin." prefix is used only when keyboard or gamepad input is
                // supported and that key exists. For example, StringId "intro" with a gamepad and
                // a valid "tutorialwin.intro" gives "tutorialwin.intro", otherwise
                // "tutorial.intro". An empty StringId gives an empty TextStrId.
                if (CheckControlSupported() && LocalizationManager.IsStringValid("tutorialwin." + step.StringId))
                {
                    prefix = "tutorialwin.";
                }
                if (!string.IsNullOrEmpty(step.StringId))
                {
                    TextStrId = prefix + step.StringId;
                }
                else
                {
                    TextStrId = "";
                }
                RawTextPosition = step.TextPosition;
                // Splits on commas with no trimming: "Top,Left" becomes ["Top","Left"], and a null
                // position stays null.
                TextPosition = RawTextPosition?.Split(',');

                ExitType = step.ExitType;
                ExitParam = step.ExitParam;

                if (data is HUDCmd)
                {
                    IsHUDStep = true;
                    var commandData = data as HUDCmd;
                    // Both are left null here; CreateStepVO fills them from the component's
                    // display-mode lists.
                    HiddenTargetIds = null;
                    LockedTargetIds = null;
                    HintImage = commandData.HintImage;
                    HintPosition = commandData.HintPosition?.Split(',');
                }

                Rewards = new List<RewardVO>();
            }
            else if (data is SequenceBlock)
            {
            }
            else if (data is GameCmd)
            {
                IsHUDStep = false;
                var gameCmd = (GameCmd)data;
                Command = gameCmd.Cmd;
                CommandArgs = gameCmd.Args;
                // Binds the command's Execute method to this GameCmd instance, so invoking
                // GameCommandMethod runs it on the same command.
                GameCommandMethod = gameCmd.Execute;
            }
        }

        private bool CheckControlSupported()
        {
            return RootManager.IsKeyboardSupport || RootManager.IsGamepadSupport;
        }
    }
}
