namespace Game
{
	public partial class ImmunityPreset
	{
		/// <summary>
		/// Run once the preset is read from its table; the presets' columns name no immunity beyond
		/// the preset itself, so there is nothing more to mark.
		/// </summary>
		public void CheckForSpecialImmunities()
		{
		}
	}
}
