/*
 * Makes a feared character flee from whoever applied the Fear buff. The buff events set the afraid
 * flag and record the source, and Enter takes over the controls and resets the AI. On each
 * authoritative Update the character is steered straight away from the source on the horizontal
 * plane. Exit hands control back, snaps the character onto the nav mesh and resets the AI again.
 */
using System.Linq;
using Ixtarex.Engine;

namespace Game.Character
{
	class FearState : CharacterState
	{
		private BuffData fearBuff;
		private MainCharacterControlsComponent mainCharacterControls;
		private GameplayComponent gameplayComponent;
		private NavMeshComponent navMesh;
		private AreaPermissionComponent areaPermission;
		private GameObject sourceOfFear;

		private bool afraid = false;

		private readonly string FearBuffID = "Fear";

		public FearState(CharacterComponent character) : base(character)
		{
			BuffComponent buff = character.Buff;
			buff.OnBuffAdded += OnBuffAdded;
			buff.OnBuffRemoved += OnBuffRemoved;

			fearBuff = character.World.GetGameDatabase().GetBuffData(FearBuffID);
			mainCharacterControls = character.World.EnumerateActiveComponents<MainCharacterControlsComponent>().FirstOrDefault();
			gameplayComponent = character.World.GetGlobalComponent<GameplayComponent>();
			navMesh = character.World.GetGlobalComponent<NavMeshComponent>();
			areaPermission = character.World.GetGlobalComponent<AreaPermissionComponent>();
		}

		public override bool ShouldEnter()
		{
			return afraid;
		}

		public override void Enter()
		{
			base.Enter();
			character.PropertyChanged += OnCharacterPropertyChanged;
			character.AIController.ResetAI();
			character.ControlsOverridden = true;
		}

		public override void Update(Time dt)
		{
			// Steering only runs on a server or an offline client; other roles return before doing
			// anything.
			if (!character.ApplicationRole.IsServerOrClientOffline)
			{
				return;
			}

			base.Update(dt);

			// A locked character gets zero forward and turn input instead of fleeing.
			if (character.Locked)
			{
				character.Input.Writer.Forward = 0f;
				character.Input.Writer.Turn = 0f;
			}
			else if (sourceOfFear != null && !sourceOfFear.IsDisposed())
			{
				// Y is zeroed so the flee direction lies flat; a character standing exactly on the
				// source gets a zero vector and no new input.
				Vector3 directionFromSource = (character.Transform.Position - sourceOfFear.WorldPosition).WithY(0f);

				if (!directionFromSource.IsZero)
				{
					character.AutoAttackSkill.StopAutoAttack(false, false);

					directionFromSource.Normalize();

					// A multiplayer server drives a player-controlled character through MoveInput,
					// while every other case writes into the input writer, with Z as forward and X
					// as turn.
					if (character.ApplicationRole.IsMultiplayerServer && !character.HasAI)
					{
						character.MoveInput = new Vector2(directionFromSource.X, directionFromSource.Z);
					}
					else
					{
						character.Input.Writer.Forward = directionFromSource.Z;
						character.Input.Writer.Turn = directionFromSource.X;
					}
				}
			}
		}

		public override void Exit()
		{
			base.Exit();
			character.PropertyChanged -= OnCharacterPropertyChanged;
			character.Input.ResetMovementInputs(false);
			character.ControlsOverridden = false;
			// The search extent is 1.25 nav-mesh character radii on each axis, so a radius of 0.4
			// gives a box of 0.5 per axis, limited to the areas this character may use.
			character.Transform.Position = navMesh.SnapToNavMesh(character.Transform.Position, Vector3.One * navMesh.CharacterRadius * 1.25f, areaPermission.GetAreaIncludeFlags(character));
			character.VisualCharacter.UpdateVisualPosition(snapToNavMesh: false);
			sourceOfFear = null;
			character.AIController.ResetAI();
		}

		void OnBuffAdded(object sender, BuffComponent.BuffEventArgs e)
		{
			// Only the first Fear buff records a source; further Fear buffs added while afraid
			// keep the original one.
			if (e.Buff.Equals(fearBuff) && !afraid)
			{
				afraid = true;
				sourceOfFear = e.Affecter;
			}
		}

		void OnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
		{
			// Removing any Fear buff clears the flag and marks the state done.
			if (e.Buff.Equals(fearBuff))
			{
				afraid = false;
				IsDone = true;
			}
		}

		private void OnCharacterPropertyChanged(Component sender, string propertyName)
		{
			// A change of the IsPlayer property while afraid resets the AI again.
			if (afraid && propertyName == "IsPlayer")
			{
				character.AIController.ResetAI();
			}
		}

		public override bool CanUseSkill(SkillComponent skill)
		{
			return skill.ForceCanUseSkill;
		}

		public override bool CanUseAutoAttack => false;
		public override bool CanUsePlayerMoveInput => false;
	}
}
