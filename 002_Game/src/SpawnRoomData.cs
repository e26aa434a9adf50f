namespace Game
{
	/// <summary>
	/// One row of the social hub's spawn rooms: how many heroes a room holds on a device level.
	/// </summary>
	public class SpawnRoomData
	{
		public TagLODComponent.DeviceLevel DeviceLevel { get; set; }

		public int HeroPerRoom { get; set; }
	}
}
