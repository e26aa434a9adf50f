/*
 * Builds a navigation path onto the character's lane and then along it, and stores it on the
 * blackboard as the waypoint path. Forward selects the lane direction, and the BackwardLane key
 * records the direction used, so later runs skip recomputing while it still matches. On a
 * multiplayer server, minions and jungle creeps also start following the path straight away.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util;
using Ixtarex.Engine;
using Ixtarex.Engine.Utils;
using Ixtarex.IO;
using Ixtarex.Templates;

namespace Ixtarex.Sequences
{
	[SequenceBlock("ComputeLanePath", "Behaviour Tree/Actions/Movement")]
	class BT_Action_ComputeLanePath : BT_ActionBlock
	{
		[BlockProperty]
		public bool Forward { get; set; } = true;
		
		public BT_Action_ComputeLanePath()
		{
			DefaultName = "ComputeLanePath";
			shortDescription = "Lane";
		}

		private Game.CharacterComponent character;
		private NavQueryComponent navQ;
		private NavMeshComponent navMesh;
		private Game.AreaPermissionComponent areaPermission;
		private Game.BlackBoardComponent BB;

		public override void Init(IScriptContext context)
		{
			base.Init(context);
			Ixtarex.Engine.SequenceComponent sequenceComponent = context.GetScriptOwner();
			Ixtarex.Engine.World world = sequenceComponent.World;
			Ixtarex.Engine.GameObject actor = sequenceComponent.GetGameObject();
			character = actor.GetComponent<Game.CharacterComponent>();
			navQ = actor.GetComponent<NavQueryComponent>();
			navMesh = world.GetGlobalComponent<NavMeshComponent>();
			areaPermission = world.GetGlobalComponent<Game.AreaPermissionComponent>();
			BB = character.BlackBoard;
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			result.Set(outConnection, BehaviorTreeFlowResult.Running);	
			
			Game.LaneComponent lane = character.Lane;
			if (lane == null)
			{
				BB.ClearWaypoint(); // note: this means there will be no waypoints if the player is not in a lane!
				return;
			}
			//if going the same direction & we have a wp, return
			if (BB.ContainsKey(Game.BlackBoardComponent.Keys.PathToWaypoint) && BB.ContainsKey(Game.BlackBoardComponent.Keys.BackwardLane) != Forward)
			{
				// The BackwardLane key exists only for a backward path. With Forward true and no
				// key, false != true holds, so the stored path is kept.
				result.FlowResult = BehaviorTreeFlowResult.Success;
				return;
			}

			// The path first leads to the nearest point on the lane segment, then the lane path
			// from there is appended.
			Vector3 closestPointSegment = character.ClosestPointOnLaneSegment;
			List<Vector3> lanePath = lane.GetPathFrom(character, Forward);

			List<Vector3> list;
			//here we should compute the path to the closest point on lane segment. Then we add it to the path we added to the AI node
			if (BT_Action_PathCompute.ComputePathForSingleDestination(character, ref closestPointSegment, null, navMesh, navQ,areaPermission, out list))
			{
				int count = list.Count;
				// A last point within 1 unit of the one before is dropped.
				if (count > 1)
				{
					if (list.Last().Distance2DSq(list[count - 2]) < 1.0f)
					{
						list.RemoveAt(count - 1);
					}
				}
				// The lane's first point is dropped when it lies within 1 unit of the path's end,
				// so the join is not doubled.
				if (list.Last().Distance2DSq(lanePath.First()) < 1.0f)
				{
					lanePath.RemoveAt(0);
				}
				list.AddRange(lanePath);
				if (Game.WorldExtensions.IsMultiplayerServer(character.World))
				{
					if (character.IsMinion || character.IsJungleCreep)
					{
						if (character.CanMove)
						{
							character.StartFollowPath(list, character.Health.Amount);
						}
						else
						{
							// A server-driven unit that cannot move returns before storing
							// anything. It stays Running, and the next run recomputes.
							return;
						}
					}
				}
				// Stores the joined path and its final point as the waypoint. BackwardLane is then
				// set or removed, so the check at the top matches this direction.
				BB.AddKnowledge(Game.BlackBoardComponent.Keys.PathToWaypoint, list);
				BB.AddKnowledge(Game.BlackBoardComponent.Keys.WaypointPos, list.Last());
				if(Forward)
				{
					BB.RemoveKnowledge(Game.BlackBoardComponent.Keys.BackwardLane);
				}
				else
				{
					BB.AddKnowledge(Game.BlackBoardComponent.Keys.BackwardLane, true);
				}
				result.FlowResult = BehaviorTreeFlowResult.Success;
			}
		}
		
	}
}
