using Game.Character;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The character's states (they read their buffs from the game's tables).
	/// </summary>
	public partial class CharacterComponent
	{
		partial void CreateStates()
		{
			StateMachine.AddState(new DeadState(this));
			StateMachine.AddState(new FreezeStunnedState(this));
			StateMachine.AddState(new StunnedState(this));
			StateMachine.AddState(new AsleepState(this));
			StateMachine.AddState(new FearState(this));
			StateMachine.AddState(new ProvokedState(this));
			StateMachine.AddState(new PulledState(this));
			StateMachine.AddState(new PushedState(this));
			StateMachine.AddState(new ForcedMovementState(this));
			StateMachine.AddState(new RootedState(this));
			StateMachine.AddState(new SilencedState(this));
			StateMachine.AddState(new MOBAVisionRestrictedState(this));
			StateMachine.AddState(new LocomotionState(this, World.GetGlobalComponent<NavMeshComponent>(), World.GetGlobalComponent<AreaPermissionComponent>()));
			StateMachine.AddState(new DefaultState(this));
		}
	}
}
