/*
 * Sizes a skill's targeting marker from a named custom parameter on the skill's object, and shows
 * the marker only when that parameter exists.
 */
using Ixtarex.Engine;
using System.Linq;

namespace Game
{
    [Component("Skill/Custom Scale Skill Marker", false)]
    internal class CustomScaleSkillTargetingMarkerComponent : CustomSkillTargetingMarkerComponent
    {
        public string ScaleCustomParameterName { get; set; }

        public override void InitMarker(SkillComponent skill)
        {
            var param = skill.GameObject.Components.OfType<SkillCustomParametersComponent>().SelectMany(x => x.Parameters).FirstOrDefault(x => x.Key == ScaleCustomParameterName);
            if (param != null)
            {
                GameObject.Enabled = true;
                // Scales all three axes equally, so a value of 2 gives a scale of (2, 2, 2).
                GameObject.LocalScale = Vector3.One * param.GetParameterValue<float>(1.0f);
            }
        }
    }
}
