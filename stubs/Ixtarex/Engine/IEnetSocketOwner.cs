// Stand-in for the engine runtime's ENet socket: what owns one (a client or a server).
namespace Ixtarex.Engine
{
	public interface IEnetSocketOwner
	{
		EnetSocket EnetSocket { get; set; }
	}
}
