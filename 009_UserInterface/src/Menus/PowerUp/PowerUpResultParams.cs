/*
 * Holds the outcome of a champion power-up: the champion before and after, extra stat changes,
 * skill upgrades and a result type. The three shorter constructors chain to the four-argument one,
 * and each sets the type to PowerUp.
 */
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.PowerUp
{
    public class PowerUpResultParams
    {
        public PowerUpResultType Type { get; set; }
        public ChampionVO OriginalChampion { get; set; }
        public ChampionVO PoweredUpChampion { get; set; }
        public List<PowerUpStat> AdditionalStats { get; set; } = new List<PowerUpStat>();
        /// <summary>
        /// This is a public field with no initializer, and no constructor sets it, so it stays null
        /// until a caller assigns it.
        /// </summary>
        public List<SkillVO> SkillUps;

        /// <summary>
        /// Both champions start as null; callers can fill them in afterwards through the public
        /// setters.
        /// </summary>
        public PowerUpResultParams()
            : this(null, null, null, PowerUpResultType.PowerUp)
        {

        }

        public PowerUpResultParams(ChampionVO championOriginal)
            : this(championOriginal, null, null, PowerUpResultType.PowerUp)
        {

        }

        public PowerUpResultParams(ChampionVO championOriginal, ChampionVO championPoweredUp)
            : this(championOriginal, championPoweredUp, null, PowerUpResultType.PowerUp)
        {
        }

        public PowerUpResultParams(ChampionVO championOriginal, ChampionVO championPoweredUp, List<PowerUpStat> additionalStats, PowerUpResultType type)
        {
            OriginalChampion = championOriginal;
            PoweredUpChampion = championPoweredUp;
            // Every constructor chains here, so this replaces the empty list from the initializer;
            // the shorter constructors pass null, which falls back to a new empty list.
            AdditionalStats = additionalStats ?? new List<PowerUpStat>();
            Type = type;
        }
    }
}
