/*
 * Tracks which characters stand within the tower's attack range, picks the tower's taunt target
 * from them, and answers champion questions about whether nearing the tower is dangerous or an
 * attack is allowed. AddCharacterInRange and RemoveCharacterInRange keep three lists: enemy
 * minions, enemy champions and allied champions. An enemy added while no target is held is taken
 * at once, and losing the current target calls FindTarget, which prefers the nearest selectable
 * minion over the nearest champion. OnPostStart caches the character, range, lanes and role that
 * every other member reads. Death and fight-over empty the lists together with each character's
 * back-reference to this tower.
 */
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
	[Scriptable]
	[Component("Gameplay/Tower", false)]
	internal class TowerComponent : Component, IFastAccess
	{
		/// <summary>
		/// Range plus a 0.2 margin, so danger checks and exit points sit slightly beyond the
		/// distance that IsInRange accepts.
		/// </summary>
		private float safeRange;

		private CharacterComponent towerCharacter;

		private FightManagerComponent fightManager;

		private LaneComponent[] lanes;

		protected ApplicationRole applicationRole;

		/// <summary>
		/// Copied from the auto-attack skill in OnPostStart, and stays 0 when the object has no
		/// CharacterComponent.
		/// </summary>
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

		/// <summary>
		/// When true, IsDangerousFor returns false and CanChampionAttack returns true, whatever the
		/// other checks would say.
		/// </summary>
		[Scriptable]
		public bool EnemyChampionsDive { get; set; }

		public override void OnPostStart()
		{
			base.OnPostStart();
			this.fightManager = base.World.GetGlobalComponent<FightManagerComponent>();
			// Removed again in OnStop.
			this.fightManager.FightOverEvent += this.OnFightOver;
			this.towerCharacter = base.GetComponent<CharacterComponent>();
			if (this.towerCharacter != null)
			{
				this.Range = this.towerCharacter.AutoAttackSkill.Range;
				HealthComponent health = this.towerCharacter.Health;
				if (health != null)
				{
					// This handler unsubscribes itself when it runs, so it reacts to one death
					// only.
					health.DeathEvent += this.OnDeathEvent;
				}
				Vector3 position = this.towerCharacter.Transform.Position;
				// Cached once; the danger-zone check uses this value, while FindExitPoint reads
				// the live transform.
				this.pos2D = new Vector2(position.X, position.Z);
			}
			// With no CharacterComponent, Range is 0, so safeRange is 0.2.
			this.safeRange = this.Range + 0.2f;
			// Snapshot of the lanes active at start; lanes activated later are not in it.
			this.lanes = base.World.EnumerateActiveComponents<LaneComponent>(0).ToArray<LaneComponent>();
			this.applicationRole = new ApplicationRole(base.World);
		}

		public override void OnStop()
		{
			base.OnStop();
			this.fightManager.FightOverEvent -= this.OnFightOver;
		}

		private void OnDeathEvent(object sender, DamageReceivedEventArgs e)
		{
			if (TowerComponent.TrackTowerDeathEvent != null)
			{
				// Static event raised for every tower's death, carrying the world's total time.
				TowerComponent.TrackTowerDeathEvent(this, new CharacterComponent.TrackProgressionDeathEventArgs(e, sender as HealthComponent, base.World.TotalTime));
			}
			(sender as HealthComponent).DeathEvent -= this.OnDeathEvent;
			this.ResetTargets();
			this.towerCharacter.grid.RemoveTower(this, this.towerCharacter.Faction);
			// A tower with no lane of its own is removed from each cached lane that lists its
			// faction.
			if (this.towerCharacter.Lane == null)
			{
				foreach (LaneComponent laneComponent in this.lanes.Where((LaneComponent x) => x.Factions.Contains(this.towerCharacter.Faction)))
				{
					laneComponent.RemoveCharacter(this.towerCharacter);
				}
			}
		}

		private void OnFightOver(object sender, FightOverEventArgs e)
		{
			if (this.towerCharacter != null)
				this.ResetTargets();
		}

		/// <summary>
		/// Clears the current target and empties all three lists, removing this tower from each
		/// listed character's EnemyTowersWithinRange or AlliedTowersWithinRange.
		/// </summary>
		private void ResetTargets()
		{
			this.towerCharacter.RemoveTarget();
			this.towerCharacter.AutoAttackSkill.PickTarget(null);
			this.RemoveCharactersInRange(this.enemyMinionsWithinRange, true);
			this.RemoveCharactersInRange(this.enemyChampionsWithinRange, true);
			this.RemoveCharactersInRange(this.alliedChampionsWithinRange, false);
		}

		public void EnsureTargetValidity()
		{
			// A taunt target that is not a CharacterComponent, or that the faction can no longer
			// see, triggers a fresh search.
			CharacterComponent characterComponent = this.towerCharacter.TauntTarget as CharacterComponent;
			if (characterComponent == null || !this.towerCharacter.Faction.CanSee(characterComponent, true))
			{
				this.FindTarget();
			}
		}

		public void AddTargetableCharacter(CharacterComponent character)
		{
			// Only takes a target when none is held, so a new enemy never replaces the current
			// one. Target changes happen only on the server or an offline client.
			if (this.towerCharacter.TauntTarget == null && this.applicationRole.IsServerOrClientOffline && character.CanBeSelectedBy(this.towerCharacter, true))
			{
				this.towerCharacter.TauntTarget = character;
				this.towerCharacter.RegisterTarget(new SkillTarget(character, this.towerCharacter.AutoAttackSkill));
				this.towerCharacter.PickNewTarget(character);
			}
		}

		public void RemoveTargetableCharacter(CharacterComponent character)
		{
			if (this.towerCharacter.TauntTarget == character)
			{
				this.FindTarget();
			}
		}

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
			// Cleared after the loop so that later calls find empty lists.
			list.Clear();
		}

		public void AddCharacterInRange(CharacterComponent character, bool isEnemy)
		{
			if (isEnemy)
			{
				// The target check runs before the list update and does not depend on the lists.
				// Allied champions are recorded but never targeted, and other character types are
				// not recorded.
				this.AddTargetableCharacter(character);
			}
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

		public void RemoveCharacterInRange(CharacterComponent character, bool isEnemy)
		{
			switch (character.CharacterType)
			{
			case CharacterType.Champion:
				if (isEnemy)
				{
					this.enemyChampionsWithinRange.Remove(character);
					// The character has already left the list, so FindTarget cannot pick it again.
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

		/// <summary>
		/// Looks for a minion first and turns to champions only when no minion is selectable. When
		/// neither is found, the taunt target is set to null and the target is removed. Online
		/// clients do nothing here.
		/// </summary>
		private void FindTarget()
		{
			if (this.applicationRole.IsServerOrClientOffline)
			{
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
				this.towerCharacter.RemoveTarget();
			}
		}

		/// <summary>
		/// Compares squared 2D distances and skips characters the tower cannot select. Distances²
		/// of 9 and 4 return the second character; an empty list or no selectable character returns
		/// null.
		/// </summary>
		private CharacterComponent GetNearest(List<CharacterComponent> characterList)
		{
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

		public bool IsInRange(CharacterComponent character)
		{
			if (character == null || character.IsDead)
			{
				return false;
			}
			// The hit box widens the reach: with Range 6 and radius 0.5, a squared distance up to
			// 42.25 counts as in range.
			float reach = this.Range + character.HitBoxRadius;
			return this.TowerCharacter.Transform.Position.Distance2DSq(character.Transform.Position) <= reach * reach;
		}

		public bool IsDangerousFor(CharacterComponent character)
		{
			// Safe when diving is allowed or the tower is missing or dead. Otherwise dangerous
			// when minions are not tanking or the character is the target. With an enemy nearby,
			// it is also dangerous when the tower's target is a minion, null or not a character,
			// when health is below 40%, or when the character is outnumbered.
			return !this.EnemyChampionsDive && this.towerCharacter != null && !this.towerCharacter.IsDead && (!this.AreMinionsTanking() || this.TowerCharacter.TauntTarget == character || (character.HasEnemyNearby() && (((this.TowerCharacter.TauntTarget as CharacterComponent)?.IsMinion ?? true) || character.Health.HealthRatio < 0.4f || this.IsOutnumbered(character))));
		}

		public bool CanChampionAttack(CharacterComponent champion)
		{
			// Requires tanking minions, at least 70% health, not being outnumbered and not being
			// the target. It also requires either a single-target auto attack or some enemy
			// champion in range that a human player controls.
			return this.EnemyChampionsDive || (this.towerCharacter != null && !this.towerCharacter.IsDead && this.AreMinionsTanking() && champion.Health.HealthRatio >= 0.7f && !this.IsOutnumbered(champion) && this.towerCharacter.TauntTarget != champion && (champion.AutoAttackSkill.IsSingleTarget || this.enemyChampionsWithinRange.Any((CharacterComponent x) => x.IsControlledByHumanPlayer)));
		}

		private bool AreMinionsTanking()
		{
			int count = this.enemyMinionsWithinRange.Count;
			// Two or more minions always count; a single minion counts only at 30% health or more.
			return count >= 2 || (count == 1 && this.enemyMinionsWithinRange.First<CharacterComponent>().Health.HealthRatio >= 0.3f);
		}

		private bool IsOutnumbered(CharacterComponent champion)
		{
			// Three enemies against one ally gives 3 > 2, so outnumbered; two against one gives 2
			// > 2, so not.
			return champion.EnemyChampionsNearby.Count > champion.AlliedChampionsNearby.Count + 1;
		}

		public float GetRatioBeforeEnteringDangerZone(CharacterComponent character, Vector3 start, Vector3 end)
		{
			if (!this.IsDangerousFor(character))
			{
				// 1 is returned when the whole path is safe; otherwise the ratio comes from the
				// path's intersection with the circle of safeRange plus hit box around pos2D.
				return 1f;
			}
			Vector2 a = new Vector2(start.X, start.Z);
			Vector2 b = new Vector2(end.X, end.Z);
			Line2 line = new Line2(a, b);
			return line.FindIntersectionRatioWithCircle(this.pos2D, this.safeRange + character.HitBoxRadius, true);
		}

		public Vector3 FindExitPoint(CharacterComponent character)
		{
			Vector3 position = character.Transform.Position;
			Vector3 towerPosition = this.towerCharacter.Transform.Position;
			float reach = this.safeRange + character.HitBoxRadius;
			LaneComponent lane = character.GetLane();
			if (lane != null)
			{
				// Returns the first lane segment, in waypoint order, that meets the circle,
				// placing the point at the tower's height.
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
			// Without a lane crossing, the character is moved along the line from the tower, on
			// the XZ plane. At distance 4 with reach 7, push is 3 and the offset scales by 3/4,
			// ending 7 from the tower. A character starting outside ends on the circle the same
			// way.
			Vector3 offset = (position - towerPosition).WithY(0f);
			float length = offset.Length;
			float push = reach - length;
			Vector3 pushOffset = offset * (push / length);
			return position + pushOffset;
		}

		public static event EventHandler<CharacterComponent.TrackProgressionDeathEventArgs> TrackTowerDeathEvent;

		private Vector2 pos2D = Vector2.Zero;

		private List<CharacterComponent> enemyMinionsWithinRange = new List<CharacterComponent>();

		private List<CharacterComponent> enemyChampionsWithinRange = new List<CharacterComponent>();

		private List<CharacterComponent> alliedChampionsWithinRange = new List<CharacterComponent>();
	}

}
