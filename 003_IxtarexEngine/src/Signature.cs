namespace Ixtarex.Engine
{
	/// <summary>
	/// A store receipt signature the game accepts: the version it is for, its key and two checks.
	/// </summary>
	public class Signature
	{
		public Signature(string version, string key, ulong check1, ulong check2)
		{
			Version = version;
			Key = key;
			Check1 = check1;
			Check2 = check2;
		}

		public string Version { get; private set; }
		public string Key { get; private set; }
		public ulong Check1 { get; private set; }
		public ulong Check2 { get; private set; }
	}
}
