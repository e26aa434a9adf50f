using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The AI of a character: its behaviour trees (objects with a BT_Root), whether it is neutral
	/// (it does not fight yet), and the player's modes (tactical commands, touch control, the
	/// test's automatic play).
	/// </summary>
	[Component("AI/Controller")]
	public class AIControllerComponent : Component
	{
		readonly List<GameObject> ais = new List<GameObject>();

		bool isNeutral;

		bool autoMode;

		/// <summary>
		/// A neutral AI leaves others alone (before its spawn is over).
		/// </summary>
		public bool IsNeutral
		{
			get { return isNeutral; }
			set { NotifySet(ref isNeutral, value); }
		}

		/// <summary>
		/// Whether the player gives this character tactical commands.
		/// </summary>
		public bool IsTacticalModeEnabledOnThisCharacter { get; set; }

		public bool HasAI => ais.Count > 0;

		BlackBoardComponent BlackBoard => GetComponent<BlackBoardComponent>();

		CharacterComponent Character => GetComponent<CharacterComponent>();

		/// <summary>
		/// Takes a behaviour tree's object for the character; false when it holds none.
		/// </summary>
		public bool AddNewAI(GameObject ai)
		{
			if (ai == null || !ai.AllComponents.OfType<BT_Root>().Any())
				return false;
			if (!ais.Contains(ai))
				ais.Add(ai);
			return true;
		}

		/// <summary>
		/// Makes a behaviour tree's object from its template under the character.
		/// </summary>
		public bool CreateNewAI(string aiPath)
		{
			GameObject ai = GameObject.AddGameObjectFromFile(aiPath, name: null);
			if (AddNewAI(ai))
				return true;
			ai.Destroy();
			return false;
		}

		/// <summary>
		/// Forgets what the AI knew (its targets, paths and orders).
		/// </summary>
		public void ResetAI()
		{
			BlackBoard?.Clear();
		}

		public void ClearFormerCommand()
		{
			BlackBoard?.ClearTargetAndPath();
			AutoattackRequestedByTacticalMode = false;
		}

		/// <summary>
		/// The player steers the character by touch (the AI only helps).
		/// </summary>
		public bool IsInTouchControl() => Character != null && Character.IsControlledPlayer() && !autoMode;

		public void MobaTestActivateAutomode()
		{
			autoMode = true;
			if (Character != null)
				Character.HasAI = true;
		}

		/// <summary>
		/// Whether the player's tactical command is an auto attack.
		/// </summary>
		public bool AutoattackRequestedByTacticalMode { get; set; }

		public bool IsAutoattackRequestedByTacticalMode() => IsTacticalModeEnabledOnThisCharacter && AutoattackRequestedByTacticalMode;

		/// <summary>
		/// Leaves the tactical mode; false when it was not on.
		/// </summary>
		public bool DisableTacticalMode()
		{
			if (!IsTacticalModeEnabledOnThisCharacter)
				return false;
			IsTacticalModeEnabledOnThisCharacter = false;
			AutoattackRequestedByTacticalMode = false;
			return true;
		}
	}
}
