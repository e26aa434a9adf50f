/*
 * Describes one material a fusion needs: a hero at a shown star and level, with zero-based views
 * of both.
 */
using System;

// ReSharper disable InconsistentNaming

namespace Game
{
    public class FusionMaterialData
    {
        public string HeroId { get; private set; }
        public int DisplayStar { get; private set; }
        public int DisplayLevel { get; private set; }
        /// <summary>
        /// Getters clamp at 0 and private setters clamp at 1: DisplayStar 3 gives 2, DisplayStar 0
        /// gives 0, and setting -5 stores DisplayStar 1.
        /// </summary>
        public int ZeroBasedStar {
            get { return Math.Max(0,DisplayStar-1); } 
            private set { DisplayStar = Math.Max(1, value + 1); }
        }

        public int ZeroBasedLevel {
            get { return Math.Max(0,DisplayLevel-1); } 
            private set { DisplayLevel = Math.Max(1, value + 1); }
        }

        public string CombinationRecipe { get; set; }
    }
}
