// Stand-in for the engine runtime's file helpers: a JSON file of the application's data, read
// from the file system or the mounted archives.
using System.IO;
using System.Text;
using Ixtarex.Engine;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Util
{
	public static class FileUtils
	{
		public static JObject LoadJsonFromFile(string path)
		{
			if (File.Exists(path))
				return JObject.Parse(File.ReadAllText(path));
			byte[] bytes = TalrolinStream_private.ReadFromZips(path);
			if (bytes == null)
				throw new FileNotFoundException("No such data file", path);
			return JObject.Parse(Encoding.UTF8.GetString(bytes));
		}
	}
}
