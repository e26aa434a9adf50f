/*
 * Extends the arena opponent view with revenge match details. The base constructor first fills the
 * name, avatar and defense Loadout from the same data. This class then adds the revenge id, guild
 * alias, result, match age and the attacking champions in AttackLoadout. With no data or no
 * RootManager instance, only the base values are set.
 */
using System;
using System.Collections.Generic;
using Game;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Managers;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Bridges.AsyncPVP.VO
{
  public class RevengeOpponentVO : AsyncOpponentVO
  {
    public int RevengeId { get; set; }

    public bool IsWon { get; set; }

    public string GuildAlias { get; set; }

    public DateTime MatchTime { get; set; }

    public int MatchScore { get; set; }

    public TimeSpan MatchTimeSpan { get; set; }

    public Game.PlayerProfileComponent.RevengeStatus Status { get; set; }

    public List<ChampionVO> AttackLoadout { get; set; } = new List<ChampionVO>();

    public RevengeOpponentVO(Game.PlayerProfileComponent.ArenaRevengeOpponent data = null) : base(data)
    {
      if (data == null)
      {
        return;
      }
      RootManager rootManager = RootManager.RootInstance;
      if (rootManager == null)
      {
        return;
      }
      RevengeId = data.RevengeId;
      GuildAlias = data.ClanAlias;
      // The score is stored as a magnitude, so negative revenge points display as positive.
      MatchScore = Math.Abs(data.RevengePoints);
      MatchTime = data.RevengeDate;
      // The match age is measured against server time, not the device clock.
      MatchTimeSpan = rootManager.Profile.GetServerTime() - this.MatchTime;
      IsWon = data.IsDefeated;
      Status = data.GetStatus();
      LeaderIndex = data.AttackLeaderTraitIdx;
      foreach (LoadoutDataSimplified loadoutData in data.HeroesAttackList)
      {
        if (loadoutData == null)
        {
          continue;
        }

        GameDatabase gameDatabase = rootManager.Stage.World.GetGameDatabase();
        // Tier is lowered by one and clamped at zero, so a Tier of 0 still yields star 0.
        Game.HeroDef heroDef = gameDatabase.MakeHeroDef(loadoutData.ChampionID, Math.Max(0, loadoutData.Tier - 1), loadoutData.Level);
        ChampionVO heroVo = new ChampionVO(gameDatabase.GetHeroData(loadoutData.ChampionID), heroDef, rootManager);
        // Star is taken from the built definition, so it includes that clamp.
        heroVo.Star = heroDef.Star;
        heroVo.Level = loadoutData.Level;
        heroVo.BattleRating = rootManager.Stage.World.GetGlobalComponent<Game.MetaComponent>().GetChampionBattleRating(heroDef);
        AttackLoadout.Add(heroVo);
      }
    }
  }
}
