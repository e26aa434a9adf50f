namespace Game
{
	/// <summary>
	/// One row of the combat data's immunity presets, found by its name.
	/// </summary>
	public class ImmunityPreset
	{
		public string PresetName { get; set; }

		/// <summary>
		/// Run once the preset is read from its table; the presets' columns name no immunity beyond
		/// the preset itself, so there is nothing more to mark.
		/// </summary>
		public void CheckForSpecialImmunities()
		{
		}
	}
}
