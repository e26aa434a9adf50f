using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The AI's memory: named pieces of knowledge that the behaviour tree blocks write and read.
	/// </summary>
	public class BlackBoardComponent : Component
	{
		/// <summary>
		/// One remembered value.
		/// </summary>
		public class Knowledge
		{
			public object obj;
		}

		/// <summary>
		/// The names the game's blocks and components agree on; a key is stored under its name, so
		/// the blocks that name knowledge with a plain string reach the same entry.
		/// </summary>
		public enum Keys
		{
			AttackQueued,
			AttackSource,
			AttackTarget,
			BackwardLane,
			CurrentNode,
			DestinationReached,
			LockedTargetPosition,
			MoveOutOfAoE,
			NodeExitTime,
			NodeList,
			Path,
			PathToWaypoint,
			WakeUpFaction,
			WakeUpOnAnyPlayerAction,
			WakeUpRange,
			WaypointDir,
			WaypointPos,
		}

		private readonly Dictionary<string, Knowledge> knowledges = new Dictionary<string, Knowledge>();

		/// <summary>
		/// Stores value under key, replacing what the key held.
		/// </summary>
		public void AddKnowledge(string key, object value)
		{
			knowledges[key] = new Knowledge { obj = value };
		}

		public void AddKnowledge(Keys key, object value)
		{
			AddKnowledge(key.ToString(), value);
		}

		public bool TryGetValue(string key, out Knowledge knowledge)
		{
			return knowledges.TryGetValue(key, out knowledge);
		}

		public bool TryGetValue(Keys key, out Knowledge knowledge)
		{
			return TryGetValue(key.ToString(), out knowledge);
		}

		public bool ContainsKey(string key)
		{
			return knowledges.ContainsKey(key);
		}

		public bool ContainsKey(Keys key)
		{
			return ContainsKey(key.ToString());
		}

		public void RemoveKnowledge(string key)
		{
			knowledges.Remove(key);
		}

		public void RemoveKnowledge(Keys key)
		{
			RemoveKnowledge(key.ToString());
		}

		public void Clear()
		{
			knowledges.Clear();
		}

		/// <summary>
		/// The attack target, or null when none is known.
		/// </summary>
		public Target GetTarget()
		{
			Knowledge knowledge;
			return TryGetValue(Keys.AttackTarget, out knowledge) ? knowledge.obj as Target : null;
		}

		/// <summary>
		/// Forgets the attack order and the path walked to carry it out.
		/// </summary>
		public void ClearTargetAndPath()
		{
			RemoveKnowledge(Keys.AttackTarget);
			RemoveKnowledge(Keys.AttackSource);
			RemoveKnowledge(Keys.LockedTargetPosition);
			RemoveKnowledge(Keys.Path);
		}

		public void ClearWaypoint()
		{
			RemoveKnowledge(Keys.WaypointPos);
			RemoveKnowledge(Keys.WaypointDir);
			RemoveKnowledge(Keys.PathToWaypoint);
		}

		/// <summary>
		/// Forgets a move the player ordered by touch.
		/// </summary>
		public void ClearTouchControl()
		{
			RemoveKnowledge(Keys.Path);
			RemoveKnowledge(Keys.DestinationReached);
		}

		public string GetSkillWeightKey(SkillComponent.SkillHudPositionId skill)
		{
			return "SkillWeight_" + skill;
		}

		public string GetSkillInUseDelayKey(SkillComponent.SkillHudPositionId skill)
		{
			return "SkillInUseDelay_" + skill;
		}

		/// <summary>
		/// Reads a position out of a remembered value: a point, an object, a component or a target.
		/// </summary>
		public static bool TryToExtractPositionFromObject(object value, out Vector3 position)
		{
			switch (value)
			{
				case Vector3 point:
					position = point;
					return true;
				case GameObject gameObject:
					position = gameObject.WorldPosition;
					return true;
				case Component component when component.GameObject != null:
					position = component.GameObject.WorldPosition;
					return true;
				case Target target when target.IsSingleTarget() && target.GetSingleTarget() != null:
					position = target.GetSingleTarget().Transform.Position;
					return true;
				default:
					position = Vector3.Zero;
					return false;
			}
		}
	}
}
