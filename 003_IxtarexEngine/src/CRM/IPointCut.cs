namespace Ixtarex.Engine
{
	/// <summary>
	/// What takes point cuts to check.
	/// </summary>
	public interface IPointCut
	{
		void TriggerPointCut(PointCutTrigger pointCutTrigger);
	}
}
