/*
 * Ties this component to a light rig and, when that rig is the active one, pushes stored color and
 * texture overrides onto this object's materials. The rig is kept both as a GameObject and as a
 * lazily cached LightRigGameComponent; when no rig object is set, the lookup falls back to the
 * first parent's rig component. After start, Refresh is subscribed to the static batching
 * component's post-reload event, and OnDestroy unsubscribes it. Refresh asks the light manager for
 * the active rig and calls UpdateEnabled, which writes each override to the matching
 * MaterialComponent and to that material's batched copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;


namespace Game
{
    public class LightRigMaterialsComponent : Component
    {
        /// <summary>
        /// The explicitly chosen rig object; when null, the rig is looked up on the first parent
        /// instead.
        /// </summary>
        private GameObject parentLightRigGO;
        /// <summary>
        /// Cache of the rig component; it can stay null until GetParentLightRig resolves it.
        /// </summary>
        private LightRigGameComponent parentLightRig;
        /// <summary>
        /// This class only ever sets these two flags to true, at construction, on a rig change, on
        /// deactivate and on destroy; nothing here clears them.
        /// </summary>
        public bool isShapeDirty;
        public bool isPropertiesDirty;


        [System.ComponentModel.Browsable(false)]
        public GameObject ParentLightRig
        {
            set
            {
                // Clearing the rig also clears the cached parentLightRig, so GetParentLightRig()
                // looks it up again.
                if (value == null)
                {
                    // The rig being detached is flagged dirty, as is this object's shape, before
                    // the references are dropped.
                    if (parentLightRig != null)
                    {
                        parentLightRig.Dirty = true;
                        isShapeDirty = true;
                    }

                    parentLightRigGO = null;
                    parentLightRig = null;
                    return;
                }

                parentLightRigGO = value;
                // This is the component on the given object itself, with no parent fallback; if
                // the object has no LightRigGameComponent, the cache stays null and no dirty flags
                // are set.
                parentLightRig = GetParentLightRig(value);
                if (parentLightRig != null)
                {
                    parentLightRig.Dirty = true;
                    isShapeDirty = true;
                }
            }
            get => parentLightRigGO;
        }


        [ChoiceAttribute("ParentLightRigNames")]
        [TemplateIgnore(true)]
        [Obsolete("Use by the editor to set the light rig with a Choice drop down. DO NOT USE in code as GameObject.Path is very slow.", true)]
        [System.ComponentModel.Category("001.LightRig")]
        public string ParentLightRigPath
        {
            // Editor-only entry point; the Obsolete error flag makes any use from code a compile
            // error, which keeps the slow Path lookup out of code.
            get => parentLightRigGO?.Path;
            set
            {
                // The rig is replaced and marked as a template override only when the path
                // resolves to a different object.
                var light = World.Root.FindObject(value);
                if (light != parentLightRigGO)
                {
                    ParentLightRig = light;
                    SetTemplateOverride("ParentLightRig", true);
                }
            }
        }

        private Dictionary<string, string> ParentLightRigNames
        {
            get
            {
                // "None" maps to null so the drop-down can clear the rig. A name already in use
                // falls back to the object's path.
                var dic = new Dictionary<string, string>();
                dic.Add("None", null);
                // Names are used as keys unless already taken, in which case the path is the key.
                // For example, rigs at /A/Main and /B/Main give the keys "Main" and "/B/Main", and
                // a rig named "None" is always keyed by its path.
                World.Root.AllComponents.OfType<LightRigGameComponent>().ForEach(l => { dic[dic.ContainsKey(l.GameObject.Name) ? l.GameObject.Path : l.GameObject.Name] = l.GameObject.Path; });
                return dic;
            }
        }

        public List<LightRigMaterialTexture> TexturesToModify { get; set; } = new List<LightRigMaterialTexture>();
        public List<LightRigMaterialColor> ColorsToModify { get; set; } = new List<LightRigMaterialColor>();

        public LightRigMaterialsComponent()
        {
            isShapeDirty = true;
            isPropertiesDirty = true;
        }

        /// <summary>
        /// Only a non-null result is cached, so each call retries the lookup until a rig is found.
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
        /// With a given object, only that object's component is returned. With null, the first
        /// parent of this component's own object is used, and a disposed object yields null.
        /// </summary>
        public LightRigGameComponent GetParentLightRig(GameObject go)
        {
            if (go != null)
            {
                return go?.GetComponent<LightRigGameComponent>();
            }

            if (GameObject.IsDisposed())
            {
                return null;
            }

            return GameObject?.Parents?.FirstOrDefault()?.GetComponent<LightRigGameComponent>();
        }

        public bool IsPartOfaLightRig()
        {
            return GetParentLightRig() != null;
        }

        public override void OnPostStart()
        {
            // The subscription is made only if a static batching component exists at post-start;
            // OnDestroy removes it again.
            var staticBatchingComponent = World.GetGlobalComponent<StaticBatchingComponent>();
            if (staticBatchingComponent != null)
            {
                staticBatchingComponent.OnPostReloadBatch += Refresh;
            }
        }

        public override void OnDeactivate()
        {
            isShapeDirty = true;
        }

        protected override void OnDestroy()
        {
            isShapeDirty = true;
            var staticBatchingComponent = World.GetGlobalComponent<StaticBatchingComponent>();
            if (staticBatchingComponent != null)
            {
                staticBatchingComponent.OnPostReloadBatch -= Refresh;
            }
        }

        private void Refresh()
        {
            // If there is no light manager, nothing is updated.
            if (World.GetGlobalComponent<LightManagerGameComponent>() != null)
            {
                UpdateEnabled(World.GetGlobalComponent<LightManagerGameComponent>().ActiveLightRig);
            }
        }

        /// <summary>
        /// Overrides apply only when the given rig is the same object as the explicit rig. Because
        /// null equals null, if no rig was ever set and the active rig is null, the overrides are
        /// still applied.
        /// </summary>
        public void UpdateEnabled(GameObject lightRig)
        {
            if (lightRig == parentLightRigGO)
            {
                foreach (var data in ColorsToModify)
                {
                    //for non-batched meshes
                    var mat = GameObject.AllActiveComponents.OfType<MaterialComponent>().Where(x => x.Name == data.material).FirstOrDefault();
                    if (mat != null)
                    {
                        mat.SetPropertyValue(data.property, data.color);
                    }

                    //for batched meshes
                    foreach (var mesh in GameObject.AllActiveComponents.OfType<MeshComponent>())
                    {
                        var batchMaterials = World.StaticBatchingComponent?.GetBatchMaterials(mesh);
                        // Batched materials are matched by the found component's Material.Name, so
                        // without a matching MaterialComponent the batched copies are not touched.
                        if (batchMaterials == null || mat == null)
                        {
                            continue;
                        }

                        foreach (var batchMat in batchMaterials.Where(x => x.Name == mat.Material.Name))
                        {
                            var parameter = batchMat.GetParameter(data.property);
                            if (parameter.IsValid)
                            {
                                var c = data.color;
                                // Batch parameters take a raw Vector4, so the color is converted
                                // to linear gamma first; the non-batched path passes the Color as
                                // stored.
                                c = c.ToLinearGamma();
                                parameter.SetValue(new Vector4(c.R, c.G, c.B, c.A));
                            }
                        }
                    }
                }

                foreach (var data in TexturesToModify)
                {
                    //for non-batched meshes
                    var mat = GameObject.AllActiveComponents.OfType<MaterialComponent>().Where(x => x.Name == data.material).FirstOrDefault();
                    if (mat != null)
                    {
                        mat.SetPropertyValue(data.property, data.textureFilename);
                    }

                    //for batched meshes
                    foreach (var mesh in GameObject.AllActiveComponents.OfType<MeshComponent>())
                    {
                        var batchMaterials = World.StaticBatchingComponent?.GetBatchMaterials(mesh);
                        if (batchMaterials == null || mat == null)
                        {
                            continue;
                        }

                        // Every batched material with the same name is updated, and properties the
                        // material does not expose are skipped.
                        foreach (var batchMat in batchMaterials.Where(x => x.Name == mat.Material.Name))
                        {
                            var parameter = batchMat.GetParameter(data.property);
                            if (parameter.IsValid)
                            {
                                parameter.SetTexture(data.textureFilename);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Texture override: the material name, the property name and a texture file path.
        /// </summary>
        public class LightRigMaterialTexture
        {
            private string texturePath;
            private Texture texture;
            public string material { get; set; }
            public string property { get; set; }

            [FileName("All", "*.tga")]
            public string textureFilename
            {
                get => texturePath;
                set
                {
                    if (texturePath != value)
                    {
                        texturePath = value;
                    }
                }
            }

            /// <summary>
            /// Each call disposes the previously loaded texture and loads a new one from the path,
            /// so a texture returned earlier becomes unusable. An empty or null path returns null.
            /// </summary>
            public Texture GetTexture()
            {
                if (texture != null)
                {
                    texture.Dispose();
                    texture = null;
                }

                if (!String.IsNullOrEmpty(texturePath))
                {
                    texture = Texture.FromFile(texturePath, Texture.CreateOptions.CPU_R);
                }

                if (texture != null)
                {
                    texture.Filter = TextureFilter.Linear_Mip_Linear;
                }

                return texture;
            }
        }


        /// <summary>
        /// Color override: the material name, the property name and the color to write.
        /// </summary>
        public class LightRigMaterialColor
        {
            public string material { get; set; }
            public string property { get; set; }
            public Color color { get; set; }
        }
    }
}
