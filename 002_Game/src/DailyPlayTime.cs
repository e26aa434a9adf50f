/*
 * Holds one date and the play time recorded for it, with no logic.
 */
using System;
using Ixtarex.Templates;
using Ixtarex.Engine;
using Ixtarex.Utility.BinarySerializer;

namespace Game
{
	public class DailyPlayTime
	{
		public DateTime Date { get; set; }
		public int PlayTime { get; set; }
	}
}
