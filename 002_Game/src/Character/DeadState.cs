/*
 * Puts a dead character into a state where its weapon rigid bodies are switched on for the
 * duration and switched off again on leaving. Morpheme culling is refused while dead.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Linq;

namespace Game.Character
{
	class DeadState : CharacterState
	{
		private VisualCharacterLoaderComponent visualCharacterLoader;

		public DeadState(CharacterComponent character) : base(character)
		{
			visualCharacterLoader = character.VisualCharacter;
		}

		public override bool ShouldEnter()
		{
			return character.IsDead;
		}

		public override void Enter()
		{
			base.Enter();
			// Either the loader or its visual may be absent, in which case no weapon body is
			// updated.
			visualCharacterLoader?.Visual?.AllComponents.OfType<WeaponRigidBodyComponent>().ForEach(x => x.UpdateStatus(true));
		}

		public override void Exit()
		{
			base.Exit();
			visualCharacterLoader?.Visual?.AllComponents.OfType<WeaponRigidBodyComponent>().ForEach(x => x.UpdateStatus(false));
		}

		public override bool CanCullMorpheme => false;
	}
}
