/*
 * Plays a victory scene. The player faction's characters are disabled, up to four characters are
 * created at the given anchor objects, and once all have loaded each one starts its victory
 * animation and the done event fires. The character list comes from the surviving faction members,
 * player first. When OnlyAliveChampions is false, it comes instead from the profile loadout for
 * the current mission during the action phase, or from the party spawner's default IDs. Spawning
 * runs as an unawaited task tied to the level's cancellation token, and playerFaction is cached in
 * OnStart.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
    [Scriptable]
    [Component("Gameplay/Victory Animation", false)]
    class VictoryAnimationComponent : MenuCharacterAnimationComponent, IFastAccess
    {
        public override void OnStart()
        {
            base.OnStart();
            // Cached once at start; it stays null in a level with no player faction, which
            // PlayVictoryAnimation and the spawn path both tolerate.
            playerFaction = World.EnumerateActiveComponents<FactionComponent>().FirstOrDefault(x => x.IsPlayerFaction);
        }


        [Scriptable]
        public void PlayVictoryAnimation(GameObject mainPlayerTransform, 
                                         GameObject ally1Transform, 
                                         GameObject ally2Transform, 
                                         GameObject ally3Transform,
                                         MethodBlock.EventOut done)
        {
            // Every faction character is disabled, alive or not, before the replacement characters
            // are created.
            if (playerFaction != null)
                foreach (var c in playerFaction.CharactersInTheFaction)
                    c.GameObject.Enabled = false;

            // The task is not awaited, so this call returns before any character exists.
            // Completion is reported only through done, which is wrapped so that a null event is
            // skipped.
            SpawnCharacters(mainPlayerTransform, ally1Transform, ally2Transform, ally3Transform, () => done?.Trigger(), World.LevelCancellationToken).FireAndForgetTask();
        }

        async Task SpawnCharacters(GameObject mainPlayerTransform, 
                                   GameObject ally1Transform,
                                   GameObject ally2Transform,
                                   GameObject ally3Transform,
                                   Action done,
                                   CancellationToken ct)
        {
            // build the character list
            var alliesDefs = new List<Tuple<string, string, int>>();
            if (OnlyAliveChampions)
            {
                // OrderBy(x => !x.IsPlayer) sorts false before true, so the player comes first and
                // lands on mainPlayerTransform; because OrderBy is stable, allies keep their
                // faction order. Without a player faction, the ?? supplies an empty list.
                alliesDefs.AddRange(playerFaction?.AliveCharactersInTheFaction.OrderBy(x => !x.IsPlayer)
                                                  .Select(x => Tuple.Create(x.HeroID, x.SpawnInfo.Outfit?.OutfitID, x.SpawnInfo.Outfit?.GetLevel(x.Element) ?? 0)) ?? Enumerable.Empty<Tuple<string, string, int>>());
            }
            else
            {
                var gameplay = World.GetGameplay();
                var currentLevelDesc = World.GetGlobalComponent<MissionComponent>()?.CurrentLevelDescriptor;
                // Outside the action phase, or with no gameplay, nothing is added and no character
                // spawns.
                if (gameplay != null && gameplay.IsActionPhase)
                {
                    var profile = currentLevelDesc != null ? World.GetProfile() : null;
                    // Without a mission descriptor or a profile, the party spawner's default IDs
                    // are used, with no outfit and level 0.
                    if (currentLevelDesc != null && profile != null)
                    {
                        var difficulty = string.Empty;
                        var loadoutKey = profile.MakeLoadoutName(currentLevelDesc.LevelType, currentLevelDesc.Scenario, currentLevelDesc.Mission, difficulty);

                        var loadout = profile.GetLoadout(loadoutKey);
                        var heroes = profile.GetLoadoutHero(loadoutKey);
                        // A lent hero, with its Instance set to -1, takes the loadout slot whose
                        // team id is -2. A slot index past the end of the hero list is ignored.
                        if (profile.SelectedHeroLending != null)
                        {
                            profile.SelectedHeroLending.Instance = -1;
                            var slot = loadout.TeamIds.FindIndex(id => id == -2);
                            if (slot != -1)
                                if(slot < heroes.Count)
                                    heroes[slot] = profile.SelectedHeroLending;
                        }

                        // Null entries are skipped, which moves later heroes up to earlier
                        // anchors.
                        foreach (var hero in heroes)
                            if (hero != null)
                            {
                                var heroID = hero.HeroID;
                                var outfit = hero.EquippedOutfit;
                                var lvl = 0;
                                // The level stays 0 when there is no equipped outfit; otherwise it
                                // is read from the outfit for the hero's element, taken from the
                                // game database.
                                if (!string.IsNullOrEmpty(outfit))
                                {
                                    var heroData = this.gameDatabase.GetHeroData(hero.HeroID);
                                    lvl = hero.Outfit.GetLevel(heroData.Element);
                                }
                                alliesDefs.Add(Tuple.Create(heroID, outfit, lvl));
                            }
                    }
                    else
                        alliesDefs.AddRange(World.GetGlobalComponent<PlayerPartySpawnerComponent>().DefaultCharacterID.Select(x => Tuple.Create(x, (string)null, 0)));
                }
            }

            // There is one slot per anchor, at most four. Extra definitions are dropped, and with
            // fewer definitions the later anchors get nothing; for example, two definitions fill
            // only mainPlayerTransform and ally1Transform.
            var assetsTasks = new Task<GameObject>[Math.Min(alliesDefs.Count, 4)];

            for (var i = 0; i < GameMath.Min(alliesDefs.Count, 4); ++i)
            {
                GameObject transform = null;
                switch(i)
                {
                    case 0:
                        transform = mainPlayerTransform;
                        break;
                    case 1:
                        transform = ally1Transform;
                        break;
                    case 2:
                        transform = ally2Transform;
                        break;
                    case 3:
                        transform = ally3Transform;
                        break;
                }
                assetsTasks[i] = CreateCharacter(alliesDefs[i].Item1, transform, ct, alliesDefs[i].Item2, alliesDefs[i].Item3);
            }

            // With an empty array, WhenAll completes at once, so done still fires when no
            // character was listed. A faulted creation rethrows here, and done is not reached.
            await Task.WhenAll(assetsTasks);

            // If the level is cancelled during loading, the method ends here, before any animation
            // or done.
            ct.ThrowIfCancellationRequested();

            // launch victory animations
            for (var i = 0; i < assetsTasks.Length; ++i)
            {
                // Result does not block, since WhenAll has already completed every task; a null
                // result gets no animation.
                var child = assetsTasks[i].Result;
                if (child != null)
                {
                    var animator = child.GetComponent<CharacterAnimatorComponent>();
                    animator.OnVictory();
                }
            }
            done?.Invoke();
        }

        FactionComponent playerFaction;

        /// <summary>
        /// Defaults to true, so surviving faction members are used unless the flag is cleared.
        /// </summary>
        public bool OnlyAliveChampions { get; set; } = true;

		#region User Code

		#endregion
		#region FastAccess
		#region Members
		/// <summary>
		/// At level 0, tokens 1 and 2 address playerFaction and OnlyAliveChampions and other tokens
		/// throw. Deeper levels go to the base class one level down, and unboxing
		/// OnlyAliveChampions needs a boxed bool.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level == 0)
			{
				switch (token)
				{
				    case 1:
					    playerFaction = ((FactionComponent)value);
					break;
				    case 2:
					    OnlyAliveChampions = ((Boolean)value);
					break;
				    default:
			            throw new FastAccessException(token);
				}
			}
			else
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
		}
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level == 0)
			{
				switch (token)
				{
				    case 1:
					    return playerFaction;
				    case 2:
					    return OnlyAliveChampions;
				    default:
			            throw new FastAccessException(token);
				}
			}
			return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
		}
		#endregion
		#region TokensMap
		protected new static int __Game_DLL_Game_VictoryAnimationComponent(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			// The map is built once under a lock. A hit returns token | (level << 24); for
			// example, OnlyAliveChampions at level 1 gives 2 | 16777216 = 16777218. A miss moves
			// on to MenuCharacterAnimationComponent's lookup at level + 1.
			if (__FastAccessMap == null) lock (typeof(VictoryAnimationComponent)) if (__FastAccessMap == null) __FastAccessMap = new Dictionary<FastTokenKey, int>(2)
			{
				{new FastTokenKey("[Game.dll]Game.VictoryAnimationComponent", "playerFaction"), 1},
				{new FastTokenKey("[Game.dll]Game.VictoryAnimationComponent", "OnlyAliveChampions"), 2}
			};
			int token;
			return __FastAccessMap.TryGetValue(fastTokenKey, out token)
				? token | (level << 24) 
				: MenuCharacterAnimationComponent.irg(fastTokenKey, level + 1);
		}
		private static Dictionary<FastTokenKey, int> __FastAccessMap = null;
		#endregion
		#endregion

    }
}
