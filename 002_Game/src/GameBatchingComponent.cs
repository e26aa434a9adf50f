/*
 * Hooks game-specific rules into static batching and exposes a token-based fast field access
 * chain. Constructing the component sets two static hooks: one filters a set of game objects
 * before batching, the other records the meshes of objects driven by certain motion or IK
 * components. The filter copies the input and drops each object that has a mesh collider, has
 * morph animation on its Collada root, uses a material animated by a cinematic track, or throws
 * during these checks. Each kept object with a mesh gets skinning turned off. Fast access reads
 * and writes go to the base class for any nonzero level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Collections;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Game
{
    [Component("Graphics/Batching/Game Batching", true)]
    public class GameBatchingComponent : Component, IFastAccess
    {
        public GameBatchingComponent()
        {
            // These are static fields, so every instance assigns the same hooks and a later
            // construction simply reassigns them.
            StaticBatchingComponent.stripFunction = strip;
            StaticBatchingArchiveRootComponent.flagAnimatedMeshFunction = flagAnimatedMesh;
        }

        static IEnumerable<GameObject> strip(IEnumerable<GameObject> m)
        {
            // The filter works on a copy so removals don't disturb the enumeration of m.
            var strippedList = m.ToList();
            foreach (GameObject go in m)
            {
                // Each call either returns the list unchanged or with go removed, so the list
                // shrinks as it is passed along.
                strippedList = LoopThroughMeshes(strippedList, go);
            }
            return strippedList;
        }
        static GameObject flagAnimatedMesh(HashSet<MeshComponent> hash, GameObject go)
        {

            if (go.GetComponent<FloatingComponent>() != null || go.GetComponent<LookAtAdvancedComponent>() != null ||
                go.GetComponent<IKChainComponent>() != null || go.GetComponent<BackAndForthRotationComponent>() != null
                || go.GetComponent<IKChainComponent>() != null || go.GetComponent<ConstantRotationComponent>() != null)
            {
                // Every mesh on a matching object is recorded, and the HashSet ignores meshes that
                // are already present.
                foreach (MeshComponent item in go.AllComponents.OfType<MeshComponent>())
                {
                    hash.Add(item);
                }
            }
            return go;
        }
        static List<GameObject> LoopThroughMeshes(List<GameObject> strippedList, GameObject go)
        {
            try
            {
                if (go.GetComponent<ConvexMeshColliderComponent>() != null || go.GetComponent<MeshColliderComponent>() != null)
                {
                    strippedList.Remove(go);
                    return strippedList;
                }

                // The embedded animator is preferred, with the animation binder as the fallback;
                // with no Collada root, anim stays null.
                IAnimator anim = go.GetColladaRoot()?.GetComponent<EmbeddedAnimatorComponent>();
                if (anim == null)
                {
                    anim = go.GetColladaRoot()?.GetComponent<AnimationBinderComponent>();
                }
                if (anim != null && anim.HasAnimationTrackOfType(glitch.collada.SChannel.Type.Morph))
                {
                    strippedList.Remove(go);
                    return strippedList;
                }

                // Every cinematic under the world root is scanned, and the type test matches only
                // exact MaterialComponent instances, not subclasses.
                foreach (var cinematicComponent in go.World.Root.AllComponents.OfType<CinematicComponent>())
                {
                    foreach (var track in cinematicComponent.Cinematic.AllTracks)
                    {
                        if (track.Property?.Instance.GetType() == typeof(MaterialComponent))
                        {
                            if (go.GetComponent<MeshComponent>() is MeshComponent mesh)
                            {
                                foreach (var m in mesh.Materials)
                                {
                                    var material = track.Property.Instance as MaterialComponent;
                                    // A material counts as animated when its handle matches the
                                    // tracked material or it is a child of it.
                                    if (m.Handle == material.Material.Handle ||
                                        material.IsMaterialChild(m))
                                    {
                                        strippedList.Remove(go);
                                        return strippedList;
                                    }
                                }
                            }
                        }
                    }
                }

                if (go.GetComponent<MeshComponent>() is MeshComponent meshComponentFinal)
                {
                    // Skinning is switched off only for objects that passed every check and stay
                    // in the list.
                    meshComponentFinal.SetSkinningEnabled(false);
                }
                return strippedList;
            }
            catch (Exception)
            {

            }
            // Reached only when one of the checks throws; the object is left out of batching and
            // the list is returned.
            strippedList.Remove(go);
            return strippedList;

        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                // A nonzero level moves one class up the hierarchy, so level n reaches the nth
                // base.
                base.__n93c51a8a61f0a7dde6eca4fe(token, (level - 1), value);
            }
            else
            {
                int num = token;
                switch ((num))
                {
                    // At level zero no token is handled, so the value is ignored.
                    default:
                        break;
                }
            }
        }
        object IFastAccess.GetFastValue(int token, int level)
        {
            int num;
            // At level zero no token is handled, so this null is what gets returned.
            object result = default(object);
            if (level != 0)
            {
                result = base.__n7e112281d370f3d69a0cd4d1(token, (level - 1));
            }
            else
            {
                num = token;
                switch ((num))
                {
                    default:
                        break;
                }
            }
            return result;
        }
        /// <summary>
        /// Synchronized on a static method locks the type, so concurrent calls cannot race while
        /// creating the map lazily.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static new int phj(FastTokenKey fastTokenKey, int level)
        {
            if ((__FastAccessMap == null))
            {
                // The map starts empty on first use, so every lookup falls through to Component.
                __FastAccessMap = (new Dictionary<FastTokenKey, int>(0));
            }
            int value;
            if ((!(__FastAccessMap.TryGetValue(fastTokenKey, out value))))
            {
                // On a miss, the lookup goes to Component with the level raised by one.
                value = Component.__ne3d4c169e652bd281002979e(fastTokenKey, (level + 1));
            }
            else
            {
                // The level is packed into bits 24 and up: value 5 at level 2 gives 5 | (2 << 24)
                // = 33554437.
                value = value | (level << 24);
            }
            return value;
        }
        static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
