/*
 * Lets callers ask whether a skill effect is still in progress.
 */
namespace Game
{
  internal interface ISkillEffect
  {
    bool EffectInProgress { get; }
  }
}
