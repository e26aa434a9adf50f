/*
 * Moves each mesh or particle system component added under this object onto render layer 8000, and
 * returns removed ones to layer 0, clearing their other layers each time. Its presence among
 * active components also makes MenuOverlayComponent move its own object's renderers to 8000. The
 * handlers are attached on creation and detached on destruction, so components added before
 * creation keep their layers.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;

namespace Game
{
    class MenuPermanentOverlayComponent : Component
    {
        protected override void OnCreate()
        {
            GameObject.AnyChildComponentAdded += GameObject_AnyChildComponentAdded; ;
            GameObject.AnyChildComponentRemoved += GameObject_AnyChildComponentRemoved; ;
        }

        protected override void OnDestroy()
        {
            GameObject.AnyChildComponentAdded -= GameObject_AnyChildComponentAdded; ;
            GameObject.AnyChildComponentRemoved -= GameObject_AnyChildComponentRemoved; ;
        }

        private void GameObject_AnyChildComponentAdded(object sender, ComponentListItemArgs e)
        {
            // Replacing the layers outright means a component that arrives already on other layers
            // ends up only on 8000.
            if (e.Component is MeshComponent)
            {
                var mesh = e.Component as MeshComponent;
                mesh.UserData.ClearLayers();
                mesh.UserData.AddLayer(8000);
            }
            else if (e.Component is ParticleSystemComponent)
            {
                var particle = e.Component as ParticleSystemComponent;
                particle.UserData.ClearLayers();
                particle.UserData.AddLayer(8000);
            }
        }

        /// <summary>
        /// Layer 0 is the same default MenuOverlayComponent uses, so a removed component is no
        /// longer drawn on the overlay layer.
        /// </summary>
        private void GameObject_AnyChildComponentRemoved(object sender, ComponentListItemArgs e)
        {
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
