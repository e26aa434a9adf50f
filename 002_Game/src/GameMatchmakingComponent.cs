using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	public class GameMatchmakingComponent : MatchmakingComponent
	{
	}
}
