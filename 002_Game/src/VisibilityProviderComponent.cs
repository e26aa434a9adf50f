/*
 * In MOBA mode, each update rebuilds the list of faction-visible objects that the owning game
 * object can see, from a grid search around its position plus the contents of its bush. CanSee
 * tests membership in that list, and GetVisibilityListForFaction hands it to allied factions. The
 * grid, gameplay and the owner's IFactionVisible component are fetched once in OnCreate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Game.Character;

namespace Game
{
    class VisibilityProviderComponent : Component, IVisibilityListProvider
    {
        List<IFactionVisible> characterVisibilityList = new List<IFactionVisible>();

        Game.Util.ApplicationRole applicationRole;
        GameplayComponent gameplay;
        GridComponent grid;
        IFactionVisible factionVisibleObject;
        HealthComponent health;

        public float VisibilityRange { get; set; }

        protected override void OnCreate()
        {
            base.OnCreate();

            applicationRole = new Game.Util.ApplicationRole(World);
            gameplay = World.GetGlobalComponent<GameplayComponent>();
            grid = World.GetGlobalComponent<GridComponent>();
            factionVisibleObject = GameObject.Components.OfType<IFactionVisible>().FirstOrDefault();
            health = GetComponent<HealthComponent>();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            UpdateCharacterVisibilityList();
        }

        private void UpdateCharacterVisibilityList()
        {
            // Outside MOBA the list is not cleared, so it keeps what the last MOBA update left.
            if (gameplay.IsMoba() == false)
            {
                return;
            }

            characterVisibilityList.Clear();

            // Without a faction the list stays empty; a multiplayer client also leaves it empty
            // for objects not allied with the local player.
            if (factionVisibleObject?.Faction == null)
            {
                return;
            }

            if (applicationRole.IsClientMultiplayer && !factionVisibleObject.Faction.IsAllyWithPlayer())
            {
                return;
            }

            if (!factionVisibleObject.IsDead)
            {
                float visionRange = VisibilityRange;

                // override vision range if flags with restricted vision
                if (factionVisibleObject is CharacterComponent iVisibleObject)
                {
                    var restrictedStateComponent = iVisibleObject.StateFlags.GetActiveState<MOBAVisionRestrictedState>();
                    // An active MOBAVisionRestrictedState replaces VisibilityRange; without one
                    // the configured range is kept.
                    visionRange = restrictedStateComponent?.RestrictedVisionRange ?? visionRange;
                }

                grid.FindFactionVisibleObjectsAround(factionVisibleObject.Position, visionRange, ref characterVisibilityList, VisibilityListTestFunction);

                if (factionVisibleObject.Bush != null)
                {
                    // Objects sharing the owner's bush are added without the visibility test, so
                    // allies there are included too.
                    characterVisibilityList.AddRange(factionVisibleObject.Bush.GetAllFactionVisibleObjectsInBush());
                }
            }
            else
            {
                // A dead object sees only itself.
                characterVisibilityList.Add(factionVisibleObject);
            }
        }

        private bool VisibilityListTestFunction(IFactionVisible c)
        {
            // The owner passes unconditionally, so it stays in its own list when the grid returns
            // it.
            if (c == this.factionVisibleObject)
            {
                return true;
            }

            return c.IsLocallyVisible() && VisibilityTestFunction(c);
        }

        private bool VisibilityTestFunction(IFactionVisible other)
        {
            // Another object passes when it is outside any bush or in the owner's own bush, and is
            // an enemy or neutral, so allies in range are not added by the grid search.
            return (other.Bush == null || factionVisibleObject.Bush != null
                   && factionVisibleObject.Bush.IsSameBush(other.Bush))
                   && (factionVisibleObject.Faction.IsEnemy(other.Faction)
                   || factionVisibleObject.Faction.IsNeutral(other.Faction));
        }

        public bool CanSee(IFactionVisible factionVisible)
        {
            return characterVisibilityList.Contains(factionVisible);
        }

        public IEnumerable<IFactionVisible> GetVisibilityListForFaction(FactionComponent faction)
        {
            // Allies get the live list, not a copy; a missing or non-allied faction gets an empty
            // sequence.
            if (factionVisibleObject?.Faction?.IsAlly(faction) == true)
            {
                return characterVisibilityList;
            }
            return Enumerable.Empty<IFactionVisible>();
        }

    }
}
