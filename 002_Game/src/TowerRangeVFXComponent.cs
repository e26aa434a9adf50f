/*
 * Shows one of three aggro rings around a tower, as seen from the followed character. A red ring
 * means the tower targets the followed character, a yellow ring an allied champion, and a green
 * ring an allied minion. With no target, a yellow ring shows while the followed character is
 * within YellowCircleVisibilityRange. Ring choice is made when the auto-attack skill picks a
 * target or the tower dies. The component enables its own update only while the tower is alive,
 * not allied with the player, and has no target.
 */
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Util;

namespace Game
{
	[KeepInHeadlessMode(false)]
	[Component("MOBA/Tower Range", false)]
	internal class TowerRangeVFXComponent : Component, IFastAccess
	{
		public GameObject GreenAggroCircle { get; set; }

		public GameObject YellowAggroCircle { get; set; }

		public GameObject RedAggroCircle { get; set; }

		[Radius]
		public float YellowCircleVisibilityRange { get; set; }

		public float BufferRadius { get; set; }

		protected override void OnCreate()
		{
			base.OnCreate();
			this.character = base.GetComponent<CharacterComponent>();
			this.character.PropertyChanged += this.CharacterPropertyChanged;
			// Both subscriptions are removed in OnDestroy; the target-picked handler is paired
			// OnPostStart/OnStop.
			this.character.Health.DeathEvent += this.OnDeath;
		}

		public override void OnPostStart()
		{
			base.OnPostStart();
			this.character.AutoAttackSkill.OnTargetPicked += this.OnAutoAttackTargetPicked;
			// First active manager; OnUpdate and UpdateTarget dereference it.
			this.mainCharacterManager = base.World.EnumerateActiveComponents<MainCharacterManagerComponent>(0).FirstOrDefault<MainCharacterManagerComponent>();
			this.isAllyWithPlayer = ((this.character.Faction != null) ? this.character.Faction.IsAllyWithPlayer() : false);
			this.UpdateEnabled();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (this.mainCharacterManager.CharacterFollowed != null)
			{
				// Squared distance against squared range avoids a square root; only the yellow
				// proximity ring is driven per frame.
				this.UpdateCircleVFX(this.YellowAggroCircle, base.GameObject.WorldPosition.Distance2DSq(this.mainCharacterManager.CharacterFollowed.Transform.Position) < this.YellowCircleVisibilityRange * this.YellowCircleVisibilityRange);
			}
		}

		public override void OnStop()
		{
			base.OnStop();
			this.character.AutoAttackSkill.OnTargetPicked -= this.OnAutoAttackTargetPicked;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			this.character.PropertyChanged -= this.CharacterPropertyChanged;
			this.character.Health.DeathEvent -= this.OnDeath;
		}

		private void OnAutoAttackTargetPicked(object sender, SkillComponent.TargetPickedEventArgs e)
		{
			this.UpdateTarget(e.Target?.GameObject);
			this.UpdateEnabled();
		}

		private void OnDeath(object sender, DamageReceivedEventArgs e)
		{
			this.UpdateTarget(null);
			this.UpdateEnabled();
		}

		private void CharacterPropertyChanged(Component sender, string propertyName)
		{
			// Only a faction change alters ally status, which decides whether rings show at all.
			if (propertyName == "Faction")
			{
				this.isAllyWithPlayer = ((this.character.Faction != null) ? this.character.Faction.IsAllyWithPlayer() : false);
				this.UpdateEnabled();
			}
		}

		private void UpdateTarget(GameObject newTargetGO)
		{
			// All rings are hidden first, so at most one shows afterward.
			this.UpdateCircleVFX(this.RedAggroCircle, false);
			this.UpdateCircleVFX(this.YellowAggroCircle, false);
			this.UpdateCircleVFX(this.GreenAggroCircle, false);
			// A dead tower, or one allied with the player, shows no ring and keeps no target.
			if (this.isAllyWithPlayer || this.character.IsDead)
			{
				this.currentTarget = null;
				return;
			}
			// Uses the first ITargetable component on the picked object.
			this.currentTarget = ((newTargetGO != null) ? newTargetGO.AllComponents.OfType<ITargetable>().FirstOrDefault<ITargetable>() : null);
			if (this.currentTarget != null)
			{
				if (this.currentTarget == this.mainCharacterManager.CharacterFollowed)
				{
					this.UpdateCircleVFX(this.RedAggroCircle, true);
					return;
				}
				CharacterComponent characterComponent = this.currentTarget as CharacterComponent;
				// A targetable object that is not a CharacterComponent, or has no faction, shows no
				// ring.
				if (characterComponent != null && characterComponent.Faction != null && characterComponent.Faction.IsAllyWithPlayer())
				{
					if (characterComponent.IsChampion)
					{
						this.UpdateCircleVFX(this.YellowAggroCircle, true);
						return;
					}
					if (characterComponent.IsMinion)
					{
						this.UpdateCircleVFX(this.GreenAggroCircle, true);
						return;
					}
				}
			}
			else if (this.mainCharacterManager.CharacterFollowed != null)
			{
				this.UpdateCircleVFX(this.YellowAggroCircle, base.GameObject.WorldPosition.Distance2DSq(this.mainCharacterManager.CharacterFollowed.Transform.Position) < this.YellowCircleVisibilityRange * this.YellowCircleVisibilityRange);
			}
		}

		private void UpdateCircleVFX(GameObject vfx, bool enable)
		{
			// Acts only when the state changes. Scale is recomputed at each toggle, so a range
			// change is applied the next time a ring turns on.
			if (vfx != null && vfx.Enabled != enable)
			{
				vfx.Enabled = enable;
				Vector3 vector = Vector3.One * (this.character.AutoAttackSkill.Range + this.BufferRadius);
				if (vector != vfx.LocalScale)
				{
					vfx.LocalScale = vector;
				}
			}
		}

		private void UpdateEnabled()
		{
			// Updates run only without a target, since a targeted ring stays fixed until the next
			// pick.
			this.Enabled = (!this.character.IsDead && !this.isAllyWithPlayer && this.currentTarget == null);
		}

		private CharacterComponent character;

		private MainCharacterManagerComponent mainCharacterManager;

		private ITargetable currentTarget;

		private bool isAllyWithPlayer;
	}

}
