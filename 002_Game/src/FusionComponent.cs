/*
 * Holds the fusion recipes read from the FusionSummon workbook and checks whether a player's
 * heroes can satisfy them. Recipes are loaded asynchronously at creation and replaced each time
 * the loader reports changed tables. Fusion requests and debug material requests are forwarded to
 * the given player profile component.
 */
namespace Game
{
	using System;
	using System.Collections.Generic;
    using Ixtarex.DeltaDNA;
    using Game.Util;
    using Ixtarex.Util;

    /// <summary>
    /// The component stores all of the currently available fusions.
    /// </summary>
    [Ixtarex.Aspects.FastAccess]
    [Ixtarex.Engine.Component("Meta/FusionRecipe", false)]
    public class FusionComponent : Ixtarex.Engine.Component
    {
        private List<FusionCombinationData> fusionRecipes;

        /// <summary>
        /// Gets the fusion recipes.
        /// </summary>
        public List<FusionCombinationData> FusionRecipes
        {
            // fusionRecipes is set only in FusionDatabaseChanged, so EnsureLoaded is called before
            // the field is read.
            get { fusionDatabaseLoader.EnsureLoaded(); return fusionRecipes; }
        }

        DatabaseLoader fusionDatabaseLoader = new DatabaseLoader();

        protected override void OnCreate()
        {
            base.OnCreate();

            // The handler is attached before LoadAsync so a change raised by the first load
            // reaches it.
            fusionDatabaseLoader.TablesChanged += FusionDatabaseChanged;
            fusionDatabaseLoader.LoadAsync("Design/FusionSummon.xlsx", World, false,
                World.GetGlobalComponent<GameClientComponent>().DLCTask);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            fusionDatabaseLoader.Dispose();
        }

        private void FusionDatabaseChanged(Ixtarex.Engine.Database database)
        {
            // Each change replaces the whole list instead of merging into it.
            fusionRecipes = database.LoadTableAsList<FusionCombinationData>("FusionCombinations");
        }

        public void FusionRequest(PlayerProfileComponent playerProfileComponent
            , string fusionId
            , List<int> materialUniqueIds
            , Action<FusionUserInterfaceRequestResponse> callback)
        {
            // With a null profile, the null-conditional skips the whole chain, including
            // FireAndForgetTask. Otherwise the request runs under the level's cancellation token
            // and reports back through callback.
            playerProfileComponent?
                .FusionRequest(fusionId
                , materialUniqueIds
                , World.LevelCancellationToken
                , callback).FireAndForgetTask();
        }

        public bool HasAnyAvailableFusion(PlayerProfileComponent playerProfileComponent)
        {
            // Stops at the first recipe the player can build, and an empty recipe list gives
            // false.
            foreach (FusionCombinationData fusionData in FusionRecipes)
            {
                if (IsAvailableFusion(playerProfileComponent, fusionData))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsAvailableFusion(PlayerProfileComponent playerProfileComponent, FusionCombinationData fusionData)
        {
            // to prevent duplicate usage heroes
            List<int> temp = new List<int>();

            // Materials are matched greedily in order, and each takes the first unused hero in
            // profile order that meets its hero ID, level and star minimums. For example, if two
            // materials both need hero X at star 3 and the profile holds one such hero, the first
            // material takes it and the second fails. A recipe with no materials gives true.
            foreach (FusionMaterialData materialData in fusionData.Materials)
            {
                // find an unused hero matching the material
                HeroDef check = playerProfileComponent.Heroes
                    .Find(x => (!temp.Contains(x.UniqueID))
                        && x.HeroID == materialData.HeroId
                        && x.Level >= materialData.ZeroBasedLevel + 0
                        && x.Star >= materialData.ZeroBasedStar);

                if (check != null)
                {
                    temp.Add(check.UniqueID);
                    continue;
                }

                return false;
            }

            return true;
        }

        public void DebugGiveFusionMaterials(PlayerProfileComponent playerProfileComponent
            , string fusionId
            , Action<DebugGiveFusionMaterialsResponse> callback)
        {
            // Unlike FusionRequest, this passes no cancellation token and does not call
            // FireAndForgetTask.
            playerProfileComponent?
                .DebugGiveFusionMaterials(fusionId
                , callback);
        }

    }
}
