/*
 * Forces a character to go after whoever applied the Provoke buff. On the buff being added, the
 * affecter's first targetable component becomes the taunt target, and ShouldEnter needs both the
 * flag and that target. While entered, the state watches main character changes and resets the AI
 * whenever this character becomes the followed one. Exit clears the taunt target and resets the
 * AI.
 */
using System.Linq;
using Ixtarex.Engine;

namespace Game.Character
{
	class ProvokedState : CharacterState
	{
		private BuffData provokeBuff;
		private MainCharacterManagerComponent mainCharacterManager;

		private bool provoked = false;

		private readonly string ProvokeBuffID = "Provoke";

		public ProvokedState(CharacterComponent character) : base(character)
		{
			BuffComponent buff = character.Buff;
			buff.OnBuffAdded += OnBuffAdded;
			buff.OnBuffRemoved += OnBuffRemoved;

			provokeBuff = character.World.GetGameDatabase().GetBuffData(ProvokeBuffID);
			mainCharacterManager = character.World.EnumerateActiveComponents<MainCharacterManagerComponent>().FirstOrDefault();
		}

		public override bool ShouldEnter()
		{
			return provoked && character.TauntTarget != null;
		}

		public override void Enter()
		{
			base.Enter();
			// No main character manager may exist in the world; the subscription is then skipped,
			// and Exit skips the matching unsubscribe.
			if (mainCharacterManager != null)
			{
				mainCharacterManager.CharacterChangedEvent += OnMainCharacterChanged;
			}
			character.AIController.ResetAI();
		}

		public override void Exit()
		{
			base.Exit();
			character.TauntTarget = null;
			if (mainCharacterManager != null)
			{
				mainCharacterManager.CharacterChangedEvent -= OnMainCharacterChanged;
			}
			character.AIController.ResetAI();
		}

		void OnBuffAdded(object sender, BuffComponent.BuffEventArgs e)
		{
			if (e.Buff.Equals(provokeBuff))
			{
				provoked = true;
				// An affecter that is null or has no targetable component leaves the taunt target
				// null, so the state is not entered.
				character.TauntTarget = e.Affecter?.AllComponents.OfType<ITargetable>().FirstOrDefault();
			}
		}

		void OnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
		{
			if (e.Buff.Equals(provokeBuff))
			{
				provoked = false;
				IsDone = true;
			}
		}

		private void OnMainCharacterChanged(object sender, MainCharacterChangedEventArgs e)
		{
			if (e.CharacterFollowed == character && provoked)
			{
				character.AIController.ResetAI();
			}
		}

		/// <summary>
		/// Only skills flagged ForceCanUseSkill stay usable while provoked.
		/// </summary>
		public override bool CanUseSkill(SkillComponent skill)
		{
			return skill.ForceCanUseSkill;
		}

		public override bool CanUsePlayerMoveInput => false;
	}
}
