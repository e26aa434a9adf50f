/*
 * Resets every mesh or particle system component added under this object to render layer 0,
 * dropping its other layers. The handler is attached on creation and detached on destruction, so
 * components present before creation are not touched.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;

namespace Game
{
    class MenuPermanentOverlayCancelComponent : Component
    {
        protected override void OnCreate()
        {
            GameObject.AnyChildComponentAdded += GameObject_AnyChildComponentAdded; ;
        }

        protected override void OnDestroy()
        {
            GameObject.AnyChildComponentAdded -= GameObject_AnyChildComponentAdded; ;
        }

        private void GameObject_AnyChildComponentAdded(object sender, ComponentListItemArgs e)
        {
            // Meshes are tested first. Components that are neither meshes nor particle systems are
            // ignored.
            if (e.Component is MeshComponent)
            {
                var mesh = e.Component as MeshComponent;
                mesh.UserData.ClearLayers();
                mesh.UserData.AddLayer(0);
            }
            else if (e.Component is ParticleSystemComponent)
            {
                var particle = e.Component as ParticleSystemComponent;
                particle.UserData.ClearLayers();
                particle.UserData.AddLayer(0);
            }
        }
    }
}
