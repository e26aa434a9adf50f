/*
 * Point light that reaches in all directions up to an attenuation radius. Its setters mark the
 * inherited isPropertiesDirty or isShapeDirty flag depending on what they change.
 * PrepareParameters floors the colour and packs position, colour, intensity and attenuation into
 * one matrix, and GetHash rebuilds that matrix so any packed change alters the hash.
 * UpdateMeshList keeps the meshes whose world bounds meet a box around the light sized from
 * AttenuationEnd. The IFastAccess part exposes fields and properties by token and forwards unknown
 * keys to the base class lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    /// <summary>
    /// Omni light.
    /// </summary>
    [Component("Graphics/Lighting/OmniLight", false)]
    [Scriptable]
    public partial class OmniLightGameComponent : LightGameComponent
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public OmniLightGameComponent()
        {
            // Defaults go through the setters, so both dirty flags end up set. The base
            // constructor has already run and set them as well.
            SetName("DH_OmniLight", false);

            // Red is 1.0, blue is 142/255 (about 0.557) and alpha is 1.
            Color = new Color(255 / 255.0f, 0.9739331f, 142 / 255.0f, 1.0f);
            Intensity = 0.5f;
            DiffuseAttenuation = 0.0f;
            AttenuationStart = 0.5f;
            AttenuationEnd = 1.0f;
            AmbientFactor = 0.2f;
            UseSpecular = false;
            SpecIntensity = 0.5f;
        }

        #region Public Methods

        #region Public properties

        [Category("005.Diffuse"), Scriptable]
        /// <summary>
        /// Diffuse color.
        /// </summary>
        public Color Color
        {
            get { return color; }
            set
            {
                // Colour, intensity, diffuse attenuation, ambient factor and specular intensity
                // only change packed values, so their setters mark isPropertiesDirty.
                isPropertiesDirty = true;
                color = value;
            }
        }

        [Category("005.Diffuse"), Scriptable]
        /// <summary>
        /// Intensity of the diffuse color.
        /// </summary>
        public float Intensity
        {
            get { return intensity; }
            set
            {
                isPropertiesDirty = true;
                intensity = value;
            }
        }

        [Category("005.Diffuse"), Scriptable]
        /// <summary>
        /// Distance diffuse attenuation.
        /// Converts surfaces in the distance to black.
        /// </summary>
        public float DiffuseAttenuation
        {
            get { return diffuseAttenuation; }
            set
            {
                isPropertiesDirty = true;
                diffuseAttenuation = value;
            }
        }

        [Category("010.Attenuation"), Radius, Scriptable]
        /// <summary>
        /// Start distance attenuation.
        /// The light is considered focused enough to rain the diffuse color on surfaces.
        /// </summary>
        public float AttenuationStart
        {
            get { return attenuationStart; }
            // The attenuation distances and UseSpecular mark isShapeDirty instead. AttenuationEnd
            // also sizes the gizmo circle and the mesh test box.
            set { isShapeDirty = true; attenuationStart = value; }
        }

        [Category("010.Attenuation"), Radius, Scriptable]
        /// <summary>
        /// End distance attenuation.
        /// The light is considered weak and unfocused. Surfaces willl receive weaker diffuse colors.
        /// </summary>
        public float AttenuationEnd
        {
            get { return attenuationEnd; }
            set { isShapeDirty = true; attenuationEnd = value; }
        }

        [Category("015.Ambient"), Scriptable]
        /// <summary>
        /// The ambient influence factor,
        /// </summary>
        public float AmbientFactor
        {
            get { return ambientFactor; }
            set
            {
                isPropertiesDirty = true;
                ambientFactor = value;
            }
        }

        [Category("020.Specular"), Scriptable]
        /// <summary>
        /// Use specular lighting.
        /// </summary>
        public bool UseSpecular
        {
            get { return useSpecular; }
            set
            {
                // UseSpecular is not packed into the matrix, but it still marks the shape dirty.
                isShapeDirty = true;
                useSpecular = value;
            }
        }

        [Category("020.Specular"), Scriptable]
        /// <summary>
        /// Specular intensity.
        /// </summary>
        public float SpecIntensity
        {
            get { return specIntensity; }
            set
            {
                isPropertiesDirty = true;
                specIntensity = value;
            }
        }

        #endregion Public properties

        #region Virtual Methods

        public override void DrawVisual()
        {
            base.DrawVisual();
            // Adds a circle of radius AttenuationEnd, drawn in gizmoColor, around the base
            // octahedron.
            DrawDebug.DrawCircle(this.Position, AttenuationEnd, gizmoColor);
        }

        #endregion Virtual Methods

        #region Internals
        /// <summary>
        /// Just compact all parameters in a matrix.
        /// </summary>
        public override void PrepareParameters()
        {
            // Assigned through the Color setter, which also marks properties dirty. Black is kept
            // as it is.
            Color = MakeColorFull(Color);
            ConstructMatrix();
        }

        /// <summary>
        /// Row 1 holds the world position and DiffuseAttenuation. Row 2 holds the linear-gamma
        /// colour scaled by Intensity, plus AmbientFactor. Row 3 holds AttenuationStart,
        /// AttenuationEnd and SpecIntensity. M34 and row 4 are never written here.
        /// </summary>
        public void ConstructMatrix()
        {
            matrix.M11 = Position.X;
            matrix.M12 = Position.Y;
            matrix.M13 = Position.Z;
            matrix.M14 = DiffuseAttenuation;
            Color c = Color.ToLinearGamma();
            // Each channel is scaled after the linear-gamma conversion. For example, a linear red
            // of 0.8 at Intensity 0.5 stores M21 = 0.4.
            matrix.M21 = c.R * Intensity;
            matrix.M22 = c.G * Intensity;
            matrix.M23 = c.B * Intensity;
            matrix.M24 = AmbientFactor;
            matrix.M31 = AttenuationStart;
            matrix.M32 = AttenuationEnd;
            matrix.M33 = SpecIntensity;
        }

        public override HashSum GetHash()
        {
            // Rebuilding first makes the hash reflect the current position and parameters even if
            // PrepareParameters has not run. IsBakable enters through the base hash.
            ConstructMatrix();
            return HashSum.FromObjects(matrix.GetHashCode(), (int)base.GetHash());
        }

        public override void UpdateMeshList(List<MeshComponent> mc)
        {
            // The list is rebuilt from scratch on each call, so meshes that have left the range
            // drop out.
            meshList.Clear();

            // The box is built once from Position with size AttenuationEnd * 2 (AttenuationEnd 1.0
            // gives size 2.0) and reused for every mesh.
            var lightAabb = AxisBox3.FromPointSize(Position, AttenuationEnd * 2.0f);
            for (int i = 0; i < mc.Count; i++)
            {
                MeshComponent mesh = mc[i];

                // Meshes whose GameObject has been disposed are skipped and never added.
                if (mesh.GameObject.IsDisposed())
                    continue;
                if (IntersectMesh(mesh, lightAabb))
                    meshList.Add(mesh);
            }
        }

        /// <summary>
        /// Tests the mesh's world bounding box against a box supplied by the caller, which lets
        /// UpdateMeshList share one box across all meshes.
        /// </summary>
        public bool IntersectMesh(MeshComponent mesh, AxisBox3 axisBox)
        {
            return mesh.WorldBoundingBox.Intersects(axisBox);
        }

        /// <summary>
        /// Single-mesh form of the base hook. It builds the same box as UpdateMeshList on every
        /// call.
        /// </summary>
        public override bool IntersectMesh(MeshComponent mesh)
        {
            return IntersectMesh(mesh, AxisBox3.FromPointSize(Position, AttenuationEnd * 2.0f));
        }
        #endregion Internals

        #endregion Public Methods

        #region Internal variables

        /// <summary>
        /// Backing fields. Writing them directly, as fast-access tokens 1 to 8 do, sets no dirty
        /// flag.
        /// </summary>
        Color color;
        float intensity;
        float diffuseAttenuation;
        float attenuationStart;
        float attenuationEnd;
        float ambientFactor;

        bool useSpecular;
        float specIntensity;

        /// <summary>
        /// Filled by ConstructMatrix and read back by GetHash. It is also exposed as fast-access
        /// token 9.
        /// </summary>
        public Matrix4 matrix;

        #endregion
    }
}
//hash with Name
//<auto generated>
namespace Game {
using System;
using global::Ixtarex.Engine;
using global::Ixtarex.Util;
using global::Ixtarex.Aspects;
using global::Ixtarex.Templates;

partial class OmniLightGameComponent : IFastAccess {

    /// <summary>
    /// Token table for this class alone. Its numbers overlap the base class's, and the level bits
    /// tell them apart.
    /// </summary>
    static Dictionary<FastTokenKey, int> __FastAccessMap;

    void IFastAccess.SetFastValue(int token, int level, object value) {
            // Level 0 addresses a member of this class, and each higher level steps down one class
            // toward LightGameComponent and beyond.
            if (level != 0) {
                base.SetFastValue(token, level - 1, value);
            } else switch(token) {
                // Tokens 1 to 9 write fields with no dirty marking. Tokens 10 to 17 go through the
                // setters and flag the light dirty.
                case  1: color = (global::Ixtarex.Engine.Color)value; break;
                case  2: intensity = (global::System.Single)value; break;
                case  3: diffuseAttenuation = (global::System.Single)value; break;
                case  4: attenuationStart = (global::System.Single)value; break;
                case  5: attenuationEnd = (global::System.Single)value; break;
                case  6: ambientFactor = (global::System.Single)value; break;
                case  7: useSpecular = (bool)value; break;
                case  8: specIntensity = (global::System.Single)value; break;
                case  9: matrix = (global::Ixtarex.Engine.Matrix4)value; break;
                case 10: Color = (global::Ixtarex.Engine.Color)value; break;
                case 11: Intensity = (global::System.Single)value; break;
                case 12: DiffuseAttenuation = (global::System.Single)value; break;
                case 13: AttenuationStart = (global::System.Single)value; break;
                case 14: AttenuationEnd = (global::System.Single)value; break;
                case 15: AmbientFactor = (global::System.Single)value; break;
                case 16: UseSpecular = (bool)value; break;
                case 17: SpecIntensity = (global::System.Single)value; break;
                default: throw new FastAccessException(token);
            }
        }

    object IFastAccess.GetFastValue(int token, int level) { 
            if (level != 0) {
                return base.GetFastValue(token, level - 1); 
            }
            else switch(token) {
                // Field and property tokens return the same values, because the getters add no
                // logic.
                case  1: return color;
                case  2: return intensity;
                case  3: return diffuseAttenuation;
                case  4: return attenuationStart;
                case  5: return attenuationEnd;
                case  6: return ambientFactor;
                case  7: return useSpecular;
                case  8: return specIntensity;
                case  9: return matrix;
                case 10: return Color;
                case 11: return Intensity;
                case 12: return DiffuseAttenuation;
                case 13: return AttenuationStart;
                case 14: return AttenuationEnd;
                case 15: return AmbientFactor;
                case 16: return UseSpecular;
                case 17: return SpecIntensity;
                default: throw new FastAccessException(token);
            }
        }

    /// <summary>
    /// Synchronized serialises the lazy build of the 17-entry map and the lookup.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    protected static int jhl(FastTokenKey fastTokenKey, int level) {
        if (__FastAccessMap == null) {
            __FastAccessMap = new Dictionary<FastTokenKey, int>(17) {
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "color")] = 1,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "intensity")] = 2,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "diffuseAttenuation")] = 3,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "attenuationStart")] = 4,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "attenuationEnd")] = 5,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "ambientFactor")] = 6,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "useSpecular")] = 7,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "specIntensity")] = 8,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "matrix")] = 9,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "Color")] = 10,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "Intensity")] = 11,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "DiffuseAttenuation")] = 12,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "AttenuationStart")] = 13,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "AttenuationEnd")] = 14,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "AmbientFactor")] = 15,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "UseSpecular")] = 16,
                [new FastTokenKey("[Game.dll]Game.OmniLightGameComponent", "SpecIntensity")] = 17,
            };
        }
        int vtoken;
        if (!__FastAccessMap.TryGetValue(fastTokenKey, out vtoken)) {
            // Unknown keys go to LightGameComponent.jhj with level + 1. For example, the base
            // field isShapeDirty comes back as 4 | (1 << 24) = 16777220.
            vtoken = LightGameComponent.jhj(fastTokenKey, level + 1);
        } else {
            // Tokens found here are tagged with the caller's level, so at level 0 Intensity stays
            // 11.
            vtoken |= level << 24;
        }
        return vtoken;
    }
}
}
