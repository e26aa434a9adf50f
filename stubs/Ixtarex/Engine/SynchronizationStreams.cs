// Stand-in for the engine runtime's synchronization: the streams written for one connection,
// with the settings they are written with.
namespace Ixtarex.Engine
{
	public class SynchronizationStreams
	{
		public SynchronizationStreams(World world, Connection connection, SynchronizationSettings settings, bool current, bool reliable)
		{
			World = world;
			Connection = connection;
			Settings = settings;
			Current = current;
			Reliable = reliable;
		}

		public World World { get; private set; }

		public Connection Connection { get; private set; }

		public SynchronizationSettings Settings { get; private set; }

		public bool Current { get; private set; }

		public bool Reliable { get; private set; }
	}
}
