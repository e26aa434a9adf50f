using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Components
{
    /// <summary>
    /// Generic Scroll Slider with two MovieClips
    /// </summary>
    public class ScrollSliderBase : ScrollBar
    {
        public Sprite Handle { get { return handle; } }

        public Sprite Track { get { return slot; } }

        /// <summary>
        /// Generic ScrollBar
        /// </summary>
        /// <param name="track">MovieClip that represents the track of the slider</param>
        /// <param name="handle">MovieClip that represents the thumb of the slider</param>
        public ScrollSliderBase(Sprite track, Sprite handle)
        {
            // The track is added before the handle so the handle is drawn above it.
            slot = track;
            this.handle = handle;
            AddChild(slot);
            AddChild(handle);
        }

        /// <summary>
        /// Recalculate bounds
        /// </summary>
        public void RefreshBounds()
        {
            // Call this after the track or handle changes size so the scroll bar measures its
            // parts again.
            GetBoundsAndMoveItAllAround();
        }
    }
}
