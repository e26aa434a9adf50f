/*
 * Powers up one owned champion by consuming other owned champions. The material list is cleaned
 * and priced from each material's power-up table, then checked for locks, currency and the
 * max-level rule. After that the currency is spent, the materials removed, and capped experience
 * and random skill-ups applied; the change is then tracked, announced and posted. The task wrapper
 * always reports through the callback, turning cancellation into a timeout and any other exception
 * into a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Game.Tracking;

namespace Game
{
	// The champions' power-up: other champions fed to one for the experience, price and skill-ups
	// that each material's power-up table and data give.
	public partial class PlayerProfileComponent
	{
		public async Task PowerUpHeroTask(CancellationToken ct, int heroToPowerUpUID, List<int> materialHeroesUID, Action<PowerUpUserInterfaceRequestResponse> callback)
		{
			PowerUpUserInterfaceRequestResponse response = new PowerUpUserInterfaceRequestResponse();
			try
			{
				// If PowerUpHero throws, the default response built above is the one the catch
				// blocks mark and send.
				response = await PowerUpHero(ct, heroToPowerUpUID, materialHeroesUID);
			}
			catch (OperationCanceledException)
			{
				response.SetTimeout();
			}
			catch (Exception)
			{
				response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			}

			callback?.Invoke(response);
		}

		/// <summary>
		/// What a hero used as power-up material gives and costs, from the table its data names at
		/// its star and level; null when the design has none.
		/// </summary>
		public MetaComponent.PowerUpXPData GetPowerUpXP(HeroDef material)
		{
			HeroData data = material == null ? null : gameDatabase.GetHeroData(material.HeroID);
			return data == null ? null : metaDatabase?.GetPowerUpXP(data.PowerUpXPTable, material.Star, material.Level);
		}

		async Task<PowerUpUserInterfaceRequestResponse> PowerUpHero(CancellationToken ct, int heroToPowerUpUID, List<int> materialHeroesUID)
		{
			var remote = MakeRemote(ct, false, "PowerUpHero");
			if (remote.ShouldInvoke)
			{
				return (PowerUpUserInterfaceRequestResponse)await remote.InvokeAsync(ct, heroToPowerUpUID, materialHeroesUID);
			}

			// Every early return carries Failure. SubStatus names the check that stopped it, and
			// none is set when no usable material remains.
			var response = new PowerUpUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
			HeroDef hero = GetHero(heroToPowerUpUID);
			HeroData heroData = hero == null ? null : gameDatabase.GetHeroData(hero.HeroID);
			// The other owned heroes listed (each once) whose data may feed this one.
			List<HeroDef> materials = heroData == null ? new List<HeroDef>() : materialHeroesUID.Distinct().Where(x => x != heroToPowerUpUID).Select(GetHero)
				.Where(x => x != null && gameDatabase.GetHeroData(x.HeroID)?.CanBeUsedToPowerUp(heroData) == true).ToList();
			if (materials.Count == 0)
				return response;

			List<MetaComponent.PowerUpXPData> gains = materials.Select(GetPowerUpXP).ToList();
			// Materials with no table entry cost nothing and, below, give no experience.
			int cost = gains.Sum(x => x?.Cost ?? 0);
			string currency = Currency.Type.Soft.ToString();
			if (materials.Any(IsLocked))
			{
				response.SubStatus = PowerUpStatus.MaterialLocked;
			}
			else if (!HasEnoughCurrency(currency, cost))
			{
				response.SubStatus = PowerUpStatus.NotEnoughCurrency;
			}
			else if (hero.Level >= hero.MaxLevel && !materials.All(x => gameDatabase.GetHeroData(x.HeroID).CanBeUsedAsPowerUpMaterialOnMaxLevelChampion))
			{
				response.SubStatus = PowerUpStatus.MaxLevelReach;
			}
			else
			{
				SpendCurrency(currency, cost, SpendAction.TRAIN, Screen.CHAMPIONS, heroToPowerUpUID.ToString());
				// The experience the star's table still holds, at most.
				int maxXP = metaDatabase.GetMaxXPForStar(hero.Star, heroData.Saga != Saga.Normal);
				// Example: a star maximum of 1000, a hero at 900 and materials worth 250 give 100,
				// and the rest is lost. A hero already at or past the maximum gets 0.
				int xp = Math.Min(gains.Sum(x => x?.XP ?? 0), Math.Max(0, maxXP - hero.XP));
				int skillUps = materials.Select(x => gameDatabase.GetHeroData(x.HeroID)).Where(x => x.GiveSkillUpWhenUsedAsPowerUpMaterial).Sum(x => x.SkillUpWhenUsedAsPowerUpMaterial);
				// Materials are removed before the target gains anything.
				materials.ForEach(x => RemoveHero(x));
				AddHeroXP(hero, xp);
				for (int i = 0; i < skillUps; i++)
				{
					var skillUp = HeroRandomSkillup(hero);
					// A skill-up roll that returns null is not listed in the response.
					if (skillUp != null)
						response.SkillUps.Add(skillUp.Value);
				}
				hero.OnHeroDefChanged();

				response.SubStatus = PowerUpStatus.Success;
				response.HeroDef = hero;

				// Tracking failures cannot undo the power-up.
				try
				{
					// Materials sharing a hero id become one entry with their count, using the
					// first one's display level and star.
					var tracked = materials.GroupBy(x => x.HeroID).Select(g => new TrackingNameAndLevel { TrackingName = "CHAMPIONS_" + g.Key.ToUpper(), Level = g.First().DisplayLevel, Star = g.First().DisplayStar, Amount = g.Count() }).ToList();
					this.InteractionItemEvent?.Invoke(this, new InteractionItemEventArgs(heroToPowerUpUID, hero.GetUniqueID(), cost, TransactionSource.TRAIN, tracked, FedId) { XPEarned = xp });
				}
				catch (Exception)
				{
				}

				// Listeners get the target, the number of skill-ups gained and the number of
				// champions consumed, before the transaction is posted.
				this.OnPowerUpHero?.Invoke(this, hero, response.SkillUps.Count, materials.Count);
				await this.PostTransaction(ct);
			}

			return response;
		}
	}
}
