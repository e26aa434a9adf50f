namespace Game
{
	/// <summary>
	/// What the character sees (its vision in the fog of war).
	/// </summary>
	public partial class CharacterComponent
	{
		internal VisibilityProviderComponent VisibilityProvider => GetComponent<VisibilityProviderComponent>();
	}
}
