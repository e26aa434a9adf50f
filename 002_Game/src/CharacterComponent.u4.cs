namespace Game
{
	public partial class CharacterComponent
	{
		public ShieldComponent Shield => GetComponent<ShieldComponent>();

		public DamageEndureComponent DamageEndure => GetComponent<DamageEndureComponent>();
	}
}
