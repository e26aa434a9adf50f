using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	public class TutorialComponent : Component
	{
		public bool IsTutorialEnabled { get; set; }
	}
}
