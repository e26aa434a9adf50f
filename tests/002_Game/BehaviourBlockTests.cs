/*
 * Builds the distance-comparison behaviour-tree block by its name and points its two location
 * properties at blackboard keys. It then runs the block once on an AI object whose blackboard
 * holds both points, and checks the flow result for a near and a far target.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Xunit;

namespace Tests.Game
{
	public class BehaviourBlockTests
	{
		// The AI's distance check reads both points from the blackboard; a key written by name is
		// the same entry as the enum key.
		[Theory]
		[InlineData(3f, BehaviorTreeFlowResult.Success)]
		[InlineData(6f, BehaviorTreeFlowResult.Running)]
		public void DistanceBlockComparesTwoRememberedPoints(float x, BehaviorTreeFlowResult expected)
		{
			// Registers the block factories found in the assembly that holds BlackBoardComponent,
			// so that the FromName lookup on the next line can find the block.
			BlockFactory.CreateAssemblyFactories(typeof(BlackBoardComponent).Assembly);
			var block = (BT_ActionBlock)BlockFactory.FromName("BT_Action_CompareDistanceBetweenPoints").CreateBlock();
			// The location properties are set through reflection, and they take blackboard keys
			// rather than points.
			block.GetType().GetProperty("A_Location").SetValue(block, BlackBoardComponent.Keys.WaypointPos);
			block.GetType().GetProperty("B_Location").SetValue(block, BlackBoardComponent.Keys.LockedTargetPosition);

			GameObject ai = new World().Root.AddGameObject("ai");
			SequenceComponent script = ai.AddComponent<SequenceComponent>();
			BlackBoardComponent bb = ai.AddComponent<BlackBoardComponent>();
			bb.AddKnowledge(BlackBoardComponent.Keys.WaypointPos, Vector3.Zero);
			bb.AddKnowledge("LockedTargetPosition", new Vector3(x, 0, 0));

			block.Init(script);
			RunResult result = new RunResult();
			// The waypoint is at the origin, so the distance equals x. A distance of 3 gives
			// Success and 6 gives Running, so the block's threshold lies between the two.
			block.Run(null, script, result);

			Assert.Equal(expected, result.FlowResult);
		}
	}
}
