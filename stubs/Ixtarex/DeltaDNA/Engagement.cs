// Stand-in for the analytics SDK (DeltaDNA): a request at a decision point, with its parameters.
namespace Ixtarex.DeltaDNA
{
	public class Engagement : GameEvent<Engagement>
	{
		public Engagement(string decisionPoint) : base(decisionPoint)
		{
		}
	}
}
