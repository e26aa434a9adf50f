/*
 * Contract for playing a skill's animation and its recovery: callers ask whether a skill may
 * start, transition or finish, and get an event when a recovery animation ends.
 */
using System;
using Ixtarex.Sequences;

namespace Game
{
  internal interface ISkillAnimator
  {
    bool CanStartNewSkill { get; }
    bool InSkillRecoveryAnimation { get; }

    event EventHandler<RecoveryAnimationType> RecoveryAnimationEnded;

    bool IsSkillAnimationPlaying(SkillComponent skill);

    bool CanTransitionFromSkillAnimation(SkillComponent skill);

    void PlayCurrentSkillAnimation(SkillComponent skill);

    bool CanFinishAnimation(SkillComponent skill);

    void StartRecoveryAnimation(SkillComponent skill, bool canMoveWithoutInterrupting);
  }
}
