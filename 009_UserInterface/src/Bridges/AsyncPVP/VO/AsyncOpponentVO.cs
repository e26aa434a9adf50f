/*
 * Builds a UI view of an arena opponent from the profile's ArenaOpponent data: identity, level,
 * score, avatar, defeat and attempt flags, and the defense loadout as ChampionVO entries. The
 * fields are filled only when the data, its ArenaOpponentInfo and the RootManager instance all
 * exist; otherwise the object keeps its defaults and an empty Loadout. BattleRating is the sum of
 * the ratings of the loadout champions.
 */
using Game;
using UserInterface.Config;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Bridges.AsyncPVP.VO
{
    using Ixtarex.Engine;
    using Managers;
    using System.Collections.Generic;

    public class AsyncOpponentVO : VariableObject
    {
        public string UniqueID { get; set; }

        public string AvatarPath { get; set; }

        public string FakeAvatarPath { get; set; }

        public string PlayerName { get; set; }

        public int Level { get; set; }

        public int Rank { get; set; }

        public int Score { get; set; }

        public bool IsDefeated { get; set; }

        public bool IsAttemptMaxed { get; set; }

        public int BattleRating { get; set; }

        public int ExpectedScore { get; set; }

        public Game.ArenaTableComponent.LeagueInfo League { get; set; }

        public int LeaderIndex { get; set; }

        public List<ChampionVO> Loadout { get; set; } = new List<ChampionVO>();
        
        public AsyncOpponentVO(Game.PlayerProfileComponent.ArenaOpponent data = null) : base()
        {
            // Accumulates each defender's rating, and stays 0 when the defense list is empty.
            int battleRateTotal = 0;
            if (data != null && data.ArenaOpponentInfo != null)
            {
              RootManager rootManager = RootManager.RootInstance;
              if (rootManager != null)
                {
                    GameDatabase gameDatabase = rootManager.Stage.World.GetGameDatabase();
                    // Strips the heroPortraits/ prefix and the .png suffix from the avatar path to
                    // get a hero id for lookup, so heroPortraits/abc.png gives abc.
                    HeroData defender = gameDatabase.GetHeroData(data.ArenaOpponentInfo.Avatar?.Replace("heroPortraits/", "").Replace(".png", ""));
                    this.UniqueID = data.FedId;
                    this.Level = data.ArenaOpponentInfo.Level;
                    if (defender != null && defender.Saga != Saga.None)
                    {
                        // When the hero belongs to a saga, the lowercase saga name is removed from
                        // the avatar path.
                        this.AvatarPath = data.ArenaOpponentInfo.Avatar?.Replace(defender.Saga.ToString().ToLower(), "");
                    }
                    else
                    {
                        this.AvatarPath = data.ArenaOpponentInfo.Avatar;
                    }
                    this.PlayerName = data.ArenaOpponentInfo.PlayerName;
                    this.Score = data.ArenaOpponentInfo.Score;
                  // Names shorter than two characters become GUEST, so Substring(0, 2) below
                  // cannot throw.
                  if (string.IsNullOrEmpty(this.PlayerName) || this.PlayerName.Length < 2)
                  {
                    this.PlayerName = "GUEST";
                  }
                    char[] tmpArr = this.PlayerName.Substring(0, 2).ToCharArray();
                    // Picks a repeatable placeholder portrait. Guests are indexed by Score and
                    // everyone else by the sum of the first two character codes, both modulo
                    // Length − 1. For example, with 11 ids a name starting with Ab gives (65 + 98)
                    // % 10 = 3.
                    this.FakeAvatarPath = this.PlayerName.ToLower() == "guest" ?
                      "heroPortraits/" + DataConstants.FAKE_HERO_IDS[this.Score % (DataConstants.FAKE_HERO_IDS.Length - 1)] + ".png" :
                      "heroPortraits/" + DataConstants.FAKE_HERO_IDS[(tmpArr[0] + tmpArr[1]) % (DataConstants.FAKE_HERO_IDS.Length - 1)] + ".png";
                    this.IsDefeated = data.IsDefeated;
                    this.IsAttemptMaxed = data.IsAttemptMaxed;
                    this.LeaderIndex = data.ArenaOpponentInfo.DefenseLeaderTraitIdx;
                    foreach (LoadoutDataSimplified loadoutData in data.ArenaOpponentInfo.HeroesDefenseList)
                    {
                        // Tier is lowered by one both for MakeHeroDef and for the Star shown
                        // below.
                        HeroDef heroDef = gameDatabase.MakeHeroDef(loadoutData.ChampionID, loadoutData.Tier - 1, loadoutData.Level);
                    
                        defender = gameDatabase.GetHeroData(loadoutData.ChampionID);
                        ChampionVO heroVo = new ChampionVO(defender, heroDef, rootManager);
                        heroVo.Star = loadoutData.Tier - 1;
                        heroVo.Level = loadoutData.Level;
                        // A rating sent with the loadout takes precedence; otherwise the rating is
                        // computed from the hero definition.
                        heroVo.BattleRating = loadoutData.HasBattleRate() ? loadoutData.BR :
                          rootManager.Stage.World.GetGlobalComponent<MetaComponent>().GetChampionBattleRating(heroDef);
                        battleRateTotal += heroVo.BattleRating;
                        this.Loadout.Add(heroVo);
                    }

                    this.BattleRating = battleRateTotal;
                }
            }
        }
    }
}
