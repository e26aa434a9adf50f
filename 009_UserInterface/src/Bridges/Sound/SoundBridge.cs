/*
 * Routes UI audio requests to the world's audio component and keeps the emitters it creates in
 * three label-keyed dictionaries: music and general sounds, looped effects, and voice-over. Music
 * works as a stack of labels. PlayMusic pauses whatever is on top before playing a new label, and
 * StopMusic disposes a label's emitter, drops it from the stack and by default resumes the new
 * top. Mixer snapshots are kept in a second list so Destroy can pop them in reverse push order.
 * Loading music and reverb overrides pass straight through to the HUD component and the world
 * audio. Destroy stops and disposes every held emitter and empties all collections.
 */
using Game;
using UserInterface.Managers;
using Ixtarex.Engine;
using System.Collections.Generic;

namespace UserInterface.Bridges.Sound
{
    public class SoundBridge : Bridge
    {
        #region Fields

        //General sound
        /// <summary>
        /// Dictionary that holds the non-looped sound emitters created/played by this class
        /// </summary>
        public Dictionary<string, SoundEmitter> SoundEmitters { get; set; }
        /// <summary>
        /// Dictionary that holds the looped sound emitters created/played by this class
        /// </summary>
        public Dictionary<string, SoundEmitter> LoopedEmitters { get; set; }
        /// <summary>
        /// Dictionary that holds the VO emitters created/played by this class
        /// </summary>
        public Dictionary<string, SoundEmitter> VOEmitters { get; set; }
        /// <summary>
        /// manage Music enmitter
        /// </summary>
        public List<string> MusicStack { get; set; }
        /// <summary>
        /// Presets pushed through PushSnapshot, in push order and without duplicates; Destroy pops
        /// them last-first.
        /// </summary>
        public List<string> SnapshotStack { get; set; }

        /// <summary>
        /// Label for Loading Music
        /// </summary>
        public string LoadingMusicLabel { get; private set; }

        #endregion

        #region Global Values

        private AudioComponent SoundComponent
        {
            get { return Stage.World.Audio; } // World is shared accross scenes
        }

        /// <summary>
        /// The music emitter last started by PlayMusic or resumed by ResumeMusic, and the one
        /// SetMusicState acts on.
        /// </summary>
        private SoundEmitter currentEmitter;

        private GameObject EmitterGameObject
        {
            // The level scene's "UI" object; a scene without one gets a blank one where the UI's
            // sounds play.
            get { return Stage.World.SceneComponents.GetChildByName("UI", false) ?? Stage.World.SceneComponents.AddGameObject("UI"); }
        }

        #endregion

        public SoundBridge(RootManager root) : base(root)
        {
            SoundEmitters = new Dictionary<string, SoundEmitter>();
            LoopedEmitters = new Dictionary<string, SoundEmitter>();
            VOEmitters = new Dictionary<string, SoundEmitter>();
            MusicStack = new List<string>();
            SnapshotStack = new List<string>();
        }

        #region Methods

        /// <summary>
        /// Null-conditional calls let Destroy get past null entries, which PlayLoopedSFX and PlayVO
        /// store when CreateEmitter returns null.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();

            // LoopedEmitters and VOEmitters are stopped and cleared here, as well as SoundEmitters.
            foreach (SoundEmitter item in LoopedEmitters.Values)
            {
                item?.Stop();
                item?.Dispose();
            }

            LoopedEmitters.Clear();
            StopVOSFX();

            foreach (SoundEmitter item in SoundEmitters.Values)
            {
                // stop if actually playing music
                item?.Stop();
                item?.Dispose();
            }

            // Walks backwards so the most recently pushed snapshot is popped first, undoing pushes
            // in reverse order.
            for (int i = SnapshotStack.Count - 1; i >= 0; i--)
            {
                VoxManager.PopGroupSnapshot(SnapshotStack[i]);
            }

            SnapshotStack.Clear();
            SoundEmitters.Clear();
            MusicStack.Clear();
        }

        /// <summary>
        /// Adds a new emitter
        /// </summary>
        /// <param name="label"></param>
        /// <returns></returns>
        private SoundEmitter RegisterEmitter(string label)
        {
            // An existing entry is returned as is. A new emitter is stored only when it is
            // non-null and valid, so an invalid one still reaches the caller but is never kept.
            if (SoundEmitters.ContainsKey(label))
                return GetEmitter(label);

            SoundEmitter newEmitter = SoundComponent.CreateEmitter(label);
            if (newEmitter != null && newEmitter.IsValid())
            {
                SoundEmitters.Add(label, newEmitter);
            }

            return newEmitter;
        }

        /// <summary>
        /// Labels not in SoundEmitters are ignored; otherwise the emitter is disposed before its
        /// entry is removed.
        /// </summary>
        private void UnregisterEmitter(string label)
        {
            if (!SoundEmitters.ContainsKey(label))
                return;

            // The key was just checked, so GetEmitter finds the stored entry here and creates
            // nothing.
            var emitter = GetEmitter(label);
            emitter.Dispose();

            SoundEmitters.Remove(label);
        }

        /// <summary>
        /// Gets the specified sound emitter
        /// </summary>
        /// <returns></returns>
        private SoundEmitter GetEmitter(string label)
        {
            // A miss falls back to RegisterEmitter, so looking up an unknown label creates an
            // emitter as a side effect. For example, StopMusic("x") on a never-played label
            // creates an emitter for "x", and UnregisterEmitter then disposes it.
            SoundEmitter emitter;

            if (!SoundEmitters.TryGetValue(label, out emitter))
            {
                emitter = RegisterEmitter(label);
            }

            return emitter;
        }

        public void PlayLoadingMusic(string label)
        {
            // Repeating the current label does nothing. StopLoadingMusic clears the label, so a
            // later call with that same label plays again.
            if (LoadingMusicLabel != label)
            {
                LoadingMusicLabel = label;
                // Without a HudComponent only the label is recorded.
                Stage.World.GetGlobalComponent<HudComponent>()?.PlayLoadingMusic(label);
            }
        }

        public void StopLoadingMusic()
        {
            LoadingMusicLabel = null;
            Stage.World.GetGlobalComponent<HudComponent>()?.StopLoadingMusic();
        }

        public void PauseLoadingMusic()
        {
            Stage.World.GetGlobalComponent<HudComponent>()?.PauseLoadingMusic();
        }

        public void ResumeLoadingMusic()
        {
            Stage.World.GetGlobalComponent<HudComponent>()?.ResumeLoadingMusic();
        }

        /// <summary>
        /// Plays music, pausing the music currently on top of the stack
        /// </summary>
        /// <param name="label"></param>
        public void PlayMusic(string label)
        {
            // If the requested label is already valid and playing, the call returns without
            // pausing anything. Otherwise the current top of the stack is paused with the default
            // fade.
            if (MusicStack.Count > 0)
            {
                if (SoundEmitters.ContainsKey(label))
                {
                    if (SoundEmitters[label].IsValid() && SoundEmitters[label].IsPlaying())
                        return;
                }

                PauseMusic();
            }

            currentEmitter = RegisterEmitter(label);

            Stage.Component.Log?.DebugWhen(currentEmitter == null, "SoundBridge::PlayMusic null emitter for " + label);
            // On a null emitter the label stays off the stack, although the previous top has
            // already been paused.
            if (currentEmitter == null)
                return;

            currentEmitter.Play();

            // An existing label keeps its position. With stack [A, B] and A paused, PlayMusic("A")
            // pauses B and plays A, and the stack stays [A, B], so B remains the top that
            // PauseMusic and ResumeMusic act on.
            if (!MusicStack.Contains(label))
                MusicStack.Add(label);
        }

        /// <summary>
        /// Any label can be stopped, not only the top. With stack [A, B], StopMusic("A") removes A,
        /// and ResumeMusic(1f) then resumes B, which is still last.
        /// </summary>
        public void StopMusic(string label, bool resumeLast = true)
        {
            SoundEmitter emitter = GetEmitter(label);
            if (emitter != null && emitter.IsValid() && emitter.IsPlaying())
            {
                emitter.Stop();
            }

            UnregisterEmitter(label);
            MusicStack.Remove(label);

            if (resumeLast)
                ResumeMusic(1f);
        }

        public void SetMusicState(string state)
        {
            // Does nothing until PlayMusic or ResumeMusic has set an emitter.
            if (currentEmitter != null)
                currentEmitter.SetVXNState(state);
        }

        public void PauseMusic(float fade = -1)
        {
            // Only the top label is paused, and only if it is currently playing; the fade value is
            // handed to Pause unchanged.
            if (MusicStack.Count > 0)
            {
                SoundEmitter emitter = GetEmitter(MusicStack[MusicStack.Count - 1]);
                if (emitter != null && emitter.IsValid() && emitter.IsPlaying())
                {
                    emitter.Pause(fade);
                }
            }
        }

        public void ResumeMusic(float fade = -1)
        {
            if (MusicStack.Count > 0)
            {
                // Unlike PauseMusic, there is no IsPlaying check. Updating currentEmitter makes
                // SetMusicState target the resumed track.
                SoundEmitter emitter = GetEmitter(MusicStack[MusicStack.Count - 1]);
                // Resume runs only if the emitter is valid and not null.
                if (emitter != null && emitter.IsValid())
                {
                    emitter.Resume(fade);
                    currentEmitter = emitter;
                }
            }
        }

        public void PlaySFX(string label)
        {
            // Plays at the UI object's world position without keeping an emitter, so this class
            // has no way to stop it later.
            Stage?.World.Audio.PlaySound(label, EmitterGameObject.WorldPosition);
        }

        /// <summary>
        /// Looped "FX" used by the UI, kept until stopped with StopLoopedSFX
        /// </summary>
        /// <param name="label"></param>
        public SoundEmitter PlayLoopedSFX(string label, bool disposeOnStop = false)
        {
            SoundEmitter emitter;
            // A stored emitter is reused and Play is called on it again. A null returned by
            // CreateEmitter is stored too, so later calls for that label get null until
            // StopLoopedSFX removes the entry.
            if (LoopedEmitters.ContainsKey(label))
            {
                emitter = LoopedEmitters[label];
            }
            else
            {
                emitter = Stage.World.Audio.CreateEmitter(label, disposeOnStop);
                LoopedEmitters.Add(label, emitter);
            }
            emitter?.Play();

            return emitter;
        }

        public bool StopLoopedSFX(string label)
        {
            // Returns true whenever the label had an entry, even a null one.
            if (LoopedEmitters.ContainsKey(label))
            {
                LoopedEmitters[label]?.Stop();
                LoopedEmitters[label]?.Dispose();
                LoopedEmitters.Remove(label);
                return true;
            }
            return false;
        }



        public SoundEmitter PlayVO(string label, bool disposeOnStop = false)
        {
            SoundEmitter emitter;
            // A null entry falls through to the else branch, which replaces it.
            if (VOEmitters.ContainsKey(label) && VOEmitters[label] != null)
            {
                emitter = VOEmitters[label];
            }
            else
            {
                emitter = Stage.World.Audio.CreateEmitter(label);
                VOEmitters[label] = emitter;
            }
            emitter?.Play();

            return emitter;
        }

        public bool StopVOSFX(string label)
        {
            // Returns true whenever the label had an entry, even a null one.
            if (VOEmitters.ContainsKey(label))
            {
                VOEmitters[label]?.Stop();
                VOEmitters[label]?.Dispose();
                VOEmitters.Remove(label);
                return true;
            }
            return false;
        }

        public void StopVOSFX()
        {
            // Stops and disposes every voice-over emitter before clearing the dictionary; Destroy
            // uses this.
            foreach (var item in VOEmitters)
            {
                item.Value?.Stop();
                item.Value?.Dispose();
            }

            VOEmitters.Clear();
        }

        public void PushSnapshot(string preset)
        {
            // Duplicates are ignored, so each preset reaches VoxManager at most once until it is
            // popped.
            if (SnapshotStack.Contains(preset))
                return;

            SnapshotStack.Add(preset);
            VoxManager.PushGroupSnapshot(preset);
        }

        public void PopSnapshot(string preset)
        {
            // A preset can be popped out of push order. Unknown presets are ignored, so VoxManager
            // never sees an unmatched pop.
            if (!SnapshotStack.Contains(preset))
                return;

            SnapshotStack.Remove(preset);
            VoxManager.PopGroupSnapshot(preset);
        }

        public void OverrideReverb(string preset)
        {
            Stage.World.Audio.OverrideReverb(preset);
        }

        public void RemoveReverbOverride()
        {
            Stage.World.Audio.RemoveReverbOverride();
        }
        #endregion
    }
}
