namespace Game
{
    using Ixtarex.Engine;
    using Ixtarex.Util;
    using System.Linq;

    /// <summary>
    /// Delayer update children for one frame. For Minigames, there is a differentiation of priority: Loader -> Karts -> Green Box. 
    /// However, the creation of kart and player doesn't finish at the same time and the kart creation is after the box creation, other operations stop.
    /// This component just delays karts and player for one frame, after them, the player and karts can go next phase normally.
    /// </summary>
    class ChildrenUpdateDelayerComponent : Component
    {
        bool[] active;

        public override void OnPostStart()
        {
            base.OnPostStart();

            // Records each child's Enabled state by child order before all children are disabled,
            // so the states can be restored a frame later.
            active = GameObject.Children.Select((x) => x.Enabled).ToArray();

            GameObject.Children.ForEach((x) => x.Enabled = false);
        }

        public override void OnPostUpdate()
        {
            base.OnPostUpdate();

            // States are restored by index. Missing children are skipped, and if the child order
            // changed, a state goes to whichever child now holds that index.
            for (int i = 0; i < active.Length; i++)
            {
                var gameObject = GameObject.Children.ElementAtOrDefault(i);
                if (gameObject != null)
                    gameObject.Enabled = active[i];
            }

            // Disables itself, so the restore happens only once.
            Enabled = false;
        }
    }
}
