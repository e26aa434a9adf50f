/*
 * Base for components that decide whether they are enabled through the abstract CheckIfEnabled,
 * which runs with true on start and on each activation; the static IsLowEnd flag is shared by all
 * of them.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.Graphics;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.Physics;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game
{
    public abstract class LODComponent : Component
    {
        [Debug("Debug")]
        public static bool IsLowEnd { get; set; }

        public override void OnStart()
        {
            base.OnStart();
            CheckIfEnabled(true);
        }

        public override void OnActivate()
        {
            CheckIfEnabled(true);
        }

        public abstract void CheckIfEnabled(bool canUseHigh);
    }
}
