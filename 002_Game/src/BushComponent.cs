/*
 * Marks a rotatable rectangle on the XZ plane as a bush, keeps a list of the faction-visible
 * objects inside it, and reveals a character for a time when it uses a single-target skill from
 * inside. OnStart must run before the zone queries. It caches the four world corners, their
 * axis-aligned bounds and the bush's front and right directions, which IsInZone uses to map a
 * point into the zone's own frame. Callers report entries and exits through OnEnterBush and
 * OnExitBush, which update the occupant list, hook or unhook each character's skill events and
 * play a sound picked by the occupant's relation to the player. The IFastAccess members read and
 * write fields by integer token, which a static map built on first use resolves from field names.
 */
using Ixtarex.Util;
using Ixtarex.Logs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Attributes;
using Ixtarex.Engine.Graphics;
using Ixtarex.Engine.Scripting;

namespace Game
{
    /// <summary>
    /// Zone where IFactionVisible objects are hidden
    /// </summary>
    [Component("Gameplay/Bush")]
    class BushComponent : Component, IFastAccess
    {
        /// <summary>
        /// Built on first use inside ivk, then shared by every instance; maps each field's name key
        /// to a token from 1 to 13.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The rectangle in the bush's local frame; its X range is matched against the right axis
        /// and its Y range against the front axis in IsInZone. Browsable(false) keeps it out of
        /// property grids.
        /// </summary>
        [Browsable(false)]
        public AxisBox2 Zone2D { get; set; }

        /// <summary>
        /// In world coordinates. XZ. 
        /// </summary>
        public Vector2 minEdge { get; private set; }
        /// <summary>
        /// In world coordinates. XZ. 
        /// </summary>
        public Vector2 maxEdge { get; private set; }

        /// <summary>
        /// Returns the array filled by OnStart, so it holds zero vectors until OnStart has run. The
        /// corners come in the order min/min, min/max, max/max, max/min of Zone2D.
        /// </summary>
        public Vector2[] GetCorners()
        {
            return cornersInWorldCoord;
        }

        /// <summary>
        /// Entries are added once per OnEnterBush call, and OnExitBush removes one matching entry,
        /// so entry and exit calls must be paired.
        /// </summary>
        private List<IFactionVisible> factionVisibleObjectsInsideBush = new List<IFactionVisible>();
        private Vector2 front;
        private Vector2 right;
        private FactionComponent playerFaction;
        private FactionComponent enemyFaction;

        [Sound]
#pragma warning disable 109
        public new string PlayerInteractionSound { get; set; } = "sfx_hide_on-off_vegetation_MC";
#pragma warning restore 109
        [Sound]
#pragma warning disable 109
        public new string AllyInteractionSound { get; set; } = "sfx_hide_on-off_vegetation_npc_ally";
#pragma warning restore 109
        [Sound]
#pragma warning disable 109
        public new string EnemyInteractionSound { get; set; } = "sfx_hide_on-off_vegetation_npc";
#pragma warning restore 109
        /// <summary>
        /// How long a character stays revealed after a single-target skill, passed to the temporary
        /// visibility provider; three seconds unless set.
        /// </summary>
        public Time VisibilityRevealDuration { get; set; } = Time.FromSeconds(3.0f);

        /// <summary>
        /// Bushes that are connected part of the same area
        /// </summary>
        private List<BushComponent> connectedBushes { get; set; } = new List<BushComponent>();
        /// <summary>
        /// Four slots, always written together by OnStart.
        /// </summary>
        private Vector2[] cornersInWorldCoord = new Vector2[4];

        public override void OnStart()
        {
            base.OnStart();
            // Each corner of Zone2D is taken as a local (x, 0, y) point and passed through the
            // object's transform, so rotation and position are applied before the bounds are
            // taken.
            cornersInWorldCoord[0] = ToWorldCoordinates(Zone2D.MinEdge.X, Zone2D.MinEdge.Y);
            cornersInWorldCoord[1] = ToWorldCoordinates(Zone2D.MinEdge.X, Zone2D.MaxEdge.Y);
            cornersInWorldCoord[2] = ToWorldCoordinates(Zone2D.MaxEdge.X, Zone2D.MaxEdge.Y);
            cornersInWorldCoord[3] = ToWorldCoordinates(Zone2D.MaxEdge.X, Zone2D.MinEdge.Y);

            // The bounds start at the opposite float extremes so that the first corner always
            // replaces them. For corners with X values 3, 1, 5 and 2, minX ends at 1 and maxX at
            // 5.
            float minX, minZ;
            minX = minZ = float.MaxValue;
            float maxX, maxZ;
            maxX = maxZ = float.MinValue;

            for (int i = 0; i < 4; ++i)
            {
                var corner = cornersInWorldCoord[i];
                ExtendTo(ref minX, ref maxX, corner.X);
                ExtendTo(ref minZ, ref maxZ, corner.Y);
            }
            // minEdge and maxEdge enclose the rotated rectangle on the world axes, so they may
            // cover more ground than the zone itself.
            minEdge = new Vector2(minX, minZ);
            maxEdge = new Vector2(maxX, maxZ);

            // The negated object Front and the object Right are flattened to XZ; IsInZone projects
            // points onto these two directions.
            Vector3 frontV = -GameObject.Front;
            front = new Vector2(frontV.X, frontV.Z);
            Vector3 rightV = GameObject.Right;
            right = new Vector2(rightV.X, rightV.Z);

            // Both lookups take the first active faction with that exact name, and store null when
            // none exists.
            playerFaction = World.EnumerateActiveComponents<FactionComponent>().FirstOrDefault(x => x.Name == "Player");
            enemyFaction = World.EnumerateActiveComponents<FactionComponent>().FirstOrDefault(x => x.Name == "Enemy");
        }

        /// <summary>
        /// The second argument is the world Z coordinate, since height is dropped.
        /// </summary>
        public bool IsInZone(float x, float y)
        {
            return IsInZone(new Vector3(x, 0, y));
        }

        public bool IsInZone(Vector2 position)
        {
            return IsInZone(new Vector3(position.X, 0, position.Y));
        }

        public bool IsInZone(Vector3 position)
        {
            // The offset from the bush origin is projected onto right and front with dot products.
            // For example, with right (1, 0), front (0, 1) and the bush at world (10, 0, 5), the
            // point (12, 0, 8) gives the offset (2, 3) and tests (2, 3) against Zone2D. Height is
            // ignored.
            Vector3 relativePosition = position - GameObject.WorldPosition;
            Vector2 relativePos = new Vector2(relativePosition.X, relativePosition.Z);
            float frontValue = relativePos.Dot(this.front);
            float rightValue = relativePos.Dot(this.right);
            Vector2 frontRightPosition = new Vector2(rightValue, frontValue);
            return this.Zone2D.Contains(frontRightPosition);
        }

        private Vector2 ToWorldCoordinates(float x, float y)
        {
            Vector3 localPosition = new Vector3(x, 0, y);
            Vector3 worldPosition = GameObject.ObjectToWorld(localPosition);
            return new Vector2(worldPosition.X, worldPosition.Z);
        }

        /// <summary>
        /// Widens the range [minValue, maxValue] just enough to include newPoint.
        /// </summary>
        private void ExtendTo(ref float minValue, ref float maxValue, float newPoint)
        {
            minValue = GameMath.Min(minValue, newPoint);
            maxValue = GameMath.Max(maxValue, newPoint);
        }

        /// <summary>
        /// True for this bush or any bush in its own connected list; the check only looks at this
        /// bush's list.
        /// </summary>
        public bool IsSameBush(BushComponent bush)
        {
            return bush == this
                    || this.connectedBushes.Contains(bush);
        }

        /// <summary>
        /// Lazy: the lists are read as the caller enumerates, first this bush's occupants and then
        /// each connected bush's in list order. An object held in more than one list is returned
        /// once per list.
        /// </summary>
        public IEnumerable<IFactionVisible> GetAllFactionVisibleObjectsInBush()
        {
            for (int i = 0; i < factionVisibleObjectsInsideBush.Count; ++i)
            {
                yield return factionVisibleObjectsInsideBush[i];
            }

            foreach (var connectedBush in connectedBushes)
            {
                for (int i = 0; i < connectedBush.factionVisibleObjectsInsideBush.Count; ++i)
                {
                    yield return connectedBush.factionVisibleObjectsInsideBush[i];
                }
            }
        }

        /// <summary>
        /// Characters have every skill's activation events hooked so that skill use from inside the
        /// bush can reveal them. OnExitBush removes the same handlers.
        /// </summary>
        public void OnEnterBush(IFactionVisible factionVisibleObject)
        {
            if (factionVisibleObject is CharacterComponent characterComponent)
            {
                characterComponent.SkillManager.AllSkills.ForEach(
                    skill =>
                    {
                        skill.OnAutoAttackSkillActivation += CharacterAutoAttackSkillActivation;
                        skill.OnSkillActivationWithTarget += CharacterSkillActivationWithTarget;
                    }
                );
            }

            // The sound is skipped in headless worlds, where nothing is heard.
            factionVisibleObjectsInsideBush.Add(factionVisibleObject);
            if (!World.Headless)
            {
                PlayInteractionSound(factionVisibleObject);
            }
        }

        /// <summary>
        /// Mirrors OnEnterBush: the same two handlers are removed from each skill and one list
        /// entry is dropped. The same sound choice plays on exit as on entry.
        /// </summary>
        public void OnExitBush(IFactionVisible factionVisibleObject)
        {
            if (factionVisibleObject is CharacterComponent characterComponent)
            {
                characterComponent.SkillManager.AllSkills.ForEach(
                    skill =>
                    {
                        skill.OnAutoAttackSkillActivation -= CharacterAutoAttackSkillActivation;
                        skill.OnSkillActivationWithTarget -= CharacterSkillActivationWithTarget;
                    }
                );
            }

            factionVisibleObjectsInsideBush.Remove(factionVisibleObject);
            if (!World.Headless)
            {
                PlayInteractionSound(factionVisibleObject);
            }
        }

        /// <summary>
        /// Will (auto) add support for making the user visible when using the skill
        /// </summary>
        private void CharacterAutoAttackSkillActivation(object sender, SkillTriggerEventArgs e)
        {
            // Auto-attack events carry their target as e.GameObject; both event kinds end up in
            // UpdateVisibilityProvider.
            UpdateVisibilityProvider(sender as SkillComponent, e.GameObject);
        }

        /// <summary>
        /// Will (auto) add support for making the user visible when using the skill
        /// </summary>
        private void CharacterSkillActivationWithTarget(object sender, SkillTriggerWithTargetEventArgs e)
        {
            UpdateVisibilityProvider(sender as SkillComponent, e.Target);
        }

        /// <summary>
        /// Only single-target skills reveal the caster; other target types do nothing here.
        /// </summary>
        private void UpdateVisibilityProvider(SkillComponent startedSkill, GameObject target)
        {
            if (startedSkill.TargetType == SkillComponent.SkillTargetType.SingleTarget)
            {
                AddVisibilityProvider(startedSkill.SkillOwner, target);
            }
        }

        /// <summary>
        /// Reuses a TemporaryVisibilityProviderComponent already on the object, or adds one, so
        /// repeated skill use keeps a single provider.
        /// </summary>
        public void AddVisibilityProvider(GameObject goToMakeVisible, GameObject target)
        {
            // Create Temporary visibility provider if it doesnt exist already
            var visibilityProvider = goToMakeVisible.GetComponent<TemporaryVisibilityProviderComponent>();
            if (visibilityProvider == null)
            {
                visibilityProvider = goToMakeVisible.AddComponent<TemporaryVisibilityProviderComponent>();
            }

            // Yield wraps the target character's faction in a one-item sequence. If the target is
            // null, has no CharacterComponent or has no faction, the chain gives null and every
            // active faction is used instead.
            IEnumerable<FactionComponent> factionsToGiveVisibility = target?.GetComponent<CharacterComponent>()?.Faction?
                    .Yield();
            if (factionsToGiveVisibility == null)
            {
                factionsToGiveVisibility = World.EnumerateActiveComponents<FactionComponent>();
            }

            visibilityProvider.SetFactionsToGiveVisibility(factionsToGiveVisibility, 0f,
                    VisibilityRevealDuration);
        }

        private void PlayInteractionSound(IFactionVisible factionVisibleObject)
        {
            // The player sound is used only when the occupant is a player character and the sound
            // name is not empty. Otherwise, an occupant with a faction gets the ally sound if
            // allied with the player, or else the enemy sound. An occupant with no faction gets no
            // sound.
            if ((factionVisibleObject as CharacterComponent)?.IsPlayer == true && !string.IsNullOrEmpty(PlayerInteractionSound))
            {
                World.Audio?.PlaySound(PlayerInteractionSound, factionVisibleObject.Position);
            }
            else if (factionVisibleObject.Faction != null)
            {
                if (factionVisibleObject.Faction.IsAllyWithPlayer() &&
                         !string.IsNullOrEmpty(AllyInteractionSound))
                {
                    World.Audio?.PlaySound(AllyInteractionSound, factionVisibleObject.Position);
                }
                else if (!string.IsNullOrEmpty(EnemyInteractionSound))
                {
                    World.Audio?.PlaySound(EnemyInteractionSound, factionVisibleObject.Position);
                }
            }
        }

        
        /// <summary>
        /// A nonzero level forwards the call one level down with level minus one. At level 0 the
        /// token selects the field to set, and an unknown token throws FastAccessException. Each
        /// value is cast to the field's type, so a value of the wrong type throws
        /// InvalidCastException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                this.SetFastValue(token, level - 1, value);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        factionVisibleObjectsInsideBush = (List<IFactionVisible>)value;
                        break;
                    
                    case 2:
                        front = (Vector2)value;
                        break;
                    
                    case 3:
                        right = (Vector2)value;
                        break;
                    
                    case 4:
                        playerFaction = (FactionComponent)value;
                        break;
                    
                    case 5:
                        enemyFaction = (FactionComponent)value;
                        break;
                    
                    case 6:
                        Zone2D = (AxisBox2)value;
                        break;
                    
                    case 7:
                        PlayerInteractionSound = (string)value;
                        break;
                    
                    case 8:
                        AllyInteractionSound = (string)value;
                        break;
                    
                    case 9:
                        EnemyInteractionSound = (string)value;
                        break;
                    
                    case 10:
                        VisibilityRevealDuration = (Time)value;
                        break;
                    
                    case 11:
                        connectedBushes = (List<BushComponent>)value;
                        break;
                    
                    case 12:
                        minEdge = (Vector2)value;
                        break;
                    
                    case 13:
                        maxEdge = (Vector2)value;
                        break;
                    
                    default:
                        throw new FastAccessException(token);
                }
            }
        }
        
        /// <summary>
        /// Reads the field for a token. Level handling and token numbers match SetFastValue, and an
        /// unknown token also throws here.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return this.GetFastValue(token, level - 1);
            }

            switch (token)
            {
                case 1:
                    return factionVisibleObjectsInsideBush;

                case 2:
                    return front;

                case 3:
                    return right;

                case 4:
                    return playerFaction;

                case 5:
                    return enemyFaction;

                case 6:
                    return Zone2D;

                case 7:
                    return PlayerInteractionSound;

                case 8:
                    return AllyInteractionSound;

                case 9:
                    return EnemyInteractionSound;

                case 10:
                    return VisibilityRevealDuration;

                case 11:
                    return connectedBushes;

                case 12:
                    return minEdge;

                case 13:
                    return maxEdge;

                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Synchronized serializes calls across all threads, so the static map is built only once.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int ivk(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                // Each key pairs this type string with a field name; the 13 entries use tokens 1
                // to 13.
                const string typeKey = "[Game.dll]Game.BushComponent";
                __FastAccessMap = new Dictionary<FastTokenKey, int>(13)
                {
                    [new FastTokenKey(typeKey, "factionVisibleObjectsInsideBush")] = 1,
                    [new FastTokenKey(typeKey, "front")] = 2,
                    [new FastTokenKey(typeKey, "right")] = 3,
                    [new FastTokenKey(typeKey, "playerFaction")] = 4,
                    [new FastTokenKey(typeKey, "enemyFaction")] = 5,
                    [new FastTokenKey(typeKey, "Zone2D")] = 6,
                    [new FastTokenKey(typeKey, "PlayerInteractionSound")] = 7,
                    [new FastTokenKey(typeKey, "AllyInteractionSound")] = 8,
                    [new FastTokenKey(typeKey, "EnemyInteractionSound")] = 9,
                    [new FastTokenKey(typeKey, "VisibilityRevealDuration")] = 10,
                    [new FastTokenKey(typeKey, "connectedBushes")] = 11,
                    [new FastTokenKey(typeKey, "minEdge")] = 12,
                    [new FastTokenKey(typeKey, "maxEdge")] = 13,
                };
            }

            // A name found here returns its token with the level stored from bit 24 up. For
            // example, "front" requested at level 2 gives 2 | (2 << 24). A name not found here is
            // looked up in Component.ivk with level plus one, so that level counts how far up the
            // hierarchy the field lives.
            int result;
            if (__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                result |= level << 24;
            }
            else
            {
                result = Component.ivk(fastTokenKey, level + 1);
            }
            return result;
        }
         
    } // BushComponent
} // Game
