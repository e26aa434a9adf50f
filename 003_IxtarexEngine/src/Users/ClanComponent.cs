namespace Ixtarex.Engine
{
	/// <summary>
	/// A player's clan: the user component the clan manager makes for each player.
	/// </summary>
	public class ClanComponent : SocialBaseComponent
	{
	}
}
