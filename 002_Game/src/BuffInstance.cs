/*
 * Records one application of a buff: its start time, optional duration, the object that applied it
 * and an optional callback for its removal. When the applier has a CharacterComponent, the
 * constructor also takes a snapshot of that character's pre-combat stats. RemainingTime starts
 * equal to Duration, and unlike the other properties it can be set from outside.
 */
using System;

using Ixtarex.Engine;
using Ixtarex.Util;

using GameTime = Ixtarex.Engine.Time;

namespace Game
{
    /// <summary>
    /// Holds info on a specific buff instance being applied.
    /// </summary>
    public class BuffInstance
    {
        [SerializeIgnore]
        internal BuffInstanceRemovalDelegate OnRemove { get; private set; }

        public GameTime Timestamp { get; private set; }
        public GameTime? Duration { get; private set; }
        public GameObject Affecter { get; private set; }
        public CharacterComponent AffecterCharacter { get; private set; }
        public Stats AffecterCharacterPreCombatStats { get; private set; }
        public EventHandler<DamageReceivedEventArgs> AffecterDeathMonitor;

        public GameTime? RemainingTime { get; set; }

        internal BuffInstance(GameTime timestamp, GameTime? duration = null, GameObject affecter = null, BuffInstanceRemovalDelegate onRemove = null)
        {
            this.Timestamp = timestamp;
            this.Duration = duration;
            this.Affecter = affecter;
            // When no affecter is given, or it has no CharacterComponent, both the character and
            // its stat snapshot stay null.
            this.AffecterCharacter = affecter != null ? affecter.GetComponent<CharacterComponent>() : null;
            // The stats are read once, here, so later changes to the affecter's stats do not
            // change this snapshot.
            this.AffecterCharacterPreCombatStats = AffecterCharacter != null ? AffecterCharacter.Stats.GetCalculatedStats(CalculatedStatLevel.PreCombat) : null;
            this.OnRemove = onRemove;

            this.RemainingTime = this.Duration;
        }

        private BuffInstance()
        {
        }

        public delegate void BuffInstanceRemovalDelegate(GameObject affectedObject, BuffData buffData);
    }
}
