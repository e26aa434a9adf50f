/*
 * Base for targeting markers that set themselves up from a given skill.
 */
using Ixtarex.Engine;

namespace Game
{
    internal abstract class CustomSkillTargetingMarkerComponent : Component
    {
        public abstract void InitMarker(SkillComponent skill);
    }
}
