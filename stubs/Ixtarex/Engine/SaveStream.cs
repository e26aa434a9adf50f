// Stand-in for the engine runtime's save files on the device: files of the save directory
// (Save/ beside the program unless set).
using System;
using System.IO;

namespace Ixtarex.Engine
{
	public static class SaveStream
	{
		public static string SaveDirectory { get; set; } = Path.Combine(AppContext.BaseDirectory, "Save");

		static string PathOf(string name) => Path.Combine(SaveDirectory, name);

		public static bool Exists(string name) => File.Exists(PathOf(name));

		public static string ReadAllText(string name) => File.ReadAllText(PathOf(name));

		public static StreamWriter OpenWrite(string name)
		{
			Directory.CreateDirectory(SaveDirectory);
			return new StreamWriter(PathOf(name), false);
		}
	}
}
