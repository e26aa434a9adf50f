/*
 * Defines the contract for game character animators built on Morpheme. Subclasses report whether
 * they drive gameplay, expose a skill animator, and handle movement, interruption, revive and
 * death. PhantomMorphemeConversion is a half turn about the up axis. IsMorphemeTagActive lets
 * scripts query Morpheme tags.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Morpheme;
using Ixtarex.Sequences;
 
namespace Game
{
    public abstract class GameMorphemeAnimatorComponent : MorphemeCharacterAnimatorComponent
    {
        public static readonly Quaternion PhantomMorphemeConversion = Quaternion.FromAngleAxis(Angle.Pi, Vector3.Up);
 
        internal abstract bool IsGameplay { get; }
        internal abstract ISkillAnimator SkillAnimator { get; }
 
        internal abstract void UpdateMovement(Vector2 moveVector, float baseMoveSpeed, float buffedMoveSpeedModifier, float skillMoveSpeedModifier);
        public abstract void InterruptAnimation();
 
        internal abstract void OnRevive(bool forceRevive = false);
        internal abstract void OnDeath(Vector3 killingBlow, bool useRagdoll);
        /// <summary>
        /// Hurt and victory are optional hooks, and the base versions ignore their arguments.
        /// </summary>
        internal virtual void OnHurt(SkillDamageComponent skillDamage, Vector3 hitDirection) { }
        internal virtual void OnVictory() { }
 
        [Scriptable]
        public bool IsMorphemeTagActive(string tagName)
        {
            return Morpheme.IsTagActive(tagName);
        }
    }
}
