// Stand-in for the engine runtime's CRM: a component that the CRM's activities hand requests to.
namespace Ixtarex.Engine
{
	public interface IRequestResponseHandler
	{
	}
}
