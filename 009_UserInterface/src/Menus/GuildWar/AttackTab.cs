/*
 * Names the two tabs of the guild war attack view.
 */
namespace UserInterface.Menus.GuildWar
{
	public enum AttackTab
	{
		Attack,
		Log
	}
}
