// Stand-in for the engine runtime's network: the delivery of a message.
namespace Ixtarex.Engine
{
	public enum QosType
	{
		Reliable,
	}
}
