using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Movement for the AI: where to move to is the blackboard's knowledge under a name (a position,
	/// or what carries one).
	/// </summary>
	static class BT_Action_MoveTo
	{
		// Leaves the position as it is when the blackboard holds no position under the name.
		public static bool GetMoveToPosition(Game.BlackBoardComponent BB, string moveTo, ref Vector3 position)
		{
			if (BB != null && BB.TryGetValue(moveTo, out Game.BlackBoardComponent.Knowledge knowledge) && Game.BlackBoardComponent.TryToExtractPositionFromObject(knowledge.obj, out Vector3 found))
			{
				position = found;
				return true;
			}
			return false;
		}
	}
}
