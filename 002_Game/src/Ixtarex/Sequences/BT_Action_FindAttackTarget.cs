using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// The AI looks for the nearest enemy its auto attack may pick within its reach, and tells
	/// the blackboard to attack it with the auto attack (Failure when there is none). The
	/// searches of all AIs wait their turn in one queue, a few a frame, so that many AIs do not
	/// all search on the same frame; an AI that stopped asking leaves the queue.
	/// </summary>
	[SequenceBlock("FindAttackTarget", "Behaviour Tree/Actions/AI")]
	internal class BT_Action_FindAttackTarget : BT_ActionBlock
	{
		// The AIs waiting for their search, oldest first, with the last frame each one asked.
		static readonly List<GameObject> searchQueue = new List<GameObject>();
		static readonly Dictionary<GameObject, long> lastAskedFrame = new Dictionary<GameObject, long>();
		static long currentFrame = -1;
		static int searchesThisFrame;

		[Debug("AI")]
		public static int MaxSearchesPerFrame { get; set; } = 1;

		private Game.CharacterComponent character;
		private Game.BlackBoardComponent BB;

		public BT_Action_FindAttackTarget()
		{
			DefaultName = "FindAttackTarget";
			shortDescription = "FIND";
		}

		public override void Init(IScriptContext context)
		{
			base.Init(context);
			GameObject actor = context.GetScriptOwner().GetGameObject();
			character = actor.GetComponent<Game.CharacterComponent>();
			BB = actor.GetComponent<Game.BlackBoardComponent>();
		}

		/// <summary>
		/// Takes the object's search out of the queue (its AI was cleared).
		/// </summary>
		public static void RemoveFromQueues(GameObject gameObject)
		{
			searchQueue.Remove(gameObject);
			lastAskedFrame.Remove(gameObject);
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			result.Set(outConnection, BehaviorTreeFlowResult.Running, true);
			Game.AutoAttackSkillComponent autoAttack = character?.AutoAttackSkill;
			if (BB == null || autoAttack == null)
			{
				result.FlowResult = BehaviorTreeFlowResult.Failure;
				return;
			}

			GameObject actor = character.GameObject;
			long frame = character.World.TotalFrames;
			if (frame != currentFrame)
			{
				currentFrame = frame;
				searchesThisFrame = 0;
				// AIs that did not ask since the last frame have stopped waiting.
				foreach (GameObject stale in searchQueue.Where(x => x.IsDisposed() || lastAskedFrame[x] < frame - 1).ToList())
					RemoveFromQueues(stale);
			}
			if (!searchQueue.Contains(actor))
				searchQueue.Add(actor);
			lastAskedFrame[actor] = frame;
			if (searchQueue[0] != actor || searchesThisFrame >= MaxSearchesPerFrame)
				return;
			RemoveFromQueues(actor);
			searchesThisFrame++;

			float reach = Math.Max(autoAttack.Range, autoAttack.ReachRange);
			Game.SkillComponent.TargetFilters filters = autoAttack.UsedTargetFilters;
			Game.CharacterComponent target = character.World.EnumerateActiveComponents<Game.CharacterComponent>()
				.Where(c => c != character && autoAttack.IsFilterValid(c, filters, true, true) && autoAttack.IsInRange(reach, c))
				.OrderBy(c => (c.GameObject.WorldPosition - actor.WorldPosition).LengthSq)
				.FirstOrDefault();
			if (target == null)
			{
				result.FlowResult = BehaviorTreeFlowResult.Failure;
				return;
			}
			BB.AddKnowledge(Game.BlackBoardComponent.Keys.AttackTarget, new Game.Target(target));
			BB.AddKnowledge(Game.BlackBoardComponent.Keys.AttackSource, autoAttack.SkillHudPosition);
			result.FlowResult = BehaviorTreeFlowResult.Success;
		}
	}
}
