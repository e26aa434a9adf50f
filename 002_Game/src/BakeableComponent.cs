/*
 * Editor-only helper that, while it exists, watches every component added to the world and forces
 * UseBaseFileName on bakeable ones, except static batching and nav mesh components. It also
 * records the setting as a template override so that it is kept. The constructor subscribes and
 * OnDestroy unsubscribes.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
    [EditorOnly]
    class BakeableComponent : Component
    {
        public BakeableComponent()
            : base()
        {
            World.AnyComponentAdded += New_componentAdded;
        }

        protected override void OnDestroy()
        {
            World.AnyComponentAdded -= New_componentAdded;
        }

        void New_componentAdded(ComponentListItemArgs e)
        {
            if (e.Component is IBakeable && !(e.Component is StaticBatchingComponent) && !(e.Component is NavMeshComponent))
            {
                IBakeable comp = e.Component as IBakeable;
                if (!comp.UseBaseFileName)
                {
                    comp.UseBaseFileName = true;
                    e.Component.SetTemplateOverride((TName)"UseBaseFileName", true);
                }
            }
        }

    }
}
