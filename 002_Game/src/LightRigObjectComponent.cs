/*
 * Ties this component to a light rig in the same way as the materials component, but toggles the
 * whole GameObject instead of changing materials. The object is enabled exactly when the light
 * manager's active rig is the same object as the explicitly set rig. Refresh runs once at
 * OnPostStart and is public. Changing ParentLightRig sets no dirty flags and does not re-run
 * Refresh.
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
    public class LightRigObjectComponent : Component
    {
        /// <summary>
        /// The explicit rig object; the rig component is cached lazily in parentLightRig.
        /// </summary>
        private GameObject parentLightRigGO;
        private LightRigGameComponent parentLightRig;


        [System.ComponentModel.Browsable(false)]
        public GameObject ParentLightRig
        {
            set
            {
                // Clearing also clears the cached parentLightRig.
                if (value == null)
                {
                    parentLightRigGO = null;
                    parentLightRig = null;
                    return;
                }

                parentLightRigGO = value;
                parentLightRig = GetParentLightRig(value);
            }
            get => parentLightRigGO;
        }


        [Obsolete("Use by the editor to set the light rig with a Choice drop down. DO NOT USE in code as GameObject.Path is very slow.", true)]
        [TemplateIgnore(true)]
        [ChoiceAttribute("ParentLightRigNames")]
        [System.ComponentModel.Category("001.LightRig")]
        public string ParentLightRigPath
        {
            get => parentLightRigGO?.Path;
            set
            {
                // The object is reassigned and the override recorded only when the resolved object
                // differs from the current one.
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
                var dic = new Dictionary<string, string>();
                // "None" maps to null to clear the rig. A name already in use falls back to the
                // object's path.
                dic.Add("None", null);
                World.Root.AllComponents.OfType<LightRigGameComponent>().ForEach(l => { dic[dic.ContainsKey(l.GameObject.Name) ? l.GameObject.Path : l.GameObject.Name] = l.GameObject.Path; });
                return dic;
            }
        }


        /// <summary>
        /// Null lookups are not cached, so each call retries.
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
        /// A given object is checked only for its own component; with null, the fallback is the
        /// first parent, and a disposed object yields null.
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
            Refresh();
        }

        public void Refresh()
        {
            // If there is no light manager, Enabled is left unchanged.
            if (World.GetGlobalComponent<LightManagerGameComponent>() != null)
            {
                // Comparison is by reference with the explicit rig only, not the parent fallback.
                // With no rig set, the object is enabled only while no rig is active.
                GameObject.Enabled = World.GetGlobalComponent<LightManagerGameComponent>().ActiveLightRig == parentLightRigGO;
            }
        }
    }
}
