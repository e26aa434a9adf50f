/*
 * Keeps this object's meshes, and optionally its particle systems, on render layer 8000 while any
 * active MenuPermanentOverlayComponent exists in the world, and on layer 0 otherwise. The check
 * reruns on activation, deactivation, post-start and destroy.
 */
using System.Linq;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;

namespace Game
{
    class MenuOverlayComponent : Component
    {
        public bool OverlayMeshes { get; set; } = true;
        public bool OverlayParticles { get; set; } = false;
        private int currentLayer = 0;

        public override void OnActivate()
        {
            SetLayer();
        }

        public override void OnDeactivate()
        {
            SetLayer();
        }

        public override void OnPostStart()
        {
            SetLayer();
        }

        protected override void OnDestroy()
        {
            SetLayer();
        }

        private void SetLayer()
        {
            int layer = World.Root.AllActiveComponents.OfType<MenuPermanentOverlayComponent>().FirstOrDefault() == null ? 0 : 8000;

            // currentLayer starts at 0, so with no permanent overlay present the first call
            // changes nothing.
            if (currentLayer == layer) return;

            if (OverlayMeshes)
            {
                // ToList takes a snapshot before layers change. Clearing first leaves each
                // component on exactly one layer.
                foreach (var meshComponent in GameObject.AllActiveComponents.OfType<MeshComponent>().ToList())
                {
                    meshComponent.UserData.ClearLayers();
                    meshComponent.UserData.AddLayer(layer);
                }
            }
            if (OverlayParticles)
            {
                foreach (var particleSystemComponent in GameObject.AllActiveComponents.OfType<ParticleSystemComponent>().ToList())
                {
                    particleSystemComponent.UserData.ClearLayers();
                    particleSystemComponent.UserData.AddLayer(layer);
                }
            }

            currentLayer = layer;
        }
    }
}
