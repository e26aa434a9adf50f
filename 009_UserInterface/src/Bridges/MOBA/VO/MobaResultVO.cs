using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using UserInterface.Bridges.Multiplayer.VO;

namespace UserInterface.Bridges.MOBA.VO
{
	/// <summary>
	/// The end of a MOBA match: how long it ran, when it ended, each team's score and players.
	/// </summary>
	public class MobaResultVO : VariableObject
	{
		public Time ElapsedTime { get; set; }

		public DateTime MatchEndTime { get; set; }

		public int ScoreBlue { get; set; }

		public int ScoreRed { get; set; }

		public List<PlayerRecordVO> PlayerRecordsBlue { get; set; } = new List<PlayerRecordVO>();

		public List<PlayerRecordVO> PlayerRecordsRed { get; set; } = new List<PlayerRecordVO>();
	}
}
