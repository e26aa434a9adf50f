/*
 * Event arguments that carry a settable list of game objects spawned as characters.
 */
namespace Game
{
    using System.Collections.Generic;
    
    public class PlayerPartySpawnedEventArgs : System.EventArgs
    {
        public List<Ixtarex.Engine.GameObject> SpawnedCharacters { get; set; }
    }
}
