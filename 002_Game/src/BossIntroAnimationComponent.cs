/*
 * Shows a boss or hero character for an intro sequence and reports when it has finished. A play
 * call stores the descriptor and hero id, creates the character asynchronously, and either starts
 * its Morpheme spawn animation or leaves it disabled until PlaySpawnAnimation is called. When the
 * animation emits its "spawn_done" track, StopBossIntro destroys the character and raises
 * BossIntroFinishedEvent. A non-empty heroID marks an intro in progress, and the three fields are
 * shared by all these calls.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;


namespace Game
{
    [Scriptable]
    class BossIntroAnimationComponent : MenuCharacterAnimationComponent
    {

        #region Event arg class

        /// <summary>
        /// Carries the wave descriptor of the finished intro, which is null for hero intros.
        /// </summary>
        [Scriptable]
        public event EventHandler<BossIntroFinishedEventArgs> BossIntroFinishedEvent;

        #endregion

        private WaveSpawnDescriptor spawnDescriptor;
        private string heroID;
        private GameObject bossGO;

        public class BossIntroFinishedEventArgs : EventArgs
        {
            public WaveSpawnDescriptor SpawnDescriptor { get; set; }
        }

        #region Public methods

        [Scriptable]
        public void PlayBossIntro(WaveSpawnDescriptor spawnDescriptor, int spawnAnimation, GameObject transform, bool delayAnimation, MethodBlock.EventOut done)
        {
            // Returns at once; done fires after the character exists and its animation was started
            // or deferred, not when the animation ends.
            PlayBossIntro(spawnDescriptor, spawnDescriptor.SpawnData.HeroId, spawnAnimation, transform, () => done?.Trigger(), delayAnimation, World.LevelCancellationToken).FireAndForgetTask();
        }

        [Scriptable]
        public void PlayHeroIntro(string heroID, int spawnAnimation, GameObject transform, bool delayAnimation, MethodBlock.EventOut done)
        {
            PlayBossIntro(null, heroID, spawnAnimation, transform, () => done?.Trigger(), delayAnimation, World.LevelCancellationToken).FireAndForgetTask();
        }

        [Scriptable]
        public void StopBossIntro()
        {
            // heroID is cleared straight away so repeated calls return early, while the cleanup is
            // posted to the world context and runs later.
            if (string.IsNullOrEmpty(heroID))
                return;
            heroID = null;
            World.Context.Post(x =>
            {
                if (bossGO != null)
                {
                    bossGO.GetComponent<CharacterAnimatorComponent>().Morpheme.OnDiscreteEvent -= OnDiscreteMorphemeEvent;
                    bossGO.Destroy();
                    bossGO = null;
                }
                BossIntroFinishedEvent?.Invoke(this, new BossIntroFinishedEventArgs { SpawnDescriptor = spawnDescriptor });
                spawnDescriptor = null;
                heroID = null;
            }, null);
        }

        [Scriptable]
        public void PlaySpawnAnimation(int spawnAnimation)
        {
            if (string.IsNullOrEmpty(heroID) || bossGO == null)
            {
                return;
            }

            bossGO.Enabled = true;

            var animator = bossGO.GetComponent<CharacterAnimatorComponent>();
            // The animation is skipped for index -1, a cancelled spawn or an animator without
            // Morpheme. The character is then just shown with no spawn_done listener attached, so
            // the intro ends only through an explicit StopBossIntro.
            if (spawnAnimation != -1 && (spawnDescriptor == null || !spawnDescriptor.SpawnAnimationCancelled) && animator != null && animator.UseMorpheme)
            {
                animator.CharacterStateIndex = MorphemeCharacterState.Spawn;
                animator?.SetFloat(MorphemeID.SpawnIndex, spawnAnimation);
                animator.SendMorphemeMessage(MorphemeMessage.Spawn);
                animator.Morpheme.OnDiscreteEvent += OnDiscreteMorphemeEvent;
            }
        }

        #endregion

        #region Private methods
        async Task PlayBossIntro(WaveSpawnDescriptor spawnDescriptor, string heroID, int spawnAnimation, GameObject transform, Action done, bool delayAnimation, CancellationToken ct)
        {
            this.spawnDescriptor = spawnDescriptor;

            this.heroID = heroID;
            bossGO = await CreateCharacter(heroID, transform, ct);
            // A cancelled level token stops here, before scaling or done, with the created
            // character already stored in bossGO.
            ct.ThrowIfCancellationRequested();
            // Hero intros have no descriptor and keep a scale factor of 1.
            bossGO.LocalScale *= spawnDescriptor?.SpawnData.Scale ?? 1f;
            if (delayAnimation)
			{
                bossGO.Enabled = false;
            }
			else
			{
                PlaySpawnAnimation(spawnAnimation);
            }

            done?.Invoke();
        }

        private void OnDiscreteMorphemeEvent(object sender, MorphemeEventArgs e)
        {
            switch (e.TrackName)
            {
                case "spawn_done":
                    StopBossIntro();
                    break;

            }
        }

        #endregion
    }
}
