namespace Ixtarex.Engine
{
	/// <summary>
	/// The game's store setup handed to the device's store: its data file and the two seeds.
	/// </summary>
	public class IAPGameObject
	{
		public IAPGameObject(string data, string seed1, string seed2)
		{
			Data = data;
			Seed1 = seed1;
			Seed2 = seed2;
		}

		public string Data { get; private set; }
		public string Seed1 { get; private set; }
		public string Seed2 { get; private set; }
	}
}
