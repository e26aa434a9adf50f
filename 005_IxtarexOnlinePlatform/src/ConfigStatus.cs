namespace Ixtarex.OnlinePlatform.Configuration
{
	/// <summary>
	/// What the environment switcher says of this client: fine, in maintenance, or to update.
	/// </summary>
	public enum ConfigStatus
	{
		Ok,
		Maintenance,
		MaintenanceBlock,
		EveMaintenance,
		OptionalUpdate,
		BestPracticeUpdate,
		MandatoryUpdate,
		EveMandatoryUpdate,
		VeEMandatoryUpdate
	}
}
