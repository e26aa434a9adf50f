// Stand-in for the engine's baked data asset: a JSON file under the game's data folder that an
// editor verb writes (with its hash and version) and the client reads back.
using System.IO;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	public class BakedData
	{
		public string Path { get; private set; }

		public int Hash { get; set; }

		public int Version { get; set; }

		public static BakedData Create(string path)
		{
			return new BakedData { Path = path };
		}

		// The JSON root to fill; its Commit writes it (with the hash and version) to the file.
		public CommittableJObject WriteJson()
		{
			return new CommittableJObject(this);
		}

		public class CommittableJObject : JObject
		{
			readonly BakedData owner;

			internal CommittableJObject(BakedData owner)
			{
				this.owner = owner;
			}

			public void Commit()
			{
				string file = System.IO.Path.Combine(GameApplication.Instance?.DataPath ?? System.AppContext.BaseDirectory, owner.Path);
				Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
				JObject content = new JObject { ["Hash"] = owner.Hash, ["Version"] = owner.Version, ["Data"] = new JObject(this) };
				File.WriteAllText(file, content.ToString());
			}
		}
	}
}
