/*
 * Fallback state that always wants to enter and keeps every permissive default.
 */
namespace Game.Character
{
	class DefaultState : CharacterState
	{
		public DefaultState(CharacterComponent character) : base(character)
		{
		}

		public override bool ShouldEnter()
		{
			return true;
		}
	}
}
