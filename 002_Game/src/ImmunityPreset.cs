namespace Game
{
	/// <summary>
	/// One row of the combat data's immunity presets, found by its name.
	/// </summary>
	public partial class ImmunityPreset
	{
		public string PresetName { get; set; }
	}
}
