using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	// The fusion of heroes: whether a recipe can be fused with the heroes given, when the ritual
	// that offers a recipe ends, and the cheat that gives a recipe's heroes.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// Whether the fusion can be asked for with these heroes (the fusion screen checks before
		/// it sends the request): the same checks the profile makes when it fuses.
		/// </summary>
		public FusionResultStatus ValidateFusion(FusionCombinationData fusion, List<int> materialUniqueIds)
		{
			return ValidateFusion(fusion, materialUniqueIds, new List<HeroDef>());
		}

		// A fusion takes the recipe's heroes, in its order, each of its star and level or more,
		// none locked, shown or defending the arena, and its price; the heroes it takes are listed.
		private FusionResultStatus ValidateFusion(FusionCombinationData fusion, List<int> materialUniqueIds, List<HeroDef> fusionHeroMaterials)
		{
			if (fusion == null || materialUniqueIds == null)
				return FusionResultStatus.InternalError;
			if (materialUniqueIds.Count != fusion.Materials.Count)
				return FusionResultStatus.WrongNumberOfMaterials;
			if (materialUniqueIds.Distinct().Count() != materialUniqueIds.Count)
				return FusionResultStatus.WrongMaterials;
			for (int i = 0; i < materialUniqueIds.Count; i++)
			{
				HeroDef hero = GetHero(materialUniqueIds[i]);
				var material = fusion.Materials[i];
				if (hero == null)
					return FusionResultStatus.InvalidHero;
				if (hero.IsLocked)
					return FusionResultStatus.LockedHero;
				if (IsHeroRep(hero))
					return FusionResultStatus.RepHero;
				if (IsInArenaDefense(hero))
					return FusionResultStatus.ArenaDefenseHero;
				if (hero.HeroID != material.HeroId || hero.Star < material.ZeroBasedStar || hero.Level < material.ZeroBasedLevel)
					return FusionResultStatus.WrongMaterials;
			}
			if (!HasEnoughCurrency(fusion.CurrencyIdCRM(this), fusion.CostAmountCRM(this)))
				return FusionResultStatus.NotEnoughCurrency;
			fusionHeroMaterials.AddRange(materialUniqueIds.Select(GetHero));
			return FusionResultStatus.Success;
		}

		/// <summary>
		/// When the ritual (a live event naming fusion recipes) that offers this recipe ends; null
		/// when no ritual in progress names it.
		/// </summary>
		public DateTime? GetRitualEndDate(string fusionId)
		{
			TimeLimitedRitualEvent ritual = GameTimeLimitedEvents?.Select(x => x.Event).OfType<TimeLimitedRitualEvent>()
				.FirstOrDefault(x => x.IsInProgress(World) && x.RitualIds.Contains(fusionId));
			return ritual?.EndDate;
		}

		public void DebugGiveFusionMaterials(string fusionId, Action<DebugGiveFusionMaterialsResponse> callback = null)
		{
			MoreAsync.FireAndForgetTask(DebugGiveFusionMaterialsTask(World.LevelCancellationToken, fusionId, callback));
		}

		async Task DebugGiveFusionMaterialsTask(CancellationToken ct, string fusionId, Action<DebugGiveFusionMaterialsResponse> callback)
		{
			var response = new DebugGiveFusionMaterialsResponse();
			try
			{
				response = await DebugGiveFusionMaterialsRequest(ct, fusionId);
			}
			catch (OperationCanceledException)
			{
				response.SetTimeout(true);
			}
			catch (Exception)
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			}
			callback?.Invoke(response);
		}

		public async Task<DebugGiveFusionMaterialsResponse> DebugGiveFusionMaterialsRequest(CancellationToken ct, string fusionId)
		{
			var request = this.RemoteRequest(nameof(DebugGiveFusionMaterialsRequest));
			if (request.ShouldInvoke)
			{
				return (DebugGiveFusionMaterialsResponse)await request.InvokeAsync(ct, fusionId);
			}

			var response = new DebugGiveFusionMaterialsResponse();
			FusionCombinationData recipe = World.GetGlobalComponent<FusionComponent>()?.FusionRecipes.Find(x => x.FusionId == fusionId);
			if (recipe == null)
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
				return response;
			}
			foreach (FusionMaterialData material in recipe.Materials)
			{
				response.HeroUIDs.Add(AddHero(material.HeroId, material.ZeroBasedStar, material.ZeroBasedLevel).UniqueID);
			}
			await PostTransaction(ct, false);
			return response;
		}
	}
}
