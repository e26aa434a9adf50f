namespace Game
{
    /// <summary>
    /// Plain fields so the sync layer can copy them directly; inputs default to 127, read as the
    /// centre of a 0..255 byte range, so a fresh state means no movement rather than a full push in
    /// one direction.
    /// </summary>
    public class CharacterRemoteState
    {
        /// <summary>
        /// The character's position X - Synchronized on clients & server
        /// </summary>
        public short PositionX;
        
        /// <summary>
        /// The character's position Y - Synchronized on clients & server
        /// </summary>
        public short PositionY;

        /// <summary>
        /// The character's health ratio between zero and max health - Synchronized on clients & server
        /// </summary>
        public byte HealthRatio;
        
        /// <summary>
        /// The input vector representing the character move normalized direction - Synchronized on clients & server
        /// </summary>
        public byte MoveInputsX = 127;
        
        /// <summary>
        /// The input vector representing the character move normalized direction - Synchronized on clients & server
        /// </summary>
        public byte MoveInputsY = 127;
        
        /// <summary>
        /// The character's horizontal rotation - Synchronized on clients & server
        /// </summary>
        public short HorizontalRotation;

        /// <summary>
        /// Remote field read dirty flag array
        /// </summary>
        public bool[] RemoteStateFieldReadDirtyFlag = new bool[4];
    }
}
