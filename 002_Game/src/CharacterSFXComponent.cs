using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;

namespace Game
{   
    /// <summary>
    /// This component plays sfxs in reaction to morpheme events, this is so that the audio can readily time the exact right
    /// frame they're meant to be played after fully iterating through the whole animation.
    /// </summary>
    [Component("Util/Character SFX", false), KeepInHeadlessMode(false)]
    internal abstract class CharacterSFXComponent : CharacterFXComponent, ICharacterSFXComponent
    {
        // Defines the event name and the sound wich will be emited on that event
        public class SFXByEvent
        {
            public string EventName { get; set; }

            [Sound]
            public string SoundLabel { get; set; }

            public SoundEmitter emitter = null;
        }

        // When events play sfxs sequentially, we want to override the previous sfx to not actually have multiple ones playing at once.
        // Therefore we convert the SFXByEvents list into a dictionary so we can more easily modify them at runtime.
        Dictionary<string, List<SFXByEvent>> sfxByEvents = null;

        public List<SFXByEvent> SFXByEvents { get; set; } = new List<SFXByEvent>();

        public override void OnStart()
        {
            base.OnStart();
            UpdateSFXByEventsDictionary();
        }

        public override void OnStop()
        {
            base.OnStop();
            // Walks the list rather than the dictionary, since both hold the same SFXByEvent
            // instances.
            foreach (SFXByEvent info in SFXByEvents)
            {
                if (info.emitter != null)
                {
                    info.emitter.Stop();
                    info.emitter.Disposed -= SoundEmitterDisposed;
                    info.emitter = null;
                }
            }
        }

        protected override void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
        {
            // Deactivated components can still get events queued before OnDeactivate unsubscribed,
            // so they are dropped here.
            if (!Active)
                return;

            // Only the first emitter of each entry is replaced on a repeat event; the old one is
            // unhooked and stopped here.
            if (!string.IsNullOrEmpty(e.EventName) && sfxByEvents.TryGetValue(e.EventName, out var eventInfos))
            {
                foreach (var info in eventInfos)
                {
                    if (info.emitter != null)
                    {
                        info.emitter.Disposed -= SoundEmitterDisposed;
                        info.emitter.Stop();
                    }
                    // Audio may be absent, in which case the entry is left with no emitter.
                    info.emitter = World.Audio?.CreateEmitter(info.SoundLabel, GameObject.WorldPosition);
                    if (info.emitter != null)
                    {
                        info.emitter.Disposed += SoundEmitterDisposed;
                        info.emitter.Play();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the reference once the engine disposes the emitter, so OnStop and StopSFXForEvent
        /// don't touch a disposed emitter.
        /// </summary>
        void SoundEmitterDisposed(SoundEmitter obj)
        {
            SFXByEvent eventFound = SFXByEvents.FirstOrDefault(x => x.emitter == obj);
            if (eventFound != null)
            {
                eventFound.emitter.Disposed -= SoundEmitterDisposed;
                eventFound.emitter = null;
            }
        }

        /// <summary>
        /// Throws if called before OnStart has built the dictionary; a name with no entries does
        /// nothing.
        /// </summary>
        public void StopSFXForEvent(string eventName)
        {
            if (sfxByEvents.TryGetValue(eventName, out var eventInfos))
            {
                foreach (var info in eventInfos)
                {
                    info.emitter?.Stop();
                }
            }
        }

        protected void UpdateSFXByEventsDictionary()
        {
            // GroupBy keeps every entry sharing an event name in one list; a null EventName makes
            // ToDictionary throw, so each entry needs a name.
            sfxByEvents = SFXByEvents
                .GroupBy(x => x.EventName)
                .ToDictionary(x => x.Key, x => x.ToList());
        }
    }
}
