/*
 * Shows a hero or a visual effect at one slot of the social hub room, chosen by HeroID or
 * ObjectToSpawn, and swaps it for a podium object while a timed podium event runs. OnPostStart
 * loads row properties, finds the first active room and starts both spawns. OnCreate subscribes to
 * event-processing callbacks, which rerun the podium spawn, and OnDestroy unsubscribes. Every
 * spawn or unspawn goes through socialHUBRoom at SpawnPosition, and nonHeroObject keeps the effect
 * object so it can be destroyed later.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
    [Scriptable]
    internal partial class SocialHUBAdsKioskComponent : Components.Online.UserPropertyTableComponent
    {
        public string ObjectToSpawn { get; set; }

        public int SpawnPosition { get; set; }

        public string OutfitID { get; set; }

        public int OutfitLevel { get; set; }

        private SocialHUBRoomComponent socialHUBRoom;
        private GameDatabase gameDatabase;
        /// <summary>
        /// Set only for non-hero spawns; UnspawnObject destroys and clears it.
        /// </summary>
        GameObject nonHeroObject = null;

        private Dictionary<string, string> HeroID_Values
        {
            get
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                // The "(None)" entry maps to an empty string, which the HeroID setter treats as
                // clearing the object.
                dictionary.Add("(None)", "");
                if (gameDatabase != null)
                {
                    foreach (HeroData hero in gameDatabase.Heroes)
                    {
                        // Dictionary.Add throws if two heroes share an ID.
                        dictionary.Add(hero.HeroID, hero.HeroID);
                    }
                }
                return dictionary;
            }
        }

        [TemplateIgnore(true)]
        [Choice("HeroID_Values")]
        public string HeroID
        {
            get
            {
                if (!IsHero)
                {
                    return null;
                }
                return this.ObjectToSpawn;
            }
            set
            {
                // Setting the value already held does nothing, so no respawn happens.
                if (this.ObjectToSpawn != value)
                {
                    if (String.IsNullOrEmpty(value))
                    {
                        this.ObjectToSpawn = null;
                        this.IsHero = false;
                    }
                    else
                    {
                        this.ObjectToSpawn = value;
                        this.IsHero = true;
                    }

                    UnspawnObject();
                    // The old object is removed first, then the new spawn starts without being
                    // awaited.
                    SpawnObject().FireAndForgetTask();
                }
            }
        }

        /// <summary>
        /// Defaults to true, so ObjectToSpawn is treated as a hero ID unless set otherwise.
        /// </summary>
        public bool IsHero { get; set; } = true;

        public SocialHUBAdsKioskComponent() { DatabasePath = @"Design/SocialHUB.xlsx"; }

        protected override void OnCreate()
        {
            base.OnCreate();

            gameDatabase = World.GetGameDatabase();

            if (World.Authentication.Session != null)
                InitTLECallbacks(World.LevelCancellationToken).FireAndForgetTask();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Unsubscribes only when a session exists, matching the subscription made in OnCreate.
            if (World.Authentication?.Session != null)
            {
                GameTimeLimitedEventsComponent tleComp = World.CRM.GetUserComponent<GameTimeLimitedEventsComponent>();
                if (tleComp != null)
                    tleComp.OnEventsProcessed -= TimeLimitedEventsComponent_OnEventsProcessed;
            }
        }
        async Task InitTLECallbacks(CancellationToken ct)
        {
            try
            {
                GameTimeLimitedEventsComponent tleComp = await World.CRM.GetUserComponentAsync<GameTimeLimitedEventsComponent>(ct);
                // Checked after the await so a cancelled level never subscribes the handler.
                ct.ThrowIfCancellationRequested();

                if (tleComp != null)
                    tleComp.OnEventsProcessed += TimeLimitedEventsComponent_OnEventsProcessed;
            }
            catch (OperationCanceledException) { /* Swallow */}
        }

        private void TimeLimitedEventsComponent_OnEventsProcessed(object s, EventArgs a)
        {
            SpawnTLEObject().FireAndForgetTask();
        }

        public override void OnPostStart()
        {
            base.OnPostStart();

            // A null table passes null to ApplyPropertiesFromRow.
            ApplyPropertiesFromRow(table?.Rows[0]);

            socialHUBRoom = World.EnumerateActiveComponents<SocialHUBRoomComponent>().FirstOrDefault();
            if (socialHUBRoom != null)
            {
                // Both tasks run unawaited; the podium spawn may unspawn and replace what
                // SpawnObject shows.
                SpawnObject().FireAndForgetTask();
                SpawnTLEObject().FireAndForgetTask();
            }
        }
        async Task SpawnTLEObject()
        {
            PlayerProfileComponent ppc = await World.Profile.GetUserComponentAsync<PlayerProfileComponent>(World.LevelCancellationToken);
            // Takes the first podium event in progress, so the cast below never yields null.
            GameTimeLimitedEvent e = ppc?.GameTimeLimitedEvents.Where(x => GetTLEPodiumPredicate(x)).FirstOrDefault()?.Event;
            if (e != null)
            {
                TimeLimitedPodiumEvent podiumEvent = e as TimeLimitedPodiumEvent;
                foreach (var podiums in podiumEvent.Podiums)
                {
                    // For example, podium key 3 builds
                    // "/GameplayZone/Interactions/AdvertisingKiosk_03:SocialHUBAdsKiosk"; only the
                    // kiosk whose Path equals it acts, and the loop stops at that key.
                    if (string.Format("/GameplayZone/Interactions/AdvertisingKiosk_0{0}:SocialHUBAdsKiosk", podiums.Key) == this.Path)
                    {
                        SocialHUBMenuTriggerComponent sMTC = World.EnumerateActiveComponents<SocialHUBMenuTriggerComponent>().Where(x => x.Path == string.Format("/GameplayZone/Interactions/AdvertisingKiosk_0{0}:SocialHUBMenuTrigger", podiums.Key)).FirstOrDefault();
                        // Without a matching menu trigger the current object is left as it is.
                        if (sMTC != null)
                        {
                            UnspawnObject();
                            ObjectToSpawn = podiums.Value.ObjectToSpawn;
                            IsHero = podiums.Value.IsHero;
                            sMTC.MenuID = podiums.Value.MenuID;
                            await SpawnObject();
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Nothing spawns when ObjectToSpawn is null or empty; hero spawns are synchronous, while
        /// effect spawns are awaited so the returned object can be kept.
        /// </summary>
        async Task SpawnObject()
        {
            if (!String.IsNullOrEmpty(ObjectToSpawn))
            {
                if (this.IsHero)
                    socialHUBRoom.SpawnCharacterAt(this.SpawnPosition, this.ObjectToSpawn, null, this.OutfitID, this.OutfitLevel);
                else
                {
                    nonHeroObject = await socialHUBRoom.SpawnVFXAtPosition(this.SpawnPosition, this.ObjectToSpawn);
                }
            }
        }

        void UnspawnObject()
        {
            // socialHUBRoom is dereferenced directly, so this relies on OnPostStart having found a
            // room.
            socialHUBRoom.UnspawnCharacterAt(this.SpawnPosition);
            nonHeroObject?.Destroy();
            nonHeroObject = null;
        }

        bool GetTLEPodiumPredicate(GameTimeLimitedEventData x)
        {
            return x.Event.IsInProgress(World) && x.Event is TimeLimitedPodiumEvent;
        }
    }
}
