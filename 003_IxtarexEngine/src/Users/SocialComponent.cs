namespace Ixtarex.Engine
{
	/// <summary>
	/// A player's friends and social requests: the user component the social manager makes for
	/// each player.
	/// </summary>
	public class SocialComponent : SocialBaseComponent
	{
	}
}
