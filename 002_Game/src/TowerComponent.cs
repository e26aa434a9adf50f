using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Game.Util;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	// Token: 0x02000818 RID: 2072
	[Scriptable]
	[Component("Gameplay/Tower", false)]
	internal class TowerComponent : Component, IFastAccess
	{
		/// <summary>
		/// Extra margin over Range used for danger checks and exit points, so a hero routed to the
		/// edge ends just outside attack reach: Range 6 gives 6.2.
		/// </summary>
		private float safeRange;

		private CharacterComponent towerCharacter;

		private FightManagerComponent fightManager;

		private LaneComponent[] lanes;

		protected ApplicationRole applicationRole;

		[Browsable(false)]
		[TemplateIgnore(true)]
		public float Range { get; private set; }

		[TemplateIgnore(true)]
		[Browsable(false)]
		public FactionComponent Faction
		{
			get
			{
				return this.towerCharacter?.Faction;
			}
		}

		public CharacterComponent TowerCharacter
		{
			get
			{
				return this.towerCharacter;
			}
		}

		[Scriptable]
		public bool EnemyChampionsDive { get; set; }

		// Token: 0x0600295A RID: 10586 RVA: 0x00086E44 File Offset: 0x00085044
		public override void OnPostStart()
		{
			base.OnPostStart();
			this.fightManager = base.World.GetGlobalComponent<FightManagerComponent>();
			this.fightManager.FightOverEvent += this.OnFightOver;
			this.towerCharacter = base.GetComponent<CharacterComponent>();
			if (this.towerCharacter != null)
			{
				this.Range = this.towerCharacter.AutoAttackSkill.Range;
				HealthComponent health = this.towerCharacter.Health;
				if (health != null)
				{
					health.DeathEvent += this.OnDeathEvent;
				}
			}
			Vector3 position = this.towerCharacter.Transform.Position;
			this.pos2D = new Vector2(position.X, position.Z);
			// Set after the null check on towerCharacter, so a tower without a CharacterComponent
			// leaves Range at 0 and safeRange at 0.2.
			this.safeRange = this.Range + 0.2f;
			this.lanes = base.World.EnumerateActiveComponents<LaneComponent>(0).ToArray<LaneComponent>();
			this.applicationRole = new ApplicationRole(base.World);
		}

		// Token: 0x0600295B RID: 10587 RVA: 0x00086F28 File Offset: 0x00085128
		public override void OnStop()
		{
			base.OnStop();
			this.fightManager.FightOverEvent -= this.OnFightOver;
		}

		// Token: 0x0600295C RID: 10588 RVA: 0x00086F48 File Offset: 0x00085148
		private void OnDeathEvent(object sender, DamageReceivedEventArgs e)
		{
			if (TowerComponent.TrackTowerDeathEvent != null)
			{
				TowerComponent.TrackTowerDeathEvent(this, new CharacterComponent.TrackProgressionDeathEventArgs(e, sender as HealthComponent, base.World.TotalTime));
			}
			(sender as HealthComponent).DeathEvent -= this.OnDeathEvent;
			this.ResetTargets();
			// Unhooks the tower from the grid and lanes so that dead towers are no longer offered
			// to units.
			this.towerCharacter.grid.RemoveTower(this, this.towerCharacter.Faction);
			if (this.towerCharacter.Lane == null)
			{
				// A character with no lane is removed from every lane that lists its faction.
				foreach (LaneComponent laneComponent in this.lanes.Where((LaneComponent x) => x.Factions.Contains(this.towerCharacter.Faction)))
				{
					laneComponent.RemoveCharacter(this.towerCharacter);
				}
			}
		}

		// Token: 0x0600295D RID: 10589 RVA: 0x000870D8 File Offset: 0x000852D8
		private void OnFightOver(object sender, FightOverEventArgs e)
		{
			this.ResetTargets();
		}

		// Token: 0x0600295E RID: 10590 RVA: 0x000870E0 File Offset: 0x000852E0
		private void ResetTargets()
		{
			this.towerCharacter.RemoveTarget();
			this.towerCharacter.AutoAttackSkill.PickTarget(null);
			// Clears both sides of each membership: each unit drops this tower from its own tower
			// list, then the tower's list is emptied.
			this.RemoveCharactersInRange(this.enemyMinionsWithinRange, true);
			this.RemoveCharactersInRange(this.enemyChampionsWithinRange, true);
			this.RemoveCharactersInRange(this.alliedChampionsWithinRange, false);
		}

		// Token: 0x0600295F RID: 10591 RVA: 0x00087140 File Offset: 0x00085340
		public void EnsureTargetValidity()
		{
			CharacterComponent characterComponent = this.towerCharacter.TauntTarget as CharacterComponent;
			if (characterComponent == null || !this.towerCharacter.Faction.CanSee(characterComponent, true))
			{
				this.FindTarget();
			}
		}

		// Token: 0x06002960 RID: 10592 RVA: 0x00087184 File Offset: 0x00085384
		public void AddTargetableCharacter(CharacterComponent character)
		{
			// Only the authoritative side (server or offline client) picks targets, and only while
			// no target is held, so a new arrival never steals the current target.
			if (this.towerCharacter.TauntTarget == null && this.applicationRole.IsServerOrClientOffline && character.CanBeSelectedBy(this.towerCharacter, true))
			{
				this.towerCharacter.TauntTarget = character;
				this.towerCharacter.RegisterTarget(new SkillTarget(character, this.towerCharacter.AutoAttackSkill));
				this.towerCharacter.PickNewTarget(character);
			}
		}

		// Token: 0x06002961 RID: 10593 RVA: 0x00087200 File Offset: 0x00085400
		public void RemoveTargetableCharacter(CharacterComponent character)
		{
			if (this.towerCharacter.TauntTarget == character)
			{
				this.FindTarget();
			}
		}

		// Token: 0x06002962 RID: 10594 RVA: 0x00087218 File Offset: 0x00085418
		private void RemoveCharactersInRange(List<CharacterComponent> list, bool isEnemy)
		{
			foreach (CharacterComponent characterComponent in list)
			{
				if (isEnemy)
				{
					characterComponent.EnemyTowersWithinRange.Remove(this);
				}
				else
				{
					characterComponent.AlliedTowersWithinRange.Remove(this);
				}
			}
			list.Clear();
		}

		// Token: 0x06002963 RID: 10595 RVA: 0x00087284 File Offset: 0x00085484
		public void AddCharacterInRange(CharacterComponent character, bool isEnemy)
		{
			if (isEnemy)
			{
				this.AddTargetableCharacter(character);
			}
			// Neutral and other character types are not tracked, and allied minions never enter a
			// list, because only allied champions need to know about the tower.
			switch (character.CharacterType)
			{
			case CharacterType.Champion:
				if (isEnemy)
				{
					this.enemyChampionsWithinRange.Add(character);
					return;
				}
				this.alliedChampionsWithinRange.Add(character);
				return;
			case CharacterType.TeamMinion:
				if (isEnemy)
				{
					this.enemyMinionsWithinRange.Add(character);
				}
				break;
			default:
				return;
			}
		}

		// Token: 0x06002964 RID: 10596 RVA: 0x000872F4 File Offset: 0x000854F4
		public void RemoveCharacterInRange(CharacterComponent character, bool isEnemy)
		{
			switch (character.CharacterType)
			{
			case CharacterType.Champion:
				if (isEnemy)
				{
					this.enemyChampionsWithinRange.Remove(character);
					// Retargets only when the unit leaving range is the current target; any other
					// departure keeps the current aim.
					if (this.towerCharacter.TauntTarget == character)
					{
						this.FindTarget();
						return;
					}
				}
				else
				{
					this.alliedChampionsWithinRange.Remove(character);
				}
				break;
			case CharacterType.TeamMinion:
				if (isEnemy)
				{
					this.enemyMinionsWithinRange.Remove(character);
					if (this.towerCharacter.TauntTarget == character)
					{
						this.FindTarget();
					}
				}
				break;
			default:
				return;
			}
		}

		// Token: 0x06002965 RID: 10597 RVA: 0x00087384 File Offset: 0x00085584
		private void FindTarget()
		{
			if (this.applicationRole.IsServerOrClientOffline)
			{
				// Foot soldiers take priority: a champion is chosen only when no selectable minion
				// is in range.
				CharacterComponent characterComponent = this.GetNearest(this.enemyMinionsWithinRange);
				if (characterComponent == null)
				{
					characterComponent = this.GetNearest(this.enemyChampionsWithinRange);
				}
				this.towerCharacter.TauntTarget = characterComponent;
				if (characterComponent != null)
				{
					this.towerCharacter.RegisterTarget(new SkillTarget(characterComponent, this.towerCharacter.AutoAttackSkill));
					this.towerCharacter.PickNewTarget(characterComponent);
					return;
				}
				// No valid candidate leaves TauntTarget null and clears the attack target.
				this.towerCharacter.RemoveTarget();
			}
		}

		// Token: 0x06002966 RID: 10598 RVA: 0x00087410 File Offset: 0x00085610
		private CharacterComponent GetNearest(List<CharacterComponent> characterList)
		{
			// Squared 2D distance avoids a square root; the order is the same as with true
			// distance. Ties keep the first unit found.
			float nearestDistanceSq = float.MaxValue;
			CharacterComponent result = null;
			foreach (CharacterComponent characterComponent in characterList)
			{
				if (characterComponent.CanBeSelectedBy(this.towerCharacter, true))
				{
					float distanceSq = characterComponent.Transform.Position.Distance2DSq(this.TowerCharacter.Transform.Position);
					if (distanceSq < nearestDistanceSq)
					{
						nearestDistanceSq = distanceSq;
						result = characterComponent;
					}
				}
			}
			return result;
		}

		// Token: 0x06002967 RID: 10599 RVA: 0x000874A8 File Offset: 0x000856A8
		public bool IsInRange(CharacterComponent character)
		{
			if (character == null || character.IsDead)
			{
				return false;
			}
			// Reach is measured to the edge of the hitbox: with range 6 and radius 0.5, a centre
			// up to 6.5 away is in range, and 6.5 squared is 42.25.
			float reach = this.Range + character.HitBoxRadius;
			return this.TowerCharacter.Transform.Position.Distance2DSq(character.Transform.Position) <= reach * reach;
		}

		// Token: 0x06002968 RID: 10600 RVA: 0x00087504 File Offset: 0x00085704
		public bool IsDangerousFor(CharacterComponent character)
		{
			// Never dangerous while dives are allowed or the tower is dead. Otherwise dangerous
			// when minions are not tanking or the tower targets this character. With enemies
			// nearby it is also dangerous when the tower aims at a minion or at nothing, when
			// health is below 40%, or when the character is outnumbered.
			return !this.EnemyChampionsDive && this.towerCharacter != null && !this.towerCharacter.IsDead && (!this.AreMinionsTanking() || this.TowerCharacter.TauntTarget == character || (character.HasEnemyNearby() && (((this.TowerCharacter.TauntTarget as CharacterComponent)?.IsMinion ?? true) || character.Health.HealthRatio < 0.4f || this.IsOutnumbered(character))));
		}

		// Token: 0x06002969 RID: 10601 RVA: 0x000875A9 File Offset: 0x000857A9
		public bool CanChampionAttack(CharacterComponent champion)
		{
			// A dive needs minions tanking, at least 70% health, not being outnumbered and not
			// being the target. The attacker also needs a single-target auto attack, or a
			// human-controlled champion must be in the tower's range.
			return this.EnemyChampionsDive || (this.towerCharacter != null && !this.towerCharacter.IsDead && this.AreMinionsTanking() && champion.Health.HealthRatio >= 0.7f && !this.IsOutnumbered(champion) && this.towerCharacter.TauntTarget != champion && (champion.AutoAttackSkill.IsSingleTarget || this.enemyChampionsWithinRange.Any((CharacterComponent x) => x.IsControlledByHumanPlayer)));
		}

		// Token: 0x0600296A RID: 10602 RVA: 0x000875F0 File Offset: 0x000857F0
		private bool AreMinionsTanking()
		{
			int count = this.enemyMinionsWithinRange.Count;
			// Two minions always tank. A single minion tanks only at 30% health or more.
			return count >= 2 || (count == 1 && this.enemyMinionsWithinRange.First<CharacterComponent>().Health.HealthRatio >= 0.3f);
		}

		// Token: 0x0600296B RID: 10603 RVA: 0x0008763C File Offset: 0x0008583C
		private bool IsOutnumbered(CharacterComponent champion)
		{
			// Outnumbered means at least two more enemy champions than allies nearby, counting the
			// champion itself: 3 enemies against 1 ally plus self counts.
			return champion.EnemyChampionsNearby.Count > champion.AlliedChampionsNearby.Count + 1;
		}

		// Token: 0x0600296C RID: 10604 RVA: 0x00087658 File Offset: 0x00085858
		public float GetRatioBeforeEnteringDangerZone(CharacterComponent character, Vector3 start, Vector3 end)
		{
			// Returns the fraction of start to end that can be walked before entering the safe
			// circle; 1 means the whole path is allowed.
			if (!this.IsDangerousFor(character))
			{
				return 1f;
			}
			Vector2 a = new Vector2(start.X, start.Z);
			Vector2 b = new Vector2(end.X, end.Z);
			Line2 line = new Line2(a, b);
			return line.FindIntersectionRatioWithCircle(this.pos2D, this.safeRange + character.HitBoxRadius, true);
		}

		// Token: 0x0600296D RID: 10605 RVA: 0x000876C0 File Offset: 0x000858C0
		public Vector3 FindExitPoint(CharacterComponent character)
		{
			Vector3 position = character.Transform.Position;
			Vector3 towerPosition = this.towerCharacter.Transform.Position;
			float reach = this.safeRange + character.HitBoxRadius;
			LaneComponent lane = character.GetLane();
			if (lane != null)
			{
				// Prefers the first lane segment that crosses the safe circle, so the exit stays
				// on the lane path.
				for (int i = 0; i < lane.WayPoints.Count - 1; i++)
				{
					Vector3 wayPoint = lane.WayPoints[i];
					Vector3 nextWayPoint = lane.WayPoints[i + 1];
					Line2 line = new Line2(new Vector2(wayPoint.X, wayPoint.Z), new Vector2(nextWayPoint.X, nextWayPoint.Z));
					Vector2? crossing = line.FindIntersectionPointWithCircle(new Vector2(towerPosition.X, towerPosition.Z), reach, true);
					if (crossing != null)
					{
						return new Vector3(crossing.Value.X, towerPosition.Y, crossing.Value.Y);
					}
				}
			}
			// The fallback pushes straight out from the tower in the horizontal plane. At distance
			// 4 with a reach of 6.7, the push is 2.7, along the offset scaled by 2.7 / 4. A
			// character exactly at the tower centre divides by zero.
			Vector3 offset = (position - towerPosition).WithY(0f);
			float length = offset.Length;
			float push = reach - length;
			Vector3 pushOffset = offset * (push / length);
			return position + pushOffset;
		}

		// Token: 0x1400028C RID: 652
		public static event EventHandler<CharacterComponent.TrackProgressionDeathEventArgs> TrackTowerDeathEvent;

		// Token: 0x04001A35 RID: 6709
		private Vector2 pos2D = Vector2.Zero;

		// Token: 0x04001A37 RID: 6711
		private List<CharacterComponent> enemyMinionsWithinRange = new List<CharacterComponent>();

		// Token: 0x04001A38 RID: 6712
		private List<CharacterComponent> enemyChampionsWithinRange = new List<CharacterComponent>();

		// Token: 0x04001A39 RID: 6713
		private List<CharacterComponent> alliedChampionsWithinRange = new List<CharacterComponent>();
	}

}
