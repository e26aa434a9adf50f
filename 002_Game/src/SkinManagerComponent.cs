using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    /// <summary>
    /// This component will collect the matching "SkinComponents" of its game object and all the materials in the parent hierarchy.
    /// Lets systems and game manipulate materials using "SkinComponents" in such way, that the materials can always be reset
    /// to their default values
    /// </summary>
    public abstract partial class SkinManagerComponent : Component
    {
        /// <summary>
        /// Hidden from the property grid; only stored and exposed through fast access, nothing in
        /// this class reads it.
        /// </summary>
        [Browsable(false)]
        public bool GlobalArchetypes { get; set; }
        [FileName("*.tx", "*.*")]
        public string GlobalArchetypeTemplatePath { get; set; }

        /// <summary>
        /// Return the GO that contains the global archetypeComponnets
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public GameObject GlobalArchetypesGO
        {
            get
            {
                // Loaded lazily on first read. With an empty template path it stays null and every
                // later read retries the check.
                if (globalArchetypesGO == null)
                {
                    if (!String.IsNullOrEmpty(GlobalArchetypeTemplatePath))
                    {
                        globalArchetypesGO = GameObject.AddGameObjectFromFile(GlobalArchetypeTemplatePath);
                        // The spawned archetype object is marked not to be saved, so it is not
                        // written back into the level.
                        globalArchetypesGO.CanSave = false;
                    }
                }

                return globalArchetypesGO;
            }
        }

        private GameObject globalArchetypesGO;

        /// <summary>
        /// Implements how to apply skins based on specific criteria must be implemented by child class
        /// </summary>
        public abstract IEnumerable<IEnumerable<string>> Criterias { get; }

        private List<SkinComponent> skins;
        public IEnumerable<SkinComponent> Skins { get { return skins; } }


        private SkinComponent _currentlySelectedSkin;
        [Browsable(false), TemplateIgnore(true)]
        public SkinComponent CurrentlySelectedSkin
        {
            get => _currentlySelectedSkin;
            private set
            {
                // Assigning the same skin again does nothing, so the save, reset and apply steps
                // run only on a real change.
                if (_currentlySelectedSkin != value)
                {
                    // The outgoing skin saves first, then every managed material goes back to its
                    // default, and only then is the new skin applied. Without the reset, values
                    // from the old skin that the new one does not set would remain. A null value
                    // just leaves the materials at their defaults.
                    _currentlySelectedSkin?.Save();
                    _currentlySelectedSkin = value;
                    ResetToDefaultValues();
                    _currentlySelectedSkin?.Apply();
                    SelectedSkinChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// This skin will be applied at the moment the level is open, either world or layer
        /// </summary>
        public SkinComponent DefaultSkin { get; set; }

        /// <summary>
        /// This event will be triggered when the skin is swapped
        /// </summary>
        public event EventHandler SelectedSkinChanged;

        [Browsable(false), TemplateIgnore(true)]
        public Dictionary<string, Dictionary<string, object>> DefaultValues { get; private set; } = new Dictionary<string, Dictionary<string, object>>();

        private List<MaterialComponent> managedMaterials;
        public IEnumerable<MaterialComponent> ManagedMaterials { get { return managedMaterials; } }

        /// <summary>
        /// Criterias is read once here. A skin is kept only if it has exactly one value per
        /// criteria list and each value appears in the matching list. For example, with lists {A,B}
        /// and {X}, a skin of {B,X} is kept, while {B} or {C,X} are dropped.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            var allCriterias = Criterias.ToList();

            skins = new List<SkinComponent>();
            // get all the skins
            foreach (var skin in GameObject.GetComponents<SkinComponent>())
            {
                // if the criteria is not the same size or if the skin criteria does not match with the current implementation then it's not a valid skin to manage
                if (skin.Criteria.Count != allCriterias.Count) continue;

                bool isSkinValid = true;
                for (int i= 0; i < skin.Criteria.Count; i++)
                {
                    if (!allCriterias[i].Contains(skin.Criteria[i]))
                    {
                        isSkinValid = false;
                        break;
                    }
                }

                if (isSkinValid)
                    skins.Add(skin);
            }

            // Materials are collected from the parent object, not this one.
            managedMaterials = SkinComponent.GetManagedMaterials(GameObject.Parent);
            // cache all default values
            foreach (var material in managedMaterials)
            {
                // Defaults are keyed by material name, so two materials with the same name share
                // one entry, and the one cached last wins.
                if (!DefaultValues.ContainsKey(material.Name))
                    DefaultValues[material.Name] = new Dictionary<string, object>();

                // The technique is stored under a reserved key next to the parameter names. A
                // parameter with that name would overwrite it.
                DefaultValues[material.Name]["TechniqueName"] = material.Technique;
                foreach (var par in material.Material.GetParameters())
                    DefaultValues[material.Name][par] = material.GetPropertyValue(par);
            }

        }

        public override void OnPostStart()
        {
            base.OnPostStart();

            // The default skin is applied directly and does not go through CurrentlySelectedSkin,
            // so no change event fires and it is not tracked as the selection.
            DefaultSkin?.Apply();
        }

        /// <summary>
        /// The match needs the same length and equal values in the same order. If no skin matches,
        /// the selection becomes null, which resets the materials to their defaults.
        /// </summary>
        public void SelectSkinFromCriteria(List<string> criteria)
        {
            CurrentlySelectedSkin = Skins.FirstOrDefault(x =>
            {
                if (x.Criteria.Count != criteria.Count) return false;
                for (int i = 0; i < x.Criteria.Count; i++)
                {
                    if (x.Criteria[i] != criteria[i]) return false;
                }
                return true;
            });
        }

        /// <summary>
        /// An index outside a skin's criteria range counts as a mismatch for that skin and does not
        /// throw.
        /// </summary>
        public bool HasSkinWithCriteria(int criteriaIndex, string value)
        {
            return Skins.FirstOrDefault(x => {
                if (criteriaIndex >= 0 && criteriaIndex < x.Criteria.Count)
                    return x.Criteria[criteriaIndex] == value;
                return false; }) != null;
        }

        public void ResetToDefaultValues()
        {
            // Throws if called before OnCreate has filled managedMaterials.
            foreach (var material in managedMaterials)
            {
                if (DefaultValues.ContainsKey(material.Name))
                {
                    // The stored technique is set first. The loop below then also passes the
                    // technique entry to SetPropertyValue under its reserved key.
                    material.Technique = DefaultValues[material.Name]["TechniqueName"] as string;
                    foreach (var valuePair in DefaultValues[material.Name])
                    {
                        material.SetPropertyValue(valuePair.Key, valuePair.Value);
                    }
                }
            }
        }
    }
}
