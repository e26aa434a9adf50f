using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The steps of a tutorial, in order.
	/// </summary>
	public class TutorialDef
	{
		public string Name { get; set; }

		public List<TutorialDefData> TutorialDataList { get; set; } = new List<TutorialDefData>();
	}

	/// <summary>
	/// A step of a tutorial: a screen's step (UICmd), a HUD's step (HUDCmd), a command to the game
	/// (GameCmd) or a sequence the level runs (SequenceBlock).
	/// </summary>
	public abstract class TutorialDefData
	{
	}

	/// <summary>
	/// A step on a screen: the target it points at (an item of a list at an index), whether the
	/// rest of the screen takes input, how long it lasts, its text and where, how the player
	/// leaves it, and the rewards it shows.
	/// </summary>
	public class UICmd : TutorialDefData
	{
		public string TargetId { get; set; }
		public int ListTargetIndex { get; set; }
		public bool AllowInteractions { get; set; }
		public float Duration { get; set; }
		public bool HighlightTarget { get; set; }
		public string StringId { get; set; }
		public string TextPosition { get; set; }
		public string ExitType { get; set; }
		public object ExitParam { get; set; }
		public List<LevelRewardData> RewardsTableList { get; set; } = new List<LevelRewardData>();
	}

	/// <summary>
	/// A step on the HUD: a screen's step with a hint image and the HUD's display mode (the
	/// targets hidden and locked meanwhile).
	/// </summary>
	public class HUDCmd : UICmd
	{
		public string HintImage { get; set; }
		public string HintPosition { get; set; }
		public string HUDDisplayMode { get; set; }
	}

	/// <summary>
	/// A step that the level's sequences play.
	/// </summary>
	public class SequenceBlock : TutorialDefData
	{
	}

	/// <summary>
	/// A command the tutorial gives the game, with its arguments.
	/// </summary>
	public class GameCmd : TutorialDefData
	{
		public string Cmd { get; set; }
		public string[] Args { get; set; }

		/// <summary>
		/// Runs the command on the profile. No command of the game is known to the tutorial, so
		/// every one answers a failure that names it.
		/// </summary>
		public void Execute(PlayerProfileComponent profile, Action<GameCmdResponse> callback)
		{
			callback?.Invoke(new GameCmdResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure, ErrorMessage = "Unknown tutorial command " + Cmd });
		}
	}
}
