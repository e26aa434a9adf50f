/*
 * A circle-shaped target selector for skills. Its scriptable queries and its ITargetSelector
 * members all call the base GetAffectedObjects with the Circle shape, the owner's GameObject.Front
 * and a centre point, then turn the hits into their GameObjects. DrawDebugShape draws the circle
 * at lastBasePosition when that has a value. The fast-access members map member names to integer
 * tokens whose high bits carry an inheritance level. SetFastValue and GetFastValue handle level 0
 * here and pass deeper levels to the base class.
 */
using Ixtarex.AISceneSystem;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Templates;
using Game.TargetingShapes;
using Ixtarex.Aspects;

namespace Game
{
    [Component("Skills/Target Selectors/Circle", false)]
    [Scriptable]
    class CircleTargetSelectorComponent : BaseTargetSelectorComponent, ITargetSelector, IFastAccess
    {
        /// <summary>
        /// Filled once by FastToken with this class's own member names, and shared by every
        /// instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Exposes Circle as the shape the base class works with, so assigning a new Circle also
        /// changes Shape.
        /// </summary>
        public override BaseTargetingShape Shape => Circle;
        public CircleTargetingShape Circle { get; set; } = new CircleTargetingShape();

        [Scriptable]
        [Browsable(false)]
        [TemplateIgnore(true)]
        public float CircleRadius
        {
            get => Circle.Radius;
            // Writes through to the current Circle instance, so assigning a new Circle afterwards
            // drops this radius along with the old shape.
            set => Circle.Radius = value;
        }

        [Scriptable]
        public List<GameObject> GetAffectedObjectsInCircle(Vector3 offset)
        {
            // The offset is added to the owner's world position to get the centre. For example, an
            // owner at (10,0,5) with offset (0,0,2) searches around (10,0,7).
            return this.GetAffectedObjects(Circle, GameObject.Front, GameObject.WorldPosition + offset).ConvertAll(x => x.GameObject);
        }

        [Scriptable]
        public List<GameObject> GetAffectedObjectsInCircleAroundPosition(Vector3 position)
        {
            return this.GetAffectedObjects(Circle, GameObject.Front, position).ConvertAll(x => x.GameObject);
        }

        [Scriptable]
        public List<GameObject> GetAffectedObjectsInCircleAroundObjectPosition(GameObject originObject)
        {
            // An origin that fails the gameplay check yields an empty list, and no query is made
            // around its position.
            if (!originObject.IsValidGameplayObject())
                return new List<GameObject>();
            return GetAffectedObjectsInCircleAroundPosition(originObject.WorldPosition);
        }

        List<GameObject> ITargetSelector.GetAffectedObjects(Vector3 dir, Vector3 offset)
        {
            // dir is not read here. The orientation comes from GameObject.Front, as in the
            // scriptable circle queries.
            return this.GetAffectedObjects(Circle, GameObject.Front, GameObject.WorldPosition + offset).ConvertAll(x => x.GameObject);
        }
        List<GameObject> ITargetSelector.GetAffectedObjectsAroundPosition(Vector3 dir, Vector3 position)
        {
            return this.GetAffectedObjects(Circle, GameObject.Front, position).ConvertAll(x => x.GameObject);
        }

        protected override void DrawDebugShape()
        {
            if (lastBasePosition.HasValue)
            {
                DrawDebug.DrawCircle(lastBasePosition.Value, Circle.Radius, Color.Red);
            }
        }

        #region FastAccess
        /// <summary>
        /// Level 0 addresses this class's own members. Each higher level steps one class up the
        /// hierarchy and passes the level reduced by one.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1:
                        Circle = (CircleTargetingShape)value;
                        break;
                    // Shape has no setter, so its token is accepted and has no effect.
                    case 2:
                        break;
                    case 3:
                        CircleRadius = (float)value;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            }
            else
            {
                base.SetFastValue(token, level - 1, value);
            }
        }
        object IFastAccess.GetFastValue(int token, int level)
        {
            object result = null;
            if (level == 0)
            {
                switch (token)
                {
                    case 1:
                        result = Circle;
                        break;
                    case 2:
                        result = Shape;
                        break;
                    case 3:
                        result = CircleRadius;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            }
            else
            {
                result = base.GetFastValue(token, level - 1);
            }
            return result;
        }
        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent callers cannot both
        /// build the map at the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected new static int FastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(3)
                {
                    [new FastTokenKey("[Game.dll]Game.CircleTargetSelectorComponent", "Circle")] = 1,
                    [new FastTokenKey("[Game.dll]Game.CircleTargetSelectorComponent", "Shape")] = 2,
                    [new FastTokenKey("[Game.dll]Game.CircleTargetSelectorComponent", "CircleRadius")] = 3
                };
            }
            int num;
            if (__FastAccessMap.TryGetValue(fastTokenKey, out num))
            {
                // Packs the level into bits 24 and up. For example, Circle (1) at level 2 becomes
                // 1 | 2<<24 = 33554433.
                num |= level << 24;
            }
            else
            {
                // A name not declared here is looked up in the base class, one level deeper.
                num = BaseTargetSelectorComponent.GetFastToken(fastTokenKey, level + 1);
            }
            return num;
        }
        #endregion
    }
}
