/*
 * Tracks the characters assigned to one lane, grouped by CharacterType, and orders them along the
 * lane's WayPoints polyline. AddCharacter and UpdatePosition store three values on each character:
 * its nearest waypoint index, the closest point on the lane and a squared distance to that
 * waypoint. IsAhead compares these values against FarthestCharacter, which each OnUpdate rebuilds
 * from all non-champion characters. GetPathFrom and GetPathFromTo turn a character's stored index
 * into waypoint lists to follow. The component enables itself only where
 * World.IsServerOrClientOffline() is true, and the IFastAccess members expose its fields by
 * integer token.
 */
#pragma warning disable 414, 3021

using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Collections;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Contracts;
using System.Runtime.CompilerServices;
using Ixtarex.Sequences;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [Component("AI/Lane")]
    public class LaneComponent : Component, IFastAccess
    {
        public LaneComponent EnemyLane { get; set; }
        /// <summary>
        /// This is null when no non-champion character is registered, because
        /// ComputeFarthestCharacter starts from null.
        /// </summary>
        public CharacterComponent FarthestCharacter { get; private set; }

        /// <summary>
        /// RemoveCharacter reads WayPoints[0], so the list must hold at least one point. Index 0 is
        /// where backward paths from GetPathFrom end.
        /// </summary>
        public ObservableList<Vector3> WayPoints { get; set; } = new ObservableList<Vector3>();

        public List<FactionComponent> Factions { get; set; } = new List<FactionComponent>();

        public int Priority { get; set; } = 1;

        /// <summary>
        /// The count includes champions whose Lane is null until RemoveTemporaryChampions drops
        /// them.
        /// </summary>
        public int NbChampions
        {
            get
            {
                if (!characters.ContainsKey(CharacterType.Champion))
                    return 0;
                else
                    return characters[CharacterType.Champion].Count;
            }
        }

        /// <summary>
        /// A list is created the first time a type is added and is never removed, so an emptied
        /// type keeps an empty list. Adding the same character twice stores it twice, and
        /// RemoveCharacter deletes only one copy.
        /// </summary>
        Dictionary<CharacterType, List<CharacterComponent>> characters = new Dictionary<CharacterType, List<CharacterComponent>>();
        NavMeshComponent navMesh;

        protected override void OnCreate()
        {
            base.OnCreate();

            navMesh = World.GetGlobalComponent<NavMeshComponent>();
        }

        public override void OnStart()
        {
            base.OnStart();
            
            // Lane bookkeeping is disabled at start wherever IsServerOrClientOffline is false.
            Enabled = World.IsServerOrClientOffline();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            ComputeFarthestCharacter();
        }

        /// <summary>
        /// Each candidate is tested against the current FarthestCharacter, which changes during the
        /// loop, so every character that IsAhead accepts replaces the earlier winner. IsAhead
        /// returns true for the first candidate, because FarthestCharacter is null. Equal
        /// DistSqAlongLaneSegment in the same segment also counts as ahead, so a later character
        /// wins a tie.
        /// </summary>
        private void ComputeFarthestCharacter()
        {
            FarthestCharacter = null;

            foreach (var pair in characters)
            {
                if (pair.Key != CharacterType.Champion)
                {
                    foreach (var character in pair.Value)
                    {
                        if (IsAhead(character))
                            FarthestCharacter = character;
                    }
                }
            }
        }

        public void AddCharacter(CharacterComponent character, bool computePosition = true)
        {
            var type = character.CharacterType;
            if (!characters.ContainsKey(type))
            {
                characters[type] = new List<CharacterComponent>();
            }

            characters[type].Add(character);
            if (computePosition)
            {
                // Core characters are pinned to segment 0 instead of being projected onto the
                // waypoints.
                if (character.MinimapIconType == MinimapIconType.Core)
                {
                    character.ClosestLaneSegmentIndex = 0;
                }
                else
                {
                    UpdatePosition(character);
                }
            }
        }

        public void RemoveCharacter(CharacterComponent character)
        {
            character.ClosestLaneSegmentIndex = 0;
            character.ClosestPointOnLaneSegment = WayPoints[0];
            // float.MinValue makes a removed character compare as behind anyone in segment 0.
            // Being negative, it also makes GetDistSqToFarthestCharacter use the character's real
            // position.
            character.DistSqAlongLaneSegment = float.MinValue;

            var type = character.CharacterType;
            if (characters.ContainsKey(type))
            {

                characters[type].Remove(character);

            }
            // Recomputing at once stops FarthestCharacter from pointing at a removed character
            // until the next update.
            if (character == FarthestCharacter)
            {
                ComputeFarthestCharacter();
            }
        }

        public void RemoveTemporaryChampions()
        {
            if (!characters.ContainsKey(CharacterType.Champion))
            {
                return;
            }

            var champions = characters[CharacterType.Champion];
            // Iterating backwards lets RemoveAt run without skipping the element that shifts into
            // the freed slot.
            for (int i = champions.Count - 1; i >= 0; i--)
            {
                if (champions[i].Lane == null)
                {
                    champions.RemoveAt(i);
                }
            }
        }

        public bool IsAhead(CharacterComponent character)
        {
            float dSq;
            return IsAhead(character, false, out dSq);
        }

        /// <summary>
        /// distSqAhead is signed: positive when ahead, negative when behind, and float.MaxValue
        /// when there is no farthest character or the character is the farthest one. It is filled
        /// only when computeDistSq is true and is otherwise 0.
        /// </summary>
        public bool IsAhead(CharacterComponent character, bool computeDistSq, out float distSqAhead)
        {
            distSqAhead = 0.0f;
            if (FarthestCharacter == null || character == FarthestCharacter)
            {
                if (computeDistSq)
                {
                    distSqAhead = float.MaxValue;
                }
                return true;
            }

            // A lower segment index means behind, whatever the distances.
            if (character.ClosestLaneSegmentIndex < FarthestCharacter.ClosestLaneSegmentIndex)
            {
                if (computeDistSq)
                {
                    distSqAhead = -GetDistSqToFarthestCharacter(character);
                }
                return false;
            }

            // Against a Core farthest, positions are compared on X − Z, and the sign of the
            // farthest's value picks the direction. With farthest −10 and character −4: −4 − (−10)
            // = 6, so the character is ahead. With farthest 10 and character 12: 10 − 12 = −2, so
            // it is behind.
            if (FarthestCharacter.MinimapIconType == MinimapIconType.Core)
            {
                var characterPos = character.Transform.Position;
                var farthestPos = FarthestCharacter.Transform.Position;

                var myAbsoluteStar = characterPos.X - characterPos.Z;
                var farthestAbsoluteStar = farthestPos.X - farthestPos.Z;

                float relativeDistance = (farthestAbsoluteStar < 0.0f) ? (myAbsoluteStar - farthestAbsoluteStar) : (farthestAbsoluteStar - myAbsoluteStar);
                bool ahead = relativeDistance >= 0.0f;

                if(computeDistSq)
                {
                    distSqAhead = relativeDistance * relativeDistance;
                    // Squaring drops the sign, so a character that is behind gets the negated
                    // value.
                    if(!ahead)
                    {
                        distSqAhead = -distSqAhead;
                    }
                }
                return ahead;
            }

            // From here on the index is at least the farthest's. A higher index, or the same index
            // with an equal or larger DistSqAlongLaneSegment, counts as ahead.
            if (character.ClosestLaneSegmentIndex > FarthestCharacter.ClosestLaneSegmentIndex || character.DistSqAlongLaneSegment >= FarthestCharacter.DistSqAlongLaneSegment)
            {
                if (computeDistSq)
                {
                    distSqAhead = GetDistSqToFarthestCharacter(character);
                }
                return true;
            }
            if (computeDistSq)
            {
                distSqAhead = -GetDistSqToFarthestCharacter(character);
            }
            return false;
        }

        private float GetDistSqToFarthestCharacter(CharacterComponent character)
        {
            // A character with a DistSqAlongLaneSegment of zero or more uses its projected lane
            // point. A negative value, from UpdatePosition's first-waypoint case or a removal,
            // uses the real position instead. The result is a 2D squared distance.
            var characterIsBeyondLaneSegment = character.DistSqAlongLaneSegment >= 0.0f;
            var farthestCharacterIsBeyondLaneSegment = FarthestCharacter.DistSqAlongLaneSegment >= 0.0f;
            Vector3 characterPosition = characterIsBeyondLaneSegment ? character.ClosestPointOnLaneSegment : character.Transform.Position;
            Vector3 farthestPosition = farthestCharacterIsBeyondLaneSegment ? FarthestCharacter.ClosestPointOnLaneSegment : FarthestCharacter.Transform.Position;
            return characterPosition.Distance2DSq(farthestPosition);
        }

        public void UpdatePosition(CharacterComponent character)
        {
            int wayPointIndex;
            Vector3 currentPos = character.Transform.Position;
            Vector3 closestPoint = NavQueryComponent.FindNearestPoint(currentPos, WayPoints, out wayPointIndex);
            character.ClosestPointOnLaneSegment = closestPoint;
            Vector3 nextWayPoint = WayPoints[wayPointIndex];
            // When the nearest lane point is exactly the first waypoint, the distance is stored
            // negated. IsAhead and GetDistSqToFarthestCharacter then treat this character through
            // its negative value.
            if (wayPointIndex == 0 && closestPoint == nextWayPoint)
            {
                character.DistSqAlongLaneSegment = -character.Transform.Position.Distance2DSq(nextWayPoint);
            }
            else
            {
                character.DistSqAlongLaneSegment = currentPos.Distance2DSq(nextWayPoint);
            }

            character.ClosestLaneSegmentIndex = wayPointIndex;
        }

        /// <summary>
        /// With 6 waypoints and index 2, a forward path is [3, 4, 5] and a backward path is [2, 1,
        /// 0]. At the last index the forward path is empty.
        /// </summary>
        public List<Vector3> GetPathFrom(CharacterComponent character, bool forward)
        {
            int index = character.ClosestLaneSegmentIndex;

            if (forward)
            {
                ++index;
                var result = new List<Vector3>(WayPoints.Count - index);
                for (int i = index; i < WayPoints.Count; ++i)
                {
                    result.Add(WayPoints[i]);
                }
                return result;
            }
            else
            {
                var result = new List<Vector3>(index + 1);
                for (int i = index; i >= 0; --i)
                {
                    result.Add(WayPoints[i]);
                }
                return result;
            }
        }

        /// <summary>
        /// Start 1 and end 4 give WayPoints[2], [3], [4]; start 4 and end 1 give [4], [3], [2];
        /// equal indexes give an empty list. The destination itself is never added, and its nearest
        /// lane point is returned through lastPointOnLane.
        /// </summary>
        public List<Vector3> GetPathFromTo(CharacterComponent character, Vector3 destination, out Vector3 lastPointOnLane)
        {
            var startIndex = character.ClosestLaneSegmentIndex;

            int endIndex;
            lastPointOnLane = NavQueryComponent.FindNearestPoint(destination, WayPoints, out endIndex);

            var forward = endIndex >= startIndex;
            var result = new List<Vector3>(GameMath.Abs(endIndex - startIndex));

            if (forward)
            {
                for (int i = startIndex; i < endIndex; ++i)
                {
                    result.Add(WayPoints[i + 1]);
                }
            }
            else
            {
                for (int i = startIndex; i > endIndex; --i)
                {
                    result.Add(WayPoints[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// la fonction renvoit la distance au segment le plus proche de ce lane
        /// </summary>
        /// <param name="currentPos"></param>
        /// <returns></returns>
        public float GetDistSq(Vector3 currentPos)
        {
            int segmentIndex;
            float distSq;
            // The segment index found by the query is discarded; only the squared distance is
            // returned.
            NavQueryComponent.FindNearestPoint(currentPos, WayPoints, out segmentIndex, out distSq);
            return distSq;
        }

        #region interfaceIFastAccess
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                __internalSet(token, level - 1, value);
                return;
            }
            switch(token)
            {
                // Token 8 is NbChampions, which is derived from characters, so setting it changes
                // nothing.
                case 8:
                    break;
                case 1:
                    navMesh = (NavMeshComponent) value;
                    break;
                case 2:
                    characters = (Dictionary<CharacterType, List<CharacterComponent>>) value;
                    break;
                case 3:
                    WayPoints = (ObservableList<Vector3>) value;
                    break;
                case 4:
                    Factions = (List<FactionComponent>) value;
                    break;
                case 5:
                    EnemyLane = (LaneComponent) value;
                    break;
                case 6:
                    Priority = (int) value;
                    break;
                case 7:
                    FarthestCharacter = (CharacterComponent) value;
                    break;
                default:
                    throw new FastAccessException(token);
            }
            
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return __internalGet(token, level - 1);
            }
            switch(token)
            {
                case 1:
                    return navMesh;
                case 2:
                    return characters;
                case 3:
                    return WayPoints;
                case 4:
                    return Factions;
                case 5:
                    return EnemyLane;
                case 6:
                    return Priority;
                case 7:
                    return FarthestCharacter;
                case 8:
                    // The count is computed from characters at read time.
                    return NbChampions;
                default:
                    throw new FastAccessException(token);
            }
            
        }
        #endregion

        #region static FastAccessor
        /// <summary>
        /// Built lazily on the first chk call and shared by all instances. The Synchronized
        /// attribute below locks on the type while the map is built.
        /// </summary>
        static Dictionary<FastTokenKey, int> __FastAccessMap = null;
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int chk(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(8)
                {
                    [new FastTokenKey("[Game.dll]Game.LaneComponent", "navMesh")] = 1,
                    [new FastTokenKey("[Game.dll]Game.LaneComponent", "characters")] = 2,
                    [new FastTokenKey("[Game.dll]Game.LaneComponent", "WayPoints")] = 3,
                    [new FastTokenKey("[Game.dll]Game.LaneComponent", "Factions")] = 4,
                    [new FastTokenKey("[Game.dll]Game.LaneComponent", "EnemyLane")] = 5,
                    [new FastTokenKey("[Game.dll]Game.LaneComponent", "Priority")] = 6,
                    [new FastTokenKey("[Game.dll]Game.LaneComponent", "FarthestCharacter")] = 7,
                    [new FastTokenKey("[Game.dll]Game.LaneComponent", "NbChampions")] = 8
                };
            }
            int fastAccessorId;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out fastAccessorId))
            {
                // Keys this class does not declare go to the base Component lookup one level
                // higher.
                fastAccessorId = Component.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                // For example, "Priority" at level 1 gives 6 | (1 << 24) = 16777222.
                fastAccessorId |= level << 24;
            }
            return fastAccessorId;
        }
        #endregion
    }
}
