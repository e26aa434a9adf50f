/*
 * Base for components that pick gameplay targets inside a shape supplied by a subclass.
 * GetAffectedObjects gathers candidates from the grid, plus destructibles when enabled, through
 * the owner's filter. It narrows them to the exact shape unless range is infinite, then orders
 * them and caps the count. OnCreate caches the grid and gameplay components and OnStart finds the
 * owner, so both must run before any selection. Each selection records its direction and position
 * for DrawDebugShape, which the editor update draws until a timer runs out.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Game.TargetingShapes;
using Ixtarex.Sequences;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Templates;
using Newtonsoft.Json.Linq;
namespace Game
{
    abstract class BaseTargetSelectorComponent : Component
    {
        /// <summary>
        /// Hidden from templates and the property grid; its parts are edited through the three
        /// properties below, which read and write the backing field.
        /// </summary>
        [TemplateIgnore(true), Browsable(false)]
        public SkillComponent.TargetFilters Filters
        {
            get => targetFilters;
            set => targetFilters = value;
        }

        private SkillComponent.TargetFilters targetFilters = SkillComponent.TargetFilters.Default;

        public SkillComponent.SkillTargetFilter TargetFilter
        {
            get
            {
                return targetFilters.TargetFilter;
            }

            set
            {
                targetFilters.TargetFilter = value;
            }
        }

        public CharacterType TargetCharacterType
        {
            get
            {
                return targetFilters.CharacterTypes;
            }

            set
            {
                targetFilters.CharacterTypes = value;
            }
        }

        public bool TargetDestructibles
        {
            get
            {
                return targetFilters.TargetDestructibles;
            }

            set
            {
                targetFilters.TargetDestructibles = value;
            }
        }

        public bool PVEInfiniteRange { get; set; }

        public bool IsMainTargeting { get; set; }

        /// <summary>
        /// -1 means no limit; any other value caps the list returned by GetAffectedObjects.
        /// </summary>
        public int MaxNumberOfTargets { get; set; } = -1;
        /// <summary>
        /// Passed to TargetOrdering to sort candidates before the cap is applied, so these criteria
        /// decide which targets survive it.
        /// </summary>
        public List<TargetOrderingCriteria> TargetOrder { get; set; } = new List<TargetOrderingCriteria>();

		public abstract BaseTargetingShape Shape { get; }

        [TemplateIgnore(true)]
        public ITargetSelectorOwner Owner { get; set; }

        /// <summary>
        /// Applies only outside MOBA mode; GetAffectedObjects then skips the exact shape test, but
        /// candidates still come from the grid query for the shape's bounds.
        /// </summary>
        public bool IsInfinite => gameplayCmp.GameMode != GameMode.MOBA && PVEInfiniteRange;

        private GridComponent grid;
        private GameplayComponent gameplayCmp;

        /// <summary>
        /// Time left to draw the last selection; reset to DebugVisibilityTimer after every
        /// selection.
        /// </summary>
        private Time visibleTimer = Time.Zero;
        public Time DebugVisibilityTimer { get; set; } = Time.FromSeconds(3);
        protected Vector3? lastDir;
        protected Vector3? lastBasePosition;

        protected override void OnCreate()
        {
            base.OnCreate();
            grid = World.GetGlobalComponent<GridComponent>();
            gameplayCmp = World.GetGlobalComponent<GameplayComponent>();
        }

        public override void OnStart()
        {
            base.OnStart();
            // The first component on the same object that implements ITargetSelectorOwner;
            // IsFilterValid and GetRandomObject call through it.
            Owner = GameObject.Components.OfType<ITargetSelectorOwner>().FirstOrDefault();
        }

        public bool AffectsEnemies()
        {
            return SkillComponent.TargetsEnemies(TargetFilter);
        }

        public List<ISelectable> GetAffectedObjects(BaseTargetingShape shape, Vector3 dir, Vector3 basePosition)
        {
            IEnumerable<ISelectable> filteredShapeTargets = Enumerable.Empty<ISelectable>();
            if (shape != null)
            {
                IEnumerable<ISelectable> shapePotentials = GetAllTargets(shape, dir, basePosition);

                filteredShapeTargets = !IsInfinite
                    ? shape.GetTargetsInsideShape(shapePotentials, dir, basePosition)
                    : shapePotentials;
            }

            // Falls back to this component's own object when there is no owner, so ordering still
            // has a reference object.
            GameObject ownerGo = Owner?.OwnerObject ?? GameObject;
            var res = TargetOrdering.OrderPossibleTargets(filteredShapeTargets, TargetOrder, ownerGo, basePosition, gameplayCmp.DefaultHitboxRadius);

            // Example: 5 ordered targets with a cap of 3 call RemoveRange(3, 2) and keep the first
            // three; a cap of 0 empties the list.
            if (MaxNumberOfTargets != -1 && res.Count > MaxNumberOfTargets)
            {
                res.RemoveRange(MaxNumberOfTargets, res.Count - MaxNumberOfTargets);
            }

            lastDir = dir;
            lastBasePosition = basePosition;
            ResetDebugTimer();
            return res;
        }

        private IEnumerable<ISelectable> GetAllTargets(BaseTargetingShape shape, Vector3 dir, Vector3 basePosition)
        {
            // The grid returns only characters passing IsFilterValid; destructibles are scanned
            // from all active ones and filtered the same way.
            var charactersCandidates = grid.FindPotentialCharactersForShape(shape, dir, basePosition, IsFilterValid).AsEnumerable<ISelectable>();
            if(TargetDestructibles)
            {
                var destructoCandidates = World.EnumerateActiveComponents<DestructibleComponent>().Where(IsFilterValid).AsEnumerable<ISelectable>();
                return charactersCandidates.Concat(destructoCandidates);
            }
                
            return charactersCandidates;
        }

        private bool IsFilterValid(ITargetable targetable)
        {
            return Owner.IsFilterValid(targetable, targetFilters, true, false) && targetable.GameObject.IsValidGameplayObject();
        }

        [Ixtarex.Engine.UI.Diagnostics.Debug("Gameplay")]
        public static bool DisplayDebugTargetSelector { get; set; }

        public override void OnEditorUpdate()
        {
            base.OnEditorUpdate();
            // The timer runs down only while the debug flag is on; when it reaches zero the stored
            // direction and position are cleared, so nothing is drawn until the next selection.
            if (DisplayDebugTargetSelector && visibleTimer > Time.Zero)
            {
                visibleTimer -= World.DeltaTime;
                DrawDebugShape();

                if (visibleTimer <= Time.Zero)
                {
                    lastDir = null;
                    lastBasePosition = null;
                }
            }
        }

        protected abstract void DrawDebugShape();

        private void ResetDebugTimer()
        {
            visibleTimer = DebugVisibilityTimer;
        }

        [Scriptable]
        public GameObject GetFirstObject(List<GameObject> affectedObjects)
        {
            return affectedObjects.FirstOrDefault();
        }

        [Scriptable]
        public GameObject GetLastObject(List<GameObject> affectedObjects)
        {
            return affectedObjects.LastOrDefault();
        }

        [Scriptable]
        public GameObject GetRandomObject(List<GameObject> affectedObjects)
        {
            if (affectedObjects.Count == 0)
                return null;

            // Next's upper bound is exclusive: with 3 objects the index is 0, 1 or 2, drawn from
            // the owner's random source.
            return affectedObjects[Owner.Random.Next(0, affectedObjects.Count)];
        }

        [Scriptable]
        public int GetObjectCount(List<GameObject> affectedObjects)
        {
            return affectedObjects.Count;
        }
    }
}
