using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	public partial class MOBADataComponent : Component
	{
	}
}
