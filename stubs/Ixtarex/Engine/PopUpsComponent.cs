// Stand-in for the engine runtime: a user's popups component (popups the CRM schedules); here it
// keeps nothing of its own.
namespace Ixtarex.Engine
{
	public class PopUpsComponent : UserComponentBase
	{
	}
}
