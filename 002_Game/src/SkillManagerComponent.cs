using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The skills of a character (the skill components of its objects): which one applies now,
	/// whether another may start, and the skills added during a fight (talents, co-op skills).
	/// </summary>
	[Component("Game Specific/Skill Manager")]
	public class SkillManagerComponent : Component
	{
		/// <summary>
		/// Cancels a start that waits for the applying skill to end.
		/// </summary>
		public class StartSkillCancellationToken
		{
			public bool IsCancelled { get; set; }
		}

		class PendingStart
		{
			public SkillComponent Skill;
			public Action<bool> Callback;
			public bool IsPlayerSelection;
			public StartSkillCancellationToken Token;
		}

		readonly List<PendingStart> pendingStarts = new List<PendingStart>();

		SkillComponent currentlyApplyingSkill;

		/// <summary>
		/// Every skill of the character, passive and dynamic ones included.
		/// </summary>
		public List<SkillComponent> AllSkills => GameObject.AllComponents.OfType<SkillComponent>().ToList();

		/// <summary>
		/// The skills that are used (not passive).
		/// </summary>
		public IEnumerable<SkillComponent> Skills => AllSkills.Where(s => s.SkillType == SkillComponent.Type.Active);

		public IEnumerable<SkillComponent> ActiveSkills => Skills;

		public SkillComponent GetSkill(SkillComponent.SkillHudPositionId position) => AllSkills.FirstOrDefault(s => s.SkillHudPosition == position);

		/// <summary>
		/// Whether the skills' targeting markers are needed (in the action phase).
		/// </summary>
		public bool NeedSkillTargetingComponent { get; set; }

		/// <summary>
		/// The most the character turns in a second while the applying skill limits it.
		/// </summary>
		public Angle? RotationSpeedLimit { get; set; }

		/// <summary>
		/// The active skill applying now (one at a time).
		/// </summary>
		public SkillComponent CurrentlyApplyingSkill
		{
			get
			{
				Refresh();
				return currentlyApplyingSkill;
			}
		}

		public event Action<SkillComponent, SkillComponent> CurrentlyApplyingSkillChanged;

		/// <summary>
		/// An applying skill holds the character in place.
		/// </summary>
		public bool CanMove => CurrentlyApplyingSkill == null;

		public bool CanRotate => CurrentlyApplyingSkill == null;

		void Refresh()
		{
			SkillComponent applying = AllSkills.FirstOrDefault(s => s.SkillType == SkillComponent.Type.Active && s.SkillCurrentState == SkillComponent.SkillState.SkillApplying);
			if (applying == currentlyApplyingSkill)
				return;
			SkillComponent previous = currentlyApplyingSkill;
			currentlyApplyingSkill = applying;
			CurrentlyApplyingSkillChanged?.Invoke(previous, applying);
		}

		bool CanStart(SkillComponent skill, bool isPlayerSelection)
		{
			SkillComponent applying = CurrentlyApplyingSkill;
			CharacterComponent character = GetComponent<CharacterComponent>();
			return (applying == null || applying == skill || applying.SkillCanBeInterrupted)
				&& (character == null || (!character.IsDead && character.StateMachine.CanUseSkill(skill)))
				&& skill.CanTriggerSkill(isPlayerSelection);
		}

		/// <summary>
		/// Tells the callback whether the skill may start now; returns the same.
		/// </summary>
		public bool TryToStartSkill(SkillComponent skill, Action<bool> callback, bool isPlayerSelection)
		{
			bool canStart = CanStart(skill, isPlayerSelection);
			callback?.Invoke(canStart);
			return canStart;
		}

		/// <summary>
		/// Starts the skill now if it may; otherwise waits for the applying skill to end (unless
		/// the token is cancelled first) and then tells the callback whether it may start.
		/// </summary>
		public bool TryToStartSkill(SkillComponent skill, Action<bool> callback, bool isPlayerSelection, ref StartSkillCancellationToken token)
		{
			if (CurrentlyApplyingSkill == null || CurrentlyApplyingSkill == skill)
				return TryToStartSkill(skill, callback, isPlayerSelection);
			token = new StartSkillCancellationToken();
			pendingStarts.Add(new PendingStart { Skill = skill, Callback = callback, IsPlayerSelection = isPlayerSelection, Token = token });
			return false;
		}

		/// <summary>
		/// Adds a skill made from its template to the character, in the given slot.
		/// </summary>
		public SkillComponent AddDynamicSkill(string skillTemplate, SkillComponent.SkillHudPositionId position)
		{
			GameObject skillObject = GameObject.AddGameObjectFromFile(skillTemplate, name: null);
			SkillComponent skill = skillObject.GetComponent<SkillComponent>() ?? skillObject.AddComponent<SkillComponent>();
			skill.SkillHudPosition = position;
			return skill;
		}

		/// <summary>
		/// Sets the skill-up level of the skill in each slot.
		/// </summary>
		public void SetSkillUps(Dictionary<SkillComponent.SkillHudPositionId, int> skillUps, bool resetOthers)
		{
			foreach (SkillComponent skill in AllSkills)
			{
				if (skillUps.TryGetValue(skill.SkillHudPosition, out int level))
					skill.SkillUpLevel = level;
				else if (resetOthers)
					skill.SkillUpLevel = 0;
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (CurrentlyApplyingSkill != null)
				return;
			foreach (PendingStart pending in pendingStarts.ToList())
			{
				pendingStarts.Remove(pending);
				if (!pending.Token.IsCancelled)
					pending.Callback?.Invoke(CanStart(pending.Skill, pending.IsPlayerSelection));
			}
		}
	}
}
