/*
 * Plays menu sound effects for a character: it listens to the character animator's property
 * changes and plays every spawn sound when the animator enters the Spawn state. It can also
 * register an idle-break voice line per character family. The subscription is made in OnCreate and
 * removed in OnDestroy.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Collections;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    [Ixtarex.Engine.Component("Util/Menu Character SFX", false)]
    [Ixtarex.Engine.KeepInHeadlessMode(false)]
    internal class MenuCharacterSFXComponent : CharacterSFXComponent
    {
        private CharacterAnimatorComponent characterAnimator;

        [Sound]
        public List<string> SpawnAnimationSFXs { get; set; } = new List<string>();
        
        public string IdleBreakVO { get; set; } = "vo_{Family}_rt_idle_break";

        protected override FXContext Context => FXContext.Menu;

        protected override void OnCreate()
        {
            base.OnCreate();
            // Requires a CharacterAnimatorComponent on the same object, since the handler is
            // attached to it directly.
            characterAnimator = GetComponent<CharacterAnimatorComponent>();
            characterAnimator.PropertyChanged += CharacterAnimatorPropertyChanged;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            characterAnimator.PropertyChanged -= CharacterAnimatorPropertyChanged;
        }

        private void CharacterAnimatorPropertyChanged(Ixtarex.Engine.Component sender, string propertyName)
        {
            // Inactive components ignore animator changes, so no spawn sounds play while disabled.
            if (!Active)
            {
                return;
            }

            if (propertyName == nameof(characterAnimator.CharacterStateIndex) &&
                characterAnimator.CharacterStateIndex == MorphemeCharacterState.Spawn)
            {
                SpawnAnimationSFXs.ForEach(x => World.Audio?.PlaySound(x, GameObject));
            }
        }

        public void SetupIdlebreakVO(string family)
        {
            if (!string.IsNullOrEmpty(IdleBreakVO))
            {
                // With family "knight", the default template becomes "vo_knight_rt_idle_break".
                var IdleBreakVOWithFamily = IdleBreakVO.Replace("{Family}", family);
                // Adding only when no entry has that label keeps repeated calls from duplicating
                // the event; the lookup dictionary is rebuilt after each addition.
                if (SFXByEvents.FirstOrDefault(x => x.SoundLabel == IdleBreakVOWithFamily) == null)
                {
                    SFXByEvents.Add(new SFXByEvent() { EventName = "idlebreak_sfx", SoundLabel = IdleBreakVOWithFamily });
                    UpdateSFXByEventsDictionary();
                }
            }
        }
    }
}
