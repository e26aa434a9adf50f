using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The effect of a skill that zooms the camera (its sequence's Camera Zoom block calls it).
	/// </summary>
	[Component("Skills/Skill Camera Zoom", false)]
	public class SkillCameraZoomComponent : SkillEffectComponent
	{
	}
}
