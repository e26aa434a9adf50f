using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A point cut waiting to be checked: it is checked once its delay (in checks) has run down.
	/// </summary>
	public class PointCutTrigger
	{
		public PointCutTrigger(string pointcut, Dictionary<string, object> data, uint delay)
		{
			PointCut = new PointCutData(pointcut, data);
			Delay = (int)delay;
		}

		public PointCutData PointCut { get; private set; }

		public int Delay { get; set; }
	}
}
