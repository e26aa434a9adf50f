/*
 * Links each listed achievement to buff add or remove events when play starts, and unlinks them
 * when it stops. For each achievement, a WaveComponent on its own game object is used if present;
 * otherwise the Buff of every character in a FactionComponent on that object is used. If neither
 * is present, nothing is attached. OnStop repeats the same branch choices as OnPostStart, so
 * handlers are removed from the same kind of sources they were added to.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Sequences;

namespace Game
{
    [Scriptable]
    [Ixtarex.Engine.Component("Gameplay/Achievements/AchievementGroup", false)]
    class AchievementManagerComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
    {

        /// <summary>
        /// Starts empty and is filled from outside. Each entry is dereferenced for its GameObject,
        /// so a null entry would throw during start or stop.
        /// </summary>
        public List<ActionAchievementComponent> Achievements { get; set; } = new List<ActionAchievementComponent>();

        public override void OnStart()
        {
            base.OnStart();

           

        }
        public override void OnPostStart()
        {
            base.OnPostStart();

            // Each achievement attaches only the one handler that matches its Event value, so an
            // OnAdd achievement never sees removals.
            this.Achievements.ForEach(a => {
                var wc = a.GameObject.GetComponent<WaveComponent>();
                if (wc != null)
                {
                    if (a.Event == ActionAchievementComponent.AchievementEventType.OnRemove)
                        wc.PawnRemovedBuffEvent += a.OnRemoveBuff;
                    if (a.Event == ActionAchievementComponent.AchievementEventType.OnAdd)
                        wc.PawnAddedBuffEvent += a.OnAddBuff;
                }
                else
                {
                    // Reached only when there is no WaveComponent; an object with both components
                    // uses the wave events alone.
                    var fc = a.GameObject.GetComponent<FactionComponent>();
                    if (fc != null)
                        foreach (CharacterComponent c in fc.CharactersInTheFaction) {
                            if (a.Event == ActionAchievementComponent.AchievementEventType.OnRemove)
                                c.Buff.OnBuffRemoved += a.OnRemoveBuff;
                            if (a.Event == ActionAchievementComponent.AchievementEventType.OnAdd)
                                c.Buff.OnBuffAdded += a.OnAddBuff;
                        }
                }
            });
        }

        public override void OnStop()
        {
            base.OnStop();

            // Removal looks up the components again, so the faction's character list is read again
            // at stop time.
            this.Achievements.ForEach(a => {
                var wc = a.GameObject.GetComponent<WaveComponent>();
                if (wc != null)
                {
                    if (a.Event == ActionAchievementComponent.AchievementEventType.OnRemove)
                        wc.PawnRemovedBuffEvent -= a.OnRemoveBuff;
                    if (a.Event == ActionAchievementComponent.AchievementEventType.OnAdd)
                        wc.PawnAddedBuffEvent -= a.OnAddBuff;
                }
                else
                {
                    var fc = a.GameObject.GetComponent<FactionComponent>();
                    if (fc != null)
                        foreach (CharacterComponent c in fc.CharactersInTheFaction) {
                            if (a.Event == ActionAchievementComponent.AchievementEventType.OnRemove)
                                c.Buff.OnBuffRemoved -= a.OnRemoveBuff;
                            if (a.Event == ActionAchievementComponent.AchievementEventType.OnAdd)
                                c.Buff.OnBuffAdded -= a.OnAddBuff;
                        }
                }
            });
        }
    }
}
