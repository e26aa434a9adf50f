/*
 * A boss animator that adds nothing to BossAnimatorComponent.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using static Ixtarex.Sequences.MethodBlock;
using Ixtarex.Util;
using Ixtarex.Util.Logging;

namespace Game
{
    [Scriptable]
	class BossDragonAnimatorComponent : BossAnimatorComponent
	{
	}
}
