/*
 * Shared base for scene lights. It tracks an optional parent light rig, dirty flags, a list of
 * affected meshes and a gizmo colour, and it draws an editor marker. The rig can be set directly,
 * picked by path from an editor drop-down built from every LightRigGameComponent in the world, or
 * inferred from the first parent object. The resolved rig component is cached, and setting or
 * clearing the rig marks the rig dirty so it rebuilds. OnCreate and OnDestroy register and
 * unregister the light with a global LightManagerGameComponent when one exists. Subclasses
 * override PrepareParameters, GetHash, UpdateMeshList and IntersectMesh, and the IFastAccess part
 * reads and writes members by numeric token.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;

using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    /// <summary>
    /// Base class for every light used to light a scene.
    /// </summary>
    [KeepInHeadlessMode(false)]
    public abstract partial class LightGameComponent : Component
    {
        #region Public Properties

        /// <summary>
        /// Defaults to true in the constructor, and it is the only value the base GetHash hashes.
        /// </summary>
        [Category("001.Display")]
        public bool IsBakable { get; set; }

        /// <summary>
        /// Show or hide the gizmo color.
        /// </summary>
        public bool ShowGizmo { get; set; }

        #endregion Public Properties

        #region Public Properties

        /// <summary>
        /// LightRig Parent. Can be null.
        /// </summary>
        [Browsable(false)]
        public GameObject ParentLightRig
        {
            get { return parentLightRigGO; }
            set
            {
                // Clearing the rig marks the old rig dirty before the reference is dropped, so
                // that rig rebuilds without this light. parentLightRig is cleared too, so
                // GetParentLightRig no longer returns it afterwards.
                if (value == null)
                {
                    if (parentLightRig != null)
                    {
                        parentLightRig.Dirty = true;
                        isShapeDirty = true;
                    }
                    parentLightRigGO = null;
                    parentLightRig = null;
                    // A light without a rig shows a yellow gizmo, the same colour OnCreate gives a
                    // light that starts outside a rig.
                    gizmoColor = Color.Yellow;
                }
                else
                {
                    parentLightRigGO = value;
                    // The rig is resolved from the given object. If that object has no
                    // LightRigGameComponent, parentLightRig stays null and nothing is marked
                    // dirty.
                    parentLightRig = GetParentLightRig(value);
                    if (parentLightRig != null)
                    {
                        parentLightRig.Dirty = true;
                        isShapeDirty = true;
                    }
                }
            }
        }

        [Category("999.LightRig")]
        /// <summary>
        /// Path to the LightRig GameObject in scene.
        /// </summary>
        [Choice("ParentLightRigNames"), TemplateIgnore(true)]
        [Obsolete("Use by the editor to set the light rig with a Choice drop down. DO NOT USE in code as GameObject.Path is very slow.", true)]
        public string ParentLightRigPath
        {
            get { return parentLightRigGO == null ? null : parentLightRigGO.Path; }
            set
            {
                // When the lookup yields null, the ParentLightRig setter takes its clearing
                // branch.
                var go = World.Root.FindObject(value);
                if (go != parentLightRigGO)
                {
                    ParentLightRig = go;
                    // A change is applied only when the object differs, and it is then flagged as
                    // a template override on ParentLightRig. Re-picking the same rig leaves the
                    // template state untouched.
                    SetTemplateOverride(nameof(ParentLightRig), true);
                }
            }
        }

        /// <summary>
        /// Choice source for ParentLightRigPath that maps a display name to a rig object's path. It
        /// is rebuilt on every read by scanning all components in the world.
        /// </summary>
        Dictionary<string, string> ParentLightRigNames
        {
            get
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("None", "");
                // Keys are object names. A name already in use falls back to the object's path.
                World.Root.AllComponents.OfType<LightRigGameComponent>().ForEach(l => dic[dic.ContainsKey(l.GameObject.Name) ? l.GameObject.Path : l.GameObject.Name] = l.GameObject.Path);
                return dic;
            }
        }

        public Vector3 Position
        {
            // Falls back to the origin when there is no live GameObject, so callers of Position
            // never read a disposed object.
            get { return GameObject != null && !GameObject.IsDisposed() ? GameObject.WorldPosition : Vector3.Zero; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Sorts lights ascending by Order. For example, Orders 40 and 16 compare as positive,
        /// which puts the light with 16 first.
        /// </summary>
        public class LightGameComponentOrderComparer : IComparer<LightGameComponent>
        {
            public int Compare(LightGameComponent x, LightGameComponent y) { return x.Order.CompareTo(y.Order); }
        }
        #endregion Public Methods

        /// <summary>
        /// Every flag starts dirty, so the first processing pass treats the light as new. The gizmo
        /// starts white, and OnCreate turns it yellow for a light outside a rig.
        /// </summary>
        public LightGameComponent()
        {
            IsBakable = true;
            ShowGizmo = true;
            gizmoColor = Color.White;
            isShapeDirty = true;
            isPropertiesDirty = true;
            meshList = new List<MeshComponent>();

            // Order comes from the native handle of the owning GameObject, and OrderStr caches its
            // text form.
            Order = ((INativeReference)GameObject).Self.ToInt64();
            OrderStr = Order.ToString();
        }

        #region Internal fields

        /// <summary>
        /// Used as the circle colour by subclass gizmos such as the omni light. It is set yellow
        /// when the light has no rig at creation or when its rig is cleared.
        /// </summary>
        public Color gizmoColor;
        GameObject parentLightRigGO;
        LightRigGameComponent parentLightRig;

        /// <summary>
        /// isShapeDirty is set by activation changes, destruction, rig changes and shape-related
        /// subclass setters. isPropertiesDirty is set by the other subclass setters.
        /// </summary>
        public bool isShapeDirty;
        public bool isPropertiesDirty;
        /// <summary>
        /// Meshes touched by this light, refilled by UpdateMeshList overrides.
        /// </summary>
        public List<MeshComponent> meshList;

        #endregion Internal Methods

        #region Internal Methods

        /// <summary>
        /// Returns the cached rig and resolves it on first use. A null result is not cached, so the
        /// lookup repeats on each call until a rig is found.
        /// </summary>
        public LightRigGameComponent GetParentLightRig()
        {
            if (parentLightRig == null)
            {
                parentLightRig = GetParentLightRig(parentLightRigGO);
            }
            return parentLightRig;
        }

        /// <summary>
        /// An explicit object wins even if it carries no rig component. Only when no object is
        /// given does the lookup fall back to the first entry of this GameObject's Parents.
        /// </summary>
        LightRigGameComponent GetParentLightRig(GameObject go)
        {
            if (go != null)
            {
                return go.GetComponent<LightRigGameComponent>();
            }

            // A disposed GameObject cannot be walked, so the fallback returns null.
            if (GameObject.IsDisposed())
            {
                return null;
            }

            return GameObject?.Parents?.FirstOrDefault()?.GetComponent<LightRigGameComponent>();
        }

        /// <summary>
        /// True for a rig set explicitly and also for one found on the first parent.
        /// </summary>
        public bool IsPartOfaLightRig()
        {
            return GetParentLightRig() != null;
        }

        #endregion Internal Methods

        #region Virtual Methods

        protected override void OnCreate()
        {
            if (!IsPartOfaLightRig())
            {
                gizmoColor = Color.Yellow;
            }

            // Registration is skipped without error when no LightManagerGameComponent exists.
            World.GetGlobalComponent<LightManagerGameComponent>()?.RegisterLight(this);
        }

        /// <summary>
        /// Both activation changes mark the shape dirty so it is recomputed.
        /// </summary>
        public override void OnDeactivate()
        {
            isShapeDirty = true;
        }

        public override void OnActivate()
        {
            isShapeDirty = true;
        }

        public override void OnEditorUpdate()
        {
            if (ShowGizmo)
            {
                DrawVisual();
            }
        }

        /// <summary>
        /// Marks the shape dirty before unregistering, the reverse of the registration in OnCreate.
        /// </summary>
        protected override void OnDestroy()
        {
            isShapeDirty = true;
            World.GetGlobalComponent<LightManagerGameComponent>()?.UnRegisterLight(this);
        }

        /// <summary>
        /// Draws an octahedron of half-size 0.2 around Position in 12 lines. Four points in the XZ
        /// plane are joined as a square, and each is linked to the points 0.2 above and below. It
        /// is always yellow, whatever gizmoColor holds.
        /// </summary>
        public virtual void DrawVisual()
        {
            float size = 0.2f;
            Color color = Color.Yellow;
            var p1 = new Vector3(-size, 0.0f, 0.0f) + this.Position;
            var p2 = new Vector3(size, 0.0f, 0.0f) + this.Position;
            var p3 = new Vector3(0.0f, 0.0f, -size) + this.Position;
            var p4 = new Vector3(0.0f, 0.0f, size) + this.Position;
            var p5 = new Vector3(0.0f, size, 0.0f) + this.Position;
            var p6 = new Vector3(0.0f, -size, 0.0f) + this.Position;

            DrawDebug.DrawLine(p1, p3, color);
            DrawDebug.DrawLine(p3, p2, color);
            DrawDebug.DrawLine(p2, p4, color);
            DrawDebug.DrawLine(p4, p1, color);
            DrawDebug.DrawLine(p1, p5, color);
            DrawDebug.DrawLine(p3, p5, color);
            DrawDebug.DrawLine(p2, p5, color);
            DrawDebug.DrawLine(p4, p5, color);
            DrawDebug.DrawLine(p1, p6, color);
            DrawDebug.DrawLine(p3, p6, color);
            DrawDebug.DrawLine(p2, p6, color);
            DrawDebug.DrawLine(p4, p6, color);
        }

        #endregion Internal Methods
        #region INTERNALS
        /// <summary>
        /// Black is returned unchanged. Any other colour is combined by Color.Max with (0.01, 0.01,
        /// 0.01, 0).
        /// </summary>
        public Color MakeColorFull(Color c)
        {
            return c != Color.Black ? Color.Max(c, new Color(0.01f, 0.01f, 0.01f, 0.0f)) : c;
        }

        [TemplateIgnore(true), Browsable(false)]
        public long Order { get; private set; }

        [TemplateIgnore(true), Browsable(false)]
        public string OrderStr { get; private set; }

        /// <summary>
        /// The base hash covers only IsBakable, and subclasses combine it with their own
        /// parameters.
        /// </summary>
        public virtual HashSum GetHash()
        {
            return HashSum.FromObject(IsBakable);
        }

        /// <summary>
        /// Empty hooks for subclasses: the base light packs nothing, gathers no meshes and
        /// intersects none.
        /// </summary>
        public virtual void PrepareParameters() { }

        public virtual void UpdateMeshList(List<MeshComponent> mc) { }

        public virtual bool IntersectMesh(MeshComponent mesh) { return false; }

        #endregion INTERNALS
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

partial class LightGameComponent : IFastAccess {

    /// <summary>
    /// Shared by all instances and built once by jhj. It maps a type-and-member key to a token
    /// numbered within this class.
    /// </summary>
    static Dictionary<FastTokenKey, int> __FastAccessMap;

    [Obsolete]
    void IFastAccess.SetFastValue(int token, int level, object value) {
            // A nonzero level means the token belongs to an ancestor type, so one level is removed
            // and the call is handed to the base.
            if (level != 0) {
                base.SetFastValue(token, level - 1, value);
            } else switch(token) {
                // Tokens 11 and 12 are ParentLightRigNames and Position, which have no setters, so
                // writes to them are ignored.
                case 11: break;
                case 12: break;
                case  1: gizmoColor = (global::Ixtarex.Engine.Color)value; break;
                case  2: parentLightRigGO = (global::Ixtarex.Engine.GameObject)value; break;
                case  3: parentLightRig = (global::Game.LightRigGameComponent)value; break;
                case  4: isShapeDirty = (bool)value; break;
                case  5: isPropertiesDirty = (bool)value; break;
                case  6: meshList = (global::System.Collections.Generic.List<global::Ixtarex.Engine.MeshComponent>)value; break;
                case  7: IsBakable = (bool)value; break;
                case  8: ShowGizmo = (bool)value; break;
                // Tokens 1 to 6 write fields with no side effects. Tokens 9 and 10 go through the
                // property setters, which mark rigs dirty; the path setter also looks the object
                // up and records a template override.
                case  9: ParentLightRig = (global::Ixtarex.Engine.GameObject)value; break;
                case 10: ParentLightRigPath = (string)value; break;
                case 13: Order = (global::System.Int64)value; break;
                case 14: OrderStr = (string)value; break;
                default: throw new FastAccessException(token);
            }
        }

    [Obsolete]
    object IFastAccess.GetFastValue(int token, int level) { 
            if (level != 0) {
                return base.GetFastValue(token, level - 1); 
            }
            else switch(token) {
                // Reads mirror the writes, except that tokens 11 and 12 return computed values and
                // token 10 reads the rig object's Path.
                case  1: return gizmoColor;
                case  2: return parentLightRigGO;
                case  3: return parentLightRig;
                case  4: return isShapeDirty;
                case  5: return isPropertiesDirty;
                case  6: return meshList;
                case  7: return IsBakable;
                case  8: return ShowGizmo;
                case  9: return ParentLightRig;
                case 10: return ParentLightRigPath;
                case 11: return ParentLightRigNames;
                case 12: return Position;
                case 13: return Order;
                case 14: return OrderStr;
                default: throw new FastAccessException(token);
            }
        }

    /// <summary>
    /// Synchronized makes the lazy map build and the lookup run one thread at a time.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    protected static int jhj(FastTokenKey fastTokenKey, int level) {
        // Built on the first call, with 14 entries matching the cases of the accessors above.
        if (__FastAccessMap == null) {
            __FastAccessMap = new Dictionary<FastTokenKey, int>(14) {
                [new FastTokenKey("[Game.dll]Game.LightGameComponent", "gizmoColor")] = 1,
                [new FastTokenKey("[Game.dll]Game.LightGameComponent", "parentLightRigGO")] = 2,
                [new FastTokenKey("[Game.dll]Game.LightGameComponent", "parentLightRig")] = 3,
                [new FastTokenKey("[Game.dll]Game.LightGameComponent", "isShapeDirty")] = 4,
                [new FastTokenKey("[Game.dll]Game.LightGameComponent", "isPropertiesDirty")] = 5,
                [new FastTokenKey("[Game.dll]Game.LightGameComponent", "meshList")] = 6,
                [new FastTokenKey("[Game.dll]Game.LightGameComponent", "IsBakable")] = 7,
                [new FastTokenKey("[Game.dll]Game.LightGameComponent", "ShowGizmo")] = 8,
                [new FastTokenKey("[Game.dll]Game.LightGameComponent", "ParentLightRig")] = 9,
                [new FastTokenKey("[Game.dll]Game.LightGameComponent", "ParentLightRigPath")] = 10,
                [new FastTokenKey("[Game.dll]Game.LightGameComponent", "ParentLightRigNames")] = 11,
                [new FastTokenKey("[Game.dll]Game.LightGameComponent", "Position")] = 12,
                [new FastTokenKey("[Game.dll]Game.LightGameComponent", "Order")] = 13,
                [new FastTokenKey("[Game.dll]Game.LightGameComponent", "OrderStr")] = 14,
            };
        }
        int vtoken;
        if (!__FastAccessMap.TryGetValue(fastTokenKey, out vtoken)) {
            // Keys not declared here are passed to Component.__ne3d4c169e652bd281002979e with
            // level + 1.
            vtoken = Component.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
        } else {
            // The level is stored from bit 24 upward. At level 0 the token is unchanged, while
            // gizmoColor at level 2 becomes 1 | (2 << 24) = 33554433.
            vtoken |= level << 24;
        }
        return vtoken;
    }
}
}
