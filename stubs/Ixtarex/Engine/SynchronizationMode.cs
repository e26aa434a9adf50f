// Stand-in for the engine runtime's synchronization: which side a synchronization runs.
namespace Ixtarex.Engine
{
	public enum SynchronizationMode
	{
		Client,
		Server,
	}
}
