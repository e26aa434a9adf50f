using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's tables for the effects that read them (buffs, equations).
	/// </summary>
	public partial class SkillEffectComponent
	{
		protected GameDatabase gameDatabase => World.GetGameDatabase();
	}
}
