/*
 * While active, this component exchanges the lighting and cloud settings of a configured
 * directional light with those of the first directional light in the light manager's active rig.
 * It also replaces the shadow map's first cascade split distance. OnCreate caches the two global
 * components, OnActivate records the rig light and the old split in fields, and OnDeactivate uses
 * them to undo the change. Every property is exchanged rather than copied, so repeating the
 * exchange restores both lights; activation and deactivation must therefore alternate.
 */
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using System.Linq;
using Ixtarex.Util;

namespace Game
{
    class MenuLightComponent : Component, IFastAccess
    {
        /// <summary>
        /// Holds the rig light that OnActivate captured. It is reset to null when the rig has no
        /// directional light, which turns OnDeactivate into a no-op.
        /// </summary>
        DirectionalLightGameComponent oldLight;
        /// <summary>
        /// CascadeSplit0 as it was before activation; OnDeactivate writes it back.
        /// </summary>
        float oldShadowDistance;

        LightManagerGameComponent lightManager;
        ShadowMapGameComponent shadowMap;

        protected override void OnCreate()
        {
            // Either global may be absent; if so, both OnActivate and OnDeactivate return without
            // touching anything.
            lightManager = World.GetGlobalComponent<LightManagerGameComponent>();
            shadowMap = World.GetGlobalComponent<ShadowMapGameComponent>();
        }

        /// <summary>
        /// The light that supplies the menu look. It is modified too: while this component is
        /// active it holds the rig light's previous values.
        /// </summary>
        public DirectionalLightGameComponent NewLight { get; set; }

        public float NewShadowDistance { get; set; }

        public override void OnActivate()
        {
            if (lightManager == null || shadowMap == null || NewLight == null)
                return;

            // Only the first directional light in the active rig is swapped; with none, nothing
            // is changed.
            oldLight = lightManager.ActiveLightRig.AllActiveComponents.OfType<DirectionalLightGameComponent>().FirstOrDefault();
            if (oldLight == null)
                return;

            // The current split is saved before it is overwritten, so OnDeactivate has the value
            // to put back.
            oldShadowDistance = shadowMap.CascadeSplit0;
            shadowMap.CascadeSplit0 = NewShadowDistance;

            // swap the properties
            var swap = oldLight.GameObject.WorldRotation;
            // Rotation lives on each light's GameObject, so it is exchanged there, alongside the
            // Direction property further down.
            oldLight.GameObject.WorldRotation = NewLight.GameObject.WorldRotation;
            NewLight.GameObject.WorldRotation = swap;

            var swap2 = oldLight.Color;
            oldLight.Color = NewLight.Color;
            NewLight.Color = swap2;

            var swap3 = oldLight.Direction;
            oldLight.Direction = NewLight.Direction;
            NewLight.Direction = swap3;

            var swap4 = oldLight.ShadowColor;
            oldLight.ShadowColor = NewLight.ShadowColor;
            NewLight.ShadowColor = swap4;

            var swap5 = oldLight.CloudSpeed;
            oldLight.CloudSpeed = NewLight.CloudSpeed;
            NewLight.CloudSpeed = swap5;

            var swap6 = oldLight.CloudTiling;
            oldLight.CloudTiling = NewLight.CloudTiling;
            NewLight.CloudTiling = swap6;

            var swap7 = oldLight.CloudIntensity;
            oldLight.CloudIntensity = NewLight.CloudIntensity;
            NewLight.CloudIntensity = swap7;

            var swap8 = oldLight.CloudTexture;
            oldLight.CloudTexture = NewLight.CloudTexture;
            NewLight.CloudTexture = swap8;
        }

        public override void OnDeactivate()
        {
            // A null oldLight means no rig light was swapped, so there is nothing to restore.
            if (lightManager == null || shadowMap == null || NewLight == null || oldLight == null)
                return;

            shadowMap.CascadeSplit0 = oldShadowDistance;

            // restore swapped properties
            var swap = oldLight.GameObject.WorldRotation;
            // The stored oldLight is used instead of a new rig lookup, so the same light gets its
            // values back even if the active rig changed in the meantime.
            oldLight.GameObject.WorldRotation = NewLight.GameObject.WorldRotation;
            NewLight.GameObject.WorldRotation = swap;

            var swap2 = oldLight.Color;
            // Each exchange is its own inverse: activation turned rig A / new B into rig B / new
            // A, and this exchange returns rig A / new B.
            oldLight.Color = NewLight.Color;
            NewLight.Color = swap2;

            var swap3 = oldLight.Direction;
            oldLight.Direction = NewLight.Direction;
            NewLight.Direction = swap3;

            var swap4 = oldLight.ShadowColor;
            oldLight.ShadowColor = NewLight.ShadowColor;
            NewLight.ShadowColor = swap4;

            var swap5 = oldLight.CloudSpeed;
            oldLight.CloudSpeed = NewLight.CloudSpeed;
            NewLight.CloudSpeed = swap5;

            var swap6 = oldLight.CloudTiling;
            oldLight.CloudTiling = NewLight.CloudTiling;
            NewLight.CloudTiling = swap6;

            var swap7 = oldLight.CloudIntensity;
            oldLight.CloudIntensity = NewLight.CloudIntensity;
            NewLight.CloudIntensity = swap7;

            var swap8 = oldLight.CloudTexture;
            oldLight.CloudTexture = NewLight.CloudTexture;
            NewLight.CloudTexture = swap8;
        }

		#region User Code

		#endregion
		#region FastAccess
		#region Members
		/// <summary>
		/// At level 0, tokens 1 to 6 from the map below address this class's fields, and any other
		/// token throws FastAccessException. A higher level is passed to the base class with one
		/// level removed.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level == 0)
			{
				switch (token)
				{
				    case 1:
					    oldLight = ((DirectionalLightGameComponent)value);
					break;
				    case 2:
					    // Unboxing to Single needs a boxed float; a boxed double or int throws
					    // InvalidCastException.
					    oldShadowDistance = ((Single)value);
					break;
				    case 3:
					    lightManager = ((LightManagerGameComponent)value);
					break;
				    case 4:
					    shadowMap = ((ShadowMapGameComponent)value);
					break;
				    case 5:
					    NewLight = ((DirectionalLightGameComponent)value);
					break;
				    case 6:
					    NewShadowDistance = ((Single)value);
					break;
				    default:
			            throw new FastAccessException(token);
				}
			}
			else
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
		}
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level == 0)
			{
				switch (token)
				{
				    case 1:
					    return oldLight;
				    case 2:
					    return oldShadowDistance;
				    case 3:
					    return lightManager;
				    case 4:
					    return shadowMap;
				    case 5:
					    return NewLight;
				    case 6:
					    return NewShadowDistance;
				    default:
			            throw new FastAccessException(token);
				}
			}
			return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
		}
		#endregion
		#region TokensMap
		protected new static int __Game_DLL_Game_MenuLightComponent(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			// Double-checked locking builds the map once across threads. Each key pairs this
			// type's name string with a member name.
			if (__FastAccessMap == null) lock (typeof(MenuLightComponent)) if (__FastAccessMap == null) __FastAccessMap = new Dictionary<FastTokenKey, int>(6)
			{
				{new FastTokenKey("[Game.dll]Game.MenuLightComponent", "oldLight"), 1},
				{new FastTokenKey("[Game.dll]Game.MenuLightComponent", "oldShadowDistance"), 2},
				{new FastTokenKey("[Game.dll]Game.MenuLightComponent", "lightManager"), 3},
				{new FastTokenKey("[Game.dll]Game.MenuLightComponent", "shadowMap"), 4},
				{new FastTokenKey("[Game.dll]Game.MenuLightComponent", "NewLight"), 5},
				{new FastTokenKey("[Game.dll]Game.MenuLightComponent", "NewShadowDistance"), 6}
			};
			int token;
			// On a hit, the level goes in the bits from 24 up and the token below them; for
			// example, NewLight (5) at level 2 gives 5 | (2 << 24) = 33554437. On a miss,
			// Component's lookup is asked with level + 1.
			return __FastAccessMap.TryGetValue(fastTokenKey, out token)
				? token | (level << 24) 
				: Ixtarex.Engine.Component.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
		}
		private static Dictionary<FastTokenKey, int> __FastAccessMap = null;
		#endregion
		#endregion
    }
}
