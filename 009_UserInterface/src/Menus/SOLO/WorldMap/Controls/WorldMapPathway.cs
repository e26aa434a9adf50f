/*
 * Supplies the zig-zag sequence of points for world map paths, looked up by scenario index with a
 * fallback to the first entry.
 */
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
    internal class WorldMapPathway
    {
        /// <summary>
        /// Fifteen points stepping 100 in X from -400 to 1000 while Y alternates between 0 and 400.
        /// </summary>
        private static Vector2[] pathway = new[] {
            new Vector2( -400, 0 ),
            new Vector2( -300, 400 ),
            new Vector2( -200, 0 ),
            new Vector2( -100, 400 ),
            new Vector2( 0, 0 ),
            new Vector2( 100, 400 ),
            new Vector2( 200, 0 ),
            new Vector2( 300, 400 ),
            new Vector2( 400, 0 ),
            new Vector2( 500, 400 ),
            new Vector2( 600, 0 ),
            new Vector2( 700, 400 ),
            new Vector2( 800, 0 ),
            new Vector2( 900, 400 ),
            new Vector2( 1000, 0 )
        };

        /// <summary>
        /// Eleven entries that all reference the same array, so indices 0 to 10 return one shared
        /// instance and a change to it shows for every scenario.
        /// </summary>
        private static List<Vector2[]> pathways = new List<Vector2[]> { pathway, pathway, pathway, pathway, pathway, pathway, pathway, pathway, pathway, pathway, pathway };

        public static Vector2[] GetPathway( int scenarioIndex )
        {
            var result = pathways.ElementAtOrDefault( scenarioIndex );
            // ElementAtOrDefault gives null for a negative index or one of 11 and above, which
            // then falls back to entry 0.
            if( result == null )
            {
                result = pathways.ElementAtOrDefault( 0 );
            }
            return result;
        }
    }
}
