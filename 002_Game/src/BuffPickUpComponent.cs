/*
 * Pickup that gives the champion who collects it a buff chosen by id from the game database. The
 * editor offers the ids of non-internal buffs, and the matching BuffData is looked up at start and
 * again when the id changes after start, so ActivateEffect only reads cached data. An optional
 * duration in seconds goes to the buff system.
 */
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Game
{
    [Component("MOBA/PickUps/Buff")]
    internal class BuffPickUpComponent : PickUpComponent
    {
        /// <summary>
        /// Stays null until OnStart, and also when the lookup finds nothing, in which case
        /// collecting the pickup does nothing.
        /// </summary>
        BuffData buffData = null;
        private string buffID = "";
        Time? buffDuration = null;

        GameDatabase gameDatabase;

        private System.Collections.Generic.Dictionary<string, string> BuffID_Values
        {
            get
            {
                var buffValues = new System.Collections.Generic.Dictionary<string, string>();

                // The "(None)" entry maps to an empty id, which lets the editor clear the choice.
                buffValues["(None)"] = "";
                foreach (var x in gameDatabase.Buffs.Where(x => !x.Internal))
                {
                    buffValues.Add(x.Id, x.Id);
                }
                return buffValues;
            }
        }

        [Choice("BuffID_Values")]
        public string BuffID
        {
            get => buffID;
            set
            {
                if (buffID != value)
                {
                    buffID = value;
                    // Before start only the id is stored; OnStart does the lookup.
                    if (IsStarted)
                        buffData = gameDatabase.GetBuffData(buffID);
                }
            }
        }

        public float BuffDurationInSeconds
        {
            get
            {
                // -1 reports that no duration is set; setting any negative value clears it, while
                // 0 stores a zero duration.
                if (!buffDuration.HasValue)
                    return -1.0f;

                return buffDuration.Value.Seconds;
            }
            set
            {
                if (value >= 0)
                    buffDuration = Time.FromSeconds(value);
                else
                    buffDuration = null;
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            gameDatabase = World.GetGlobalComponent<GameDatabase>();
        }

        public override void OnStart()
        {
            base.OnStart();
            buffData = gameDatabase.GetBuffData(buffID);
        }

        protected override void ActivateEffect(CharacterComponent champion)
        {
            if (buffData != null)
            {
                // The pickup object is passed as the attacker, and a null duration is passed
                // through unchanged.
                champion.Buff.AddBuff(buffData, duration: buffDuration, attacker: GameObject);
            }
        }
    }
}
