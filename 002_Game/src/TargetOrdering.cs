/*
 * Sorts candidate targets by a caller-given list of criteria, the first as primary key and each
 * later one as a tie-breaker, by chaining LINQ OrderBy and ThenBy calls. Distance keys come from
 * GetDistanceSq, health keys from ITargetable, and champion, building and neutrality keys from
 * CharacterComponent, with other candidates getting a default key. Nothing is sorted until the
 * final ToList, so every key lambda runs there, and candidates that tie on all keys keep their
 * input order.
 */
namespace Game
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtarex.Engine;

    internal static class TargetOrdering
    {
        /// <summary>
        /// Squared distance from origin to a target's edge, offset by the default radius so targets
        /// of default size compare by centre distance. Example: centre distance 10, radius 3,
        /// default 1 gives 10 - 3 + 1 = 8 and returns 64; centre distance 1 with the same radii
        /// gives -1, clamped to 0. Larger hitboxes therefore sort as closer.
        /// </summary>
        private static float GetDistanceSq(ISelectable selectable, Vector3 origin, float defaultHitboxRadius)
        {
            var radius = selectable.GetRadius();
            // With the default radius the general formula reduces to the centre distance, so this
            // shortcut only skips the square root; the match is an exact float comparison.
            if (radius == defaultHitboxRadius)
            {
                return origin.DistanceSq(selectable.Transform.Position);
            }

            var distance = origin.Distance(selectable.Transform.Position);
            distance = GameMath.Max(0.0f, distance - radius + defaultHitboxRadius);
            return distance * distance;
        }
        
        public static List<ISelectable> OrderPossibleTargets(
            IEnumerable<ISelectable> possibleTargets, 
            List<TargetOrderingCriteria> orderList, 
            GameObject self, 
            Vector3 origin, 
            float defaultHitboxRadius)
        {
            // Stays null until a recognized criterion is met, and doubles as the flag that picks
            // OrderBy for the first key and ThenBy for later ones.
            IOrderedEnumerable<ISelectable> orderedPossibleTargets = null;

            // Filled lazily by the first neutrality criterion; if self has no CharacterComponent
            // or faction it stays null and the lookup repeats at the next neutrality criterion.
            FactionComponent selfFaction = null;

            // Position in orderList is priority; criteria not matched by any case are ignored, and
            // a repeated criterion only adds a redundant tie-breaker.
            foreach (var criteria in orderList)
            {
                switch (criteria)
                {
                    // Nearest first by hitbox-adjusted distance; the lambdas capture origin and
                    // defaultHitboxRadius and run only when the result is enumerated.
                    case TargetOrderingCriteria.OrderByDistanceAsc:
                    {
                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets.OrderBy(c => GetDistanceSq(c, origin, defaultHitboxRadius));
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets.ThenBy(c => GetDistanceSq(c, origin, defaultHitboxRadius));
                        }

                        break;
                    }

                    // Farthest first, using the same distance key.
                    case TargetOrderingCriteria.OrderByDistanceDesc:
                    {
                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets.OrderByDescending(c => GetDistanceSq(c, origin, defaultHitboxRadius));
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets.ThenByDescending(c => GetDistanceSq(c, origin, defaultHitboxRadius));
                        }

                        break;
                    }

                    // Lowest health amount first; candidates that are not ITargetable get key 0
                    // and so sort among the lowest.
                    case TargetOrderingCriteria.OrderByHealthAsc:
                    {
                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets
                                .OrderBy(c => (c as ITargetable)?.Health.Amount ?? 0);
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets
                                .ThenBy(c => (c as ITargetable)?.Health.Amount ?? 0);
                        }

                        break;
                    }

                    // Highest health amount first; non-targetable candidates, keyed 0, fall toward
                    // the end.
                    case TargetOrderingCriteria.OrderByHealthDesc:
                    {
                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets
                                .OrderByDescending(c => (c as ITargetable)?.Health.Amount ?? 0);
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets
                                .ThenByDescending(c => (c as ITargetable)?.Health.Amount ?? 0);
                        }

                        break;
                    }

                    // Lowest health ratio first, e.g. ratios 0.8 and 0.25 plus a non-targetable
                    // keyed 0 come out as 0, 0.25, 0.8.
                    case TargetOrderingCriteria.OrderByHealthRatioAsc:
                    {
                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets
                                .OrderBy(c => (c as ITargetable)?.Health.HealthRatio ?? 0);
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets
                                .ThenBy(c => (c as ITargetable)?.Health.HealthRatio ?? 0);
                        }

                        break;
                    }

                    // Highest health ratio first, with the same key and default.
                    case TargetOrderingCriteria.OrderByHealthRatioDesc:
                    {
                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets
                                .OrderByDescending(c => (c as ITargetable)?.Health.HealthRatio ?? 0);
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets
                                .ThenByDescending(c => (c as ITargetable)?.Health.HealthRatio ?? 0);
                        }

                        break;
                    }

                    // Smallest maximum health first; non-targetable candidates get 0.
                    case TargetOrderingCriteria.OrderByMaxHealthAsc:
                    {
                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets
                                .OrderBy(c => (c as ITargetable)?.Health.Max ?? 0);
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets
                                .ThenBy(c => (c as ITargetable)?.Health.Max ?? 0);
                        }

                        break;
                    }

                    // Largest maximum health first.
                    case TargetOrderingCriteria.OrderByMaxHealthDesc:
                    {
                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets
                                .OrderByDescending(c => (c as ITargetable)?.Health.Max ?? 0);
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets
                                .ThenByDescending(c => (c as ITargetable)?.Health.Max ?? 0);
                        }

                        break;
                    }

                    // The key is a nullable bool that is null for candidates that are not
                    // CharacterComponent; the default comparer orders null before false before
                    // true, so descending gives champions, then other characters, then everything
                    // else.
                    case TargetOrderingCriteria.ChampionFirst:
                    {
                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets
                                .OrderByDescending(c => (c as CharacterComponent)?.IsChampion);
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets
                                .ThenByDescending(c => (c as CharacterComponent)?.IsChampion);
                        }

                        break;
                    }

                    // Ascending on the same key yields non-characters first, then non-champion
                    // characters, then champions.
                    case TargetOrderingCriteria.ChampionLast:
                    {
                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets
                                .OrderBy(c => (c as CharacterComponent)?.IsChampion);
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets
                                .ThenBy(c => (c as CharacterComponent)?.IsChampion);
                        }

                        break;
                    }

                    // Descending on a bool puts true first, so the candidate whose GameObject is
                    // self leads; the rest keep the order from earlier keys.
                    case TargetOrderingCriteria.SelfFirst:
                    {
                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets.OrderByDescending(c => c.GameObject == self);
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets.ThenByDescending(c => c.GameObject == self);
                        }

                        break;
                    }

                    // Ascending on the same key puts self at the end.
                    case TargetOrderingCriteria.SelfLast:
                    {
                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets.OrderBy(c => c.GameObject == self);
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets.ThenBy(c => c.GameObject == self);
                        }

                        break;
                    }

                    // The key is whether a candidate's faction is neutral toward self's faction,
                    // null for non-characters; descending yields neutral characters, then
                    // non-neutral ones, then non-characters.
                    case TargetOrderingCriteria.NeutralFirst:
                    {
                        if (selfFaction == null)
                        {
                            // The key lambdas capture this variable and read it when the list is
                            // built.
                            selfFaction = self.GetComponent<CharacterComponent>()?.Faction;
                        }

                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets
                                .OrderByDescending(c => (c as CharacterComponent)?.Faction.IsNeutral(selfFaction));
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets
                                .ThenByDescending(c => (c as CharacterComponent)?.Faction.IsNeutral(selfFaction));
                        }

                        break;
                    }

                    // Ascending: non-characters first, then non-neutral characters, then neutral
                    // ones.
                    case TargetOrderingCriteria.NeutralLast:
                    {
                        if (selfFaction == null)
                        {
                            selfFaction = self.GetComponent<CharacterComponent>()?.Faction;
                        }

                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets
                                .OrderBy(c => (c as CharacterComponent)?.Faction.IsNeutral(selfFaction));
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets
                                .ThenBy(c => (c as CharacterComponent)?.Faction.IsNeutral(selfFaction));
                        }

                        break;
                    }

                    // Buildings first, then other characters, then non-characters, by the same
                    // nullable ordering.
                    case TargetOrderingCriteria.BuildingFirst:
                    {
                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets.OrderByDescending(c => (c as CharacterComponent)?.IsBuilding);
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets.ThenByDescending(c => (c as CharacterComponent)?.IsBuilding);
                        }
                        
                        break;
                    }

                    // Non-characters first, then non-building characters, then buildings.
                    case TargetOrderingCriteria.BuildingLast:
                    {
                        if (orderedPossibleTargets == null)
                        {
                            orderedPossibleTargets = possibleTargets.OrderBy(c => (c as CharacterComponent)?.IsBuilding);
                        }
                        else
                        {
                            orderedPossibleTargets = orderedPossibleTargets.ThenBy(c => (c as CharacterComponent)?.IsBuilding);
                        }
                        
                        break;
                    }
                }
            }

            // With an empty or wholly unrecognized orderList the input order is kept.
            if (orderedPossibleTargets != null)
                possibleTargets = orderedPossibleTargets;

            // Always returns a new list; enumerating here is what runs the sort.
            return possibleTargets.ToList();
        }
    }
}
