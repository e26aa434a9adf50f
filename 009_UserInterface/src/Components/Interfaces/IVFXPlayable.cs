using Ixtarex.Engine.UI.VFX;

namespace UserInterface.Components.Interfaces
{
    /// <summary>
    /// An interface to allow easy access to the most common functions associated to playing a VFX.
    /// </summary>
    public interface IVFXPlayable
    {
        /// <summary>
        /// VFX manager used when playing effects.
        /// </summary>
        VFXManager VfxManager { get; set; }

        /// <summary>
        /// Scale defaults to 100 while positions and rotations default to 0; passing a null manager
        /// leaves the choice of manager to the implementation.
        /// </summary>
        void PlayVFX(string filename, float posX = 0f, float posY = 0f, float scale = 100f, float rotationX = 0f, float rotationY = 0f, VFXManager vfxManager = null);

        void ReleaseVFX();
    }
}
